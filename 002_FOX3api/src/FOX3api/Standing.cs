/*
 * Extends Matching with each team's name and integer nationality id, stored as four plain
 * properties.
 */
namespace FOX3api
{
	public class Standing : Matching
	{
		public Standing()
		{
		}

		public string team1Name
		{
			get;
			set;
		}

		public int team1NationalityId
		{
			get;
			set;
		}

		public string team2Name
		{
			get;
			set;
		}

		public int team2NationalityId
		{
			get;
			set;
		}
	}
}
