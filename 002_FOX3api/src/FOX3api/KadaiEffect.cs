/*
 * Kadai effect states 0 to 4; ACHIEVEMENT through SUPPORTED follow as 5 to 8.
 */
namespace FOX3api
{
	public enum KadaiEffect
	{
		NONE=0,
		DROP=1,
		PROGRESSING=2,
		COMPLETING=3,
		FIRING=4,
		ACHIEVEMENT,
		HERALD,
		OCCURRENCE,
		SUPPORTED
	}
}
