/*
 * Telop kinds NONE, HALF_TIME, FULL_TIME as 0 to 2; created, Goal and Motion take 3 to 5.
 */
namespace FOX3api
{
	public enum Telop
	{
		NONE = 0,
		HALF_TIME = 1,
		FULL_TIME = 2,
		created,
		Goal,
		Motion
	}
}
