/*
 * Adds opponentPkScore and userPkScore, a long seed, stamina and a remaining count to
 * SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class TournamentStartMatchOutDto : SingleFoxUserOutDto
	{
		public int opponentPkScore { get; set; }

		public CountAndResetTime remaining { get; set; }
		public long seed { get; set; }

		public Stamina stamina { get; set; }

		public int userPkScore { get; set; }
	}
}
