/*
 * A club's name and appeal message, with separate home and away Statistics.
 */
namespace FOX3api
{
	public class Profile : AbstractChangeableObject
	{
		public string appealMessage { get; set; }

		public Statistics awayStats { get; set; }

		public string clubName { get; set; }

		public Statistics homeStats { get; set; }

		public Profile()
		{
		}
	}
}
