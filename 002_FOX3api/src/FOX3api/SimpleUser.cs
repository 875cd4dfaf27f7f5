/*
 * Summary of a user: name, level, league and division, last login, friend and request counts, a
 * version number, two activities, away deck stats, players and captain details.
 */
namespace FOX3api
{
	public class SimpleUser : SimpleObject, IPublicUser
	{
		public Activity activity { get; set; }

		public PlayerStats awayDeckStats { get; set; }

		/// <summary>
		/// Captain data is spread over six fields here rather than held in one player object.
		/// </summary>
		public int captLimitBreaks { get; set; }

		public int captSkillLvl { get; set; }

		public PlayerStats captStats { get; set; }

		public int captainId { get; set; }

		public int captainLvl { get; set; }

		public int captainRarity { get; set; }

		public int divisionId { get; set; }

		public Activity friendlyMatchActivity { get; set; }

		public long lastLogin { get; set; }

		public int leagueId { get; set; }

		public int level { get; set; }

		public string name { get; set; }

		public int numberOfFriendReqReceived { get; set; }

		public int numberOfFriendReqSent { get; set; }

		public int numberOfFriends { get; set; }

		public Players players { get; set; }

		public int version { get; set; }

		public SimpleUser()
		{
		}
	}
}
