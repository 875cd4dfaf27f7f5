/*
 * Standalone holder of auto-match info, current and last played seasons, a UserRanking, int-keyed
 * LeagueInfo, remaining matches and a PvpEntryState.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PvpHomeDetailDto
	{
		public PvpAutoMatchInfo autoMatchInfo { get; set; }

		public int pvpCurrentSeason { get; set; }

		public int pvpLastPlayedSeason { get; set; }

		public UserRanking pvpLeagueRanking { get; set; }

		public Dictionary<int, LeagueInfo> pvpLeagueStatus { get; set; }

		public int pvpRemainingMatches { get; set; }

		public PvpEntryState pvpState { get; set; }
	}
}
