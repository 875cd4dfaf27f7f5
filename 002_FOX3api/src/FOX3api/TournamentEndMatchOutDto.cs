/*
 * Adds a clear flag plus a TournamentReward to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class TournamentEndMatchOutDto : SingleFoxUserOutDto
	{
		public bool clear { get; set; }

		public TournamentReward reward { get; set; }
	}
}
