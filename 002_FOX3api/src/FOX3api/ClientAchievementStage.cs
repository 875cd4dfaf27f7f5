/*
 * Four fields for one stage: description, req, rewardId and the stage number.
 */
namespace FOX3api
{
	public class ClientAchievementStage
	{
		public string description { get; set; }
		public int req { get; set; }

		public int rewardId { get; set; }

		public int stage { get; set; }
	}
}
