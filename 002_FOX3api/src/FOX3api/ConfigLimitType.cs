/*
 * Repeat limits; LifeTime, PERMANENT and SHORT_TERM follow MONTHLY = 4 as 5 to 7.
 */
namespace FOX3api
{
	public enum ConfigLimitType
	{
		NONE=0,
		ONCE=1,
		DAILY=2,
		WEEKLY=3,
		MONTHLY=4,
		LifeTime,
		PERMANENT,
		SHORT_TERM
	}
}
