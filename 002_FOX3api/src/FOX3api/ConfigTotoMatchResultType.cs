/*
 * ONE, DRAW and TWO take 0 to 2 just as in TotoMatchVoteType, plus UNKNOWN = 3.
 */
namespace FOX3api
{
	public enum ConfigTotoMatchResultType
	{
		ONE=0,
		DRAW=1,
		TWO=2,
		UNKNOWN=3
	}
}
