/*
 * Holds three integer counters, and each one reads as zero until it is set.
 */
namespace FOX3api
{
	public class Achievement : AbstractChangeableObject
	{
		public int count { get; set; }

		public int highestStageAchieved { get; set; }

		public int lastClaimedStage { get; set; }
	}
}
