/*
 * Mutable group league progress with the current difficulty and group, practice progress, a group
 * status string, and ranks nested by difficulty and then by cleared group.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GroupLeagueStatus : AbstractChangeableObject 
	{
		public int currentDifficultyId { get; set; }
		public int currentGroupId { get; set; }
		public Dictionary<int, Dictionary<int, int>> diffToClearedGroupToRank { get; set; }
		public string groupStatus { get; set; }
		public int practiceProgress { get; set; }
	}
}
