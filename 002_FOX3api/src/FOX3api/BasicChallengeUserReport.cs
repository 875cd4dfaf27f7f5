/*
 * Pairs a list of conditional reward statuses with a highestPts integer.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class BasicChallengeUserReport
	{
		public List<ConditionalRewardStatus> conditionalRewards { get; set; }

		public int highestPts { get; set; }
	}
}
