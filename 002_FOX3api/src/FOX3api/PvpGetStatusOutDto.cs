/*
 * Adds automatchesLimit, per-league lists of DetailedRankingData, the previous season result, the
 * PvpSeason and PvpSeasonData.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PvpGetStatusOutDto : SingleFoxUserOutDto
	{
		public int automatchesLimit { get; set; }

		public Dictionary<int, List<DetailedRankingData>> friendsRankingPerLeague { get; set; }

		public PvpPreviousSeasonResult previousSeasonResult { get; set; }

		public PvpSeason season { get; set; }

		public PvpSeasonData userData { get; set; }
	}
}
