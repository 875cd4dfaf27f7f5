/*
 * A user's season-wide PvP state: season number and day, global ranking points, position and list
 * size, entry state, allowed match count and per-league data.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PvpSeasonData : AbstractChangeableObject
	{
		public int globalRankingPoints { get; set; }

		public Dictionary<int, PvpLeagueData> leaguesData { get; set; }

		public int seasonNumber { get; set; }

		public int dayOfSeason { get; set; }

		public int globalRankingPosition { get; set; }

		public int globalRankingSize { get; set; }

		public PvpEntryState pvpState { get; set; }

		public int totalAllowedMatches { get; set; }

		public PvpSeasonData()
		{
		}
	}
}
