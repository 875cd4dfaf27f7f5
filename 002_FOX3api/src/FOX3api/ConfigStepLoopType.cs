/*
 * Step loop modes: NEVER = 0, the default, LAST = 1, FIRST = 2.
 */
namespace FOX3api
{
	public enum ConfigStepLoopType
	{
		NEVER=0,
		LAST=1,
		FIRST=2
	}
}
