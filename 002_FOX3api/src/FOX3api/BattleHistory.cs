/*
 * Holds a list of MatchReport entries, and the list is null until assigned.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class BattleHistory : AbstractChangeableObject
	{
		public List<MatchReport> matchResult { get; set; }
	}
}
