/*
 * Match and clear outcomes, from LOSE = 0 up to WORLD_SIMPLE_CLEAR = 5.
 */
namespace FOX3api
{
	public enum ClearedType
	{
		LOSE = 0,
		DRAW = 1,
		WIN = 2,
		CLEAR_STAGE_ACHIEVEMENTS = 3,
		AREA_SIMPLE_CLEAR = 4,
		WORLD_SIMPLE_CLEAR = 5
	}
}
