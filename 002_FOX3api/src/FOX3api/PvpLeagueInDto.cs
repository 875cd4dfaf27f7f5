/*
 * Base for PvpJoinLeagueInDto and PvpRankingInDto that holds leagueId plus opponentId.
 */
namespace FOX3api
{
	public class PvpLeagueInDto : BaseInputDto
	{
		public int leagueId { get; set; }

		public string opponentId { get; set; }
	}
}
