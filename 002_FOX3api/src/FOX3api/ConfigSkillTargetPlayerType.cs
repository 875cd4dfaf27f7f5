/*
 * Skill target side: ALLY = 0, the default, or ENEMY = 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigSkillTargetPlayerType
	{
		ALLY = 0,
		ENEMY = 1
	}
}
