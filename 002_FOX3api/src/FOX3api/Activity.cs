/*
 * Plain data record of five public properties with no behavior or validation.
 */
namespace FOX3api
{
	public class Activity
	{
		public int gachaPlayerId { get; set; }

		public string mes { get; set; }
		public int newLeagueId { get; set; }

		public long ts { get; set; }

		public ActivityType type { get; set; }
	}
}
