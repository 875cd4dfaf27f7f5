/*
 * Saves the state of a challenge run: counters such as balls, tickets and power, a seed, trainees
 * and training menu, special boost data, match stats and the turn schedule.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PersistedChallengeStatusReport : AbstractChangeableObject, IChallengeStatusReport
	{
		public int balls { get; set; }

		public int challengeId { get; set; }

		public Dictionary<int, ChallengeSpecialBoost> challengeSpecialBoosts { get; set; }

		public int currentPower { get; set; }

		public int kadaiMgrId { get; set; }

		/// <summary>
		/// A Queue keeps locked boost ids in first-in, first-out order, while unlocked ids sit in a
		/// plain list.
		/// </summary>
		public Queue<int> lockedSpecialBoostIdQueue { get; set; }

		public ChallengeMatchStats matchStats { get; set; }

		public bool pseudoKadaiXpCompleted { get; set; }

		public int seed { get; set; }

		public KadaiTrainingStats stats { get; set; }

		public int tickets { get; set; }

		public List<KadaiSelectedForTraining> trainees { get; set; }

		public Dictionary<int, int> trainingLevelBySettingsId { get; set; }

		public List<int> trainingMenu { get; set; }

		public TurnSchedule turnSchedule { get; set; }

		public List<int> unlockedSpecialBoostIds { get; set; }

		public PersistedChallengeStatusReport()
		{
		}
	}
}
