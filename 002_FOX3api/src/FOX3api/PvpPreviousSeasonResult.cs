/*
 * One past season's global ranking rewards and a per-league result map keyed by int, tagged with
 * the season number.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PvpPreviousSeasonResult
	{
		public PlayersAndItemsReward globalRankingRewards { get; set; }

		public Dictionary<int, PvpPreviousSeasonLeagueResult> resultPerLeague { get; set; }

		public int seasonNumber { get; set; }

		public PvpPreviousSeasonResult()
		{
		}
	}
}
