/*
 * Outcomes SUCCESS = 0, STEAL = 1, then Lose 2 and Win 3.
 */
namespace FOX3api
{
	public enum Outcome
	{
		SUCCESS = 0,
		STEAL = 1,
		Lose,
		Win
	}
}
