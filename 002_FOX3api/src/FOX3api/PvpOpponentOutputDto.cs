/*
 * Adds one PublicUser opponent to the SingleFoxUserOutDto fields.
 */
namespace FOX3api
{
	public class PvpOpponentOutputDto : SingleFoxUserOutDto
	{
		public PublicUser opponent { get; set; }
	}
}
