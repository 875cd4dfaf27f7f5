/*
 * Records coins spent and the highest claimed threshold id.
 */
namespace FOX3api
{
	public class ScenarioGacha : AbstractChangeableObject
	{
		public int coinsSpent { get; set; }

		public int maxClaimedThresholdId { get; set; }

		public ScenarioGacha()
		{
		}
	}
}
