/*
 * Event point result with base points and float campaign and fever-time coefficients. It also
 * holds new, current and total points, rank, reward threshold, item and player lists, and an
 * int-to-int special player coefficient map.
 */
using System.Collections.Generic;

namespace FOX3api {
	public class EventPoint {
		public int basePoints { get; set; }
		public float campaignCoeff { get; set; }
		public int eventId { get; set; }
		public float feverTimeCoeff { get; set; }
		public List<int> items { get; set; }
		public int newPoints { get; set; }
		public List<PlayerReturnType> players { get; set; }
		public int points { get; set; }
		public int rank { get; set; }
		public int rewardThresholdPoints { get; set; }
		public int totalPoints { get; set; }
		public Dictionary<int, int> specialPlayerCoeff { get; set; }
	}
}
