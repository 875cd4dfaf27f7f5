/*
 * Challenge report adding a ball reward list, player ticket rewards and a potential rating.
 */
using System.Collections.Generic;

namespace FOX3api {
	public class FinalizedChallengeReport : BasicChallengeUserReport {
		public List<int> ballRewards { get; set; }
		public List<PlayerReward> ticketRewards { get; set; }
		public int potentialRating { get; set; }
	}
}
