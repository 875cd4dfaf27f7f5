/*
 * Skill effects: percent or absolute parameter change, or SPECIAL, valued 0 to 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigSkillEffectType
	{
		PARAM_CHANGE_PERCENT = 0,
		PARAM_CHANGE_ABSOLUTE = 1,
		SPECIAL = 2
	}
}
