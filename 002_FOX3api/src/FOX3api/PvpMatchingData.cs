/*
 * One auto-match result, as listed in PvpAutoMatchOutDto: opponent, friend status, both scores,
 * rank and earned points.
 */
namespace FOX3api
{
	public class PvpMatchingData
	{
		public int earnedPoints { get; set; }

		public FriendStatus friendStatus { get; set; }

		public LightUser opponent { get; set; }

		public int opponentScore { get; set; }

		public int rank { get; set; }

		public int userScore { get; set; }
	}
}
