/*
 * Inherits leagueId and opponentId, and adds a seasonId and a RankingType.
 */
namespace FOX3api
{
	public class PvpRankingInDto : PvpLeagueInDto
	{
		public int seasonId { get; set; }

		public RankingType rankingType { get; set; }
	}
}
