/*
 * Skill target area shapes, SELF = 0 through FIELD = 5.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigSkillTargetAreaType
	{
		SELF = 0,
		SAME_GRID = 1,
		LINE_HORIZONTAL = 2,
		LINE_VERTICAL = 3,
		ADJACENT = 4,
		FIELD = 5
	}
}
