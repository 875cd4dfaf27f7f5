/*
 * Remaining count, reset time stored as a long, and the remaining discounted count.
 */
namespace FOX3api {
	public class CountAndResetTime {
		public int remainingCount { get; set; }
		public long resetTime { get; set; }

		public int discountRemainingCount { get; set; }
	}
}
