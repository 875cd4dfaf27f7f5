/*
 * Public view of another user: ids, name, level, league and division, team rating, away deck
 * stats, full Players data and a com flag.
 */
namespace FOX3api
{
	public class PublicUser : IPublicUser
	{
		public PlayerStats awayDeckStats { get; set; }

		public string clientId { get; set; }

		public bool com { get; set; }

		public int divisionId { get; set; }

		public int id { get; set; }

		public int leagueId { get; set; }

		public int level { get; set; }

		public string name { get; set; }

		public Players players { get; set; }

		public int clubId { get; set; }

		public int managerId { get; set; }

		public int teamRating { get; set; }

		public PublicUser()
		{
		}
	}
}
