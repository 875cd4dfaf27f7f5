/*
 * Mutable training tallies with totals for trainings, successes and excellents, consecutive streak
 * counters, and the success type that triggered a boost.
 */
namespace FOX3api {
	public class KadaiTrainingStats : AbstractChangeableObject {
		public SuccessType boostTriggeredType { get; set; }
		public int consecExcellents { get; set; }
		public int consecNoAccidents { get; set; }
		public int consecTrainings { get; set; }
		public int consecutiveSuccesses { get; set; }
		public int count { get; set; }
		public int excellents { get; set; }
		public int successes { get; set; }
	}
}
