/*
 * Mutable division progress with the current official match id and points, played match results
 * keyed by int, and statistics.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class DivisionStatus : AbstractChangeableObject
	{
		public int currentOfficialMatchId { get; set; }
		public int currentPoints { get; set; }
		public Dictionary<int, SimpleMatchResult> playedMatches { get; set; }
		public Statistics stats { get; set; }
	}
}
