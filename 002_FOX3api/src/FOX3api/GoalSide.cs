/*
 * Goal side: USER = 0, the default, or OPPONENT = 1.
 */
namespace FOX3api
{
	public enum GoalSide
	{
		USER = 0,
		OPPONENT = 1
	}
}
