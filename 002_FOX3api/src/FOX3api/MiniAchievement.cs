/*
 * Plain data: a description with cleared and first-time-cleared flags.
 */
namespace FOX3api
{
	public class MiniAchievement
	{
		public bool cleared { get; set; }

		public string description { get; set; }

		public bool firstTimeCleared { get; set; }
	}
}
