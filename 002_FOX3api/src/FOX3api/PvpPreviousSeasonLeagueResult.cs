/*
 * Final rank and result of one league in a past season, with three separate reward bundles:
 * general, division and league.
 */
namespace FOX3api
{
	public class PvpPreviousSeasonLeagueResult
	{
		public UserRanking finalRank { get; set; }

		public SeasonResult result { get; set; }

		public PlayersAndItemsReward rewards { get; set; }

		public int division { get; set; }

		public PlayersAndItemsReward divisionRewards { get; set; }

		public PlayersAndItemsReward leagueRewards { get; set; }

		public PvpPreviousSeasonLeagueResult()
		{
		}
	}
}
