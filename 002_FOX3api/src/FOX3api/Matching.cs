/*
 * Pairs two team ids with their scores; team1Score belongs to team1 and team2Score to team2.
 */
namespace FOX3api
{
	public class Matching
	{
		public int team1 { get; set; }

		public int team1Score { get; set; }

		public int team2 { get; set; }

		public int team2Score { get; set; }

		public Matching()
		{
		}
	}
}
