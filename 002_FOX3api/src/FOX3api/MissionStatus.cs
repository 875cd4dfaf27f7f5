/*
 * Groups per-level stage statuses in a dictionary keyed by an int.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class MissionStatus : AbstractChangeableObject
	{
		public Dictionary<int, MissionLevelStatus> levelStatus { get; set; }

		public MissionStatus()
		{
		}
	}
}
