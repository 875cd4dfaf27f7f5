/*
 * Skip levels 0 to 3 with NONE = 3; NORMAL follows as 4, and the default is FULL.
 */
namespace FOX3api
{
	public enum SkipType
	{
		FULL = 0,
		HALF = 1,
		SCENE = 2,
		NONE = 3,
		NORMAL
	}
}
