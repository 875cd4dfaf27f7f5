/*
 * Implements IChallengeStatusReport as a flat set of auto-properties with no logic of its own.
 * Integer fields read as zero when unset, and reference fields read as null.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ChallengeStatusReport : IChallengeStatusReport
	{
		public int accidentRatio { get; set; }

		public int balls { get; set; }
		public int challengeId { get; set; }

		public int challengePts { get; set; }

		/// <summary>
		/// Each list in this class starts null rather than empty, so check it before iterating or
		/// counting.
		/// </summary>
		public List<ClientViewChallengeSpecialBoost> challengeSpecialStatuses { get; set; }
		public int currentPower { get; set; }

		public int kadaiMgrId { get; set; }

		public KadaiSelectedForTraining kadaiSelectedForTraining { get; set; }
		public List<MatchTurn> matchTurns { get; set; }

		public bool pseudoKadaiXpCompleted { get; set; }
		public int tickets { get; set; }

		/// <summary>
		/// Maps integers to integers; reading an absent key through the indexer throws
		/// KeyNotFoundException, so use TryGetValue.
		/// </summary>
		public Dictionary<int, int> trainingLevel { get; set; }

		public List<TrainingOption> trainingMenu { get; set; }

		public TurnSchedule turnSchedule { get; set; }
	}
}
