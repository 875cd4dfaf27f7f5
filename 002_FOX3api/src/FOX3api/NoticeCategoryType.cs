/*
 * Notice categories 0 to 3; ASSIST, LIMIT_BREAK, REIN and TRAINING take 4 to 7.
 */
namespace FOX3api
{
	public enum NoticeCategoryType
	{
		NEW = 0,
		LVL_UP = 1,
		EVOLVE = 2,
		REBIRTH = 3,
		ASSIST,
		LIMIT_BREAK,
		REIN,
		TRAINING
	}
}
