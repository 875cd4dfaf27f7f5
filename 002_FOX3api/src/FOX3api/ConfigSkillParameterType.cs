/*
 * Nine skill parameters 0 to 8; SHOOT_BLOCK and PASS_CUT sit right after SHOOT and PASS.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigSkillParameterType
	{
		OFFENSE = 0,
		DEFENSE = 1,
		STAMINA = 2,
		SHOOT = 3,
		SHOOT_BLOCK = 4,
		DRIBBLE = 5,
		TACKLE = 6,
		PASS = 7,
		PASS_CUT = 8
	}
}
