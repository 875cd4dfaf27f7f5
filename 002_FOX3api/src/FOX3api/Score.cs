/*
 * Goals and penalty scores for two users, with user1 fields kept apart from user2 fields.
 */
namespace FOX3api
{
	public class Score : AbstractChangeableObject
	{
		public int user1Goals { get; set; }

		public int user1Pk { get; set; }

		public int user2Goals { get; set; }

		public int user2Pk { get; set; }

		public Score()
		{
		}
	}
}
