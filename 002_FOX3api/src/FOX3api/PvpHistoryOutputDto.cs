/*
 * Adds a best PvpSeasonSummary, the season history list and a first-joined-season flag.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PvpHistoryOutputDto : SingleFoxUserOutDto
	{
		public PvpSeasonSummary bestSeason { get; set; }

		public bool containsFirstJoinedSeason { get; set; }

		public List<PvpSeasonSummary> seasonHistory { get; set; }
	}
}
