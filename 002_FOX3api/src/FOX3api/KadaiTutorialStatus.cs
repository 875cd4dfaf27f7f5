/*
 * Tutorial steps in order, NOT_STARTED = 0 to ALL_COMPLETED = 7, so a larger value means a later
 * step.
 */
namespace FOX3api
{
	public enum KadaiTutorialStatus
	{
		NOT_STARTED=0,
		MATCH1_STARTED=1,
		MATCH1_COMPLETED=2,
		CHALLENGE_STARTED=3,
		CHALLENGE_COMPLETED=4,
		MATCH2_STARTED=5,
		MATCH2_COMPLETED=6,
		ALL_COMPLETED=7
	}
}
