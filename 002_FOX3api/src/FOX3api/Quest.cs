/*
 * Groups quest progress: the saved challenge status, division status, highest division id and
 * kadai tutorial status.
 */
namespace FOX3api
{
	public class Quest : AbstractChangeableObject
	{
		public PersistedChallengeStatusReport challengeStatus { get; set; }

		public DivisionStatus divisionStatus { get; set; }

		public int maxDivisionId { get; set; }

		public KadaiTutorialStatus tutorialStatus { get; set; }

		public Quest()
		{
		}
	}
}
