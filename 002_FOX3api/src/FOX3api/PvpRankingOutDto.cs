/*
 * Adds division, global and league rankings, each a PvpRanking.
 */
namespace FOX3api
{
	public class PvpRankingOutDto : SingleFoxUserOutDto
	{
		public PvpRanking divisionRanking { get; set; }

		public PvpRanking globalRanking { get; set; }

		public PvpRanking leagueRanking { get; set; }
	}
}
