/*
 * Grades 0 to 3, then win margins 4 to 7; GOOD is 8 and NONE 9, so the default value is ACCIDENT.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum SuccessType
	{
		ACCIDENT = 0,
		NICE = 1,
		GREAT = 2,
		EXCELLENT = 3,
		WIN = 4,
		WIN_BY_SHUTOUT = 5,
		WIN_BY_3_GOAL_DIFF = 6,
		WIN_BY_SHUTOUT_3_GOAL_DIFF = 7,
		GOOD,
		NONE
	}
}
