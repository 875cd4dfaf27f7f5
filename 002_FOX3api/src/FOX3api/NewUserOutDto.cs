/*
 * Adds two integer tutorial gacha ids to the SingleFoxUserOutDto payload.
 */
namespace FOX3api
{
	public class NewUserOutDto : SingleFoxUserOutDto
	{
		public int tutorialGachaInvId { get; set; }

		public int tutorialGachaPlayerId { get; set; }
	}
}
