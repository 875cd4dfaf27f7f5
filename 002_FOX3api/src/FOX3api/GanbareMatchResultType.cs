/*
 * Results with NONE = 0, so WIN = 1, DRAW = 2, LOSE = 3, unlike ClearedType where LOSE is 0.
 */
namespace FOX3api
{
	public enum GanbareMatchResultType
	{
		NONE=0,
		WIN=1,
		DRAW=2,
		LOSE=3
	}
}
