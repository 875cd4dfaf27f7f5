/*
 * Vote choices ONE, DRAW, TWO, numbered 0 to 2 as in ConfigTotoMatchResultType.
 */
namespace FOX3api
{
	public enum TotoMatchVoteType
	{
		ONE=0,
		DRAW=1,
		TWO=2
	}
}
