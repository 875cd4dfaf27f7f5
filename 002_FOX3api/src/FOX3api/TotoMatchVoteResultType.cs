/*
 * Vote results: VOTED = 0, SUCCESS = 1, FAIL = 2.
 */
namespace FOX3api
{
	public enum TotoMatchVoteResultType
	{
		VOTED=0,
		SUCCESS=1,
		FAIL=2
	}
}
