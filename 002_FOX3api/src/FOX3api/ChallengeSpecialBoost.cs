/*
 * Implements IChallengeSpecialBoost and adds no logic: every member is a plain auto-property whose
 * value is stored exactly as assigned, with no checks between related fields.
 */
namespace FOX3api
{
	public class ChallengeSpecialBoost : AbstractChangeableObject, IChallengeSpecialBoost
	{
		public bool activatabledFirstTime { get; set; }

		public ActivatableCheckType checkType { get; set; }
		public int conditionCount { get; set; }
		public int conditionId { get; set; }

		/// <summary>
		/// Nothing here holds conditionProgressCount within conditionCount, so any pair of int
		/// values is accepted.
		/// </summary>
		public int conditionProgressCount { get; set; }
		public int duration { get; set; }
		public ConfigChallengeSpecialEffect effect { get; set; }
		public BoostActiveType status { get; set; }
	}
}
