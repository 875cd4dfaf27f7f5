/*
 * One tournament pairing of two users by numeric id and client id string, plus a list of scores.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PvpTournamentMatchingData : AbstractChangeableObject
	{
		public List<Score> scores { get; set; }

		public int userId1 { get; set; }

		public int userId2 { get; set; }

		public string clientId1 { get; set; }

		public string clientId2 { get; set; }

		public PvpTournamentMatchingData()
		{
		}
	}
}
