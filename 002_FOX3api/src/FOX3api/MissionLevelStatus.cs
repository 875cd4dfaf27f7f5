/*
 * Holds a stage number on top of the changeable base object.
 */
namespace FOX3api
{
	public class MissionLevelStatus : AbstractChangeableObject
	{
		public int stageNumber { get; set; }

		public MissionLevelStatus()
		{
		}
	}
}
