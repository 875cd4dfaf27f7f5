/*
 * Primary player parameters; the five explicit ones run 0 to 4, then AERIAL is 5 through SPEED at
 * 16.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPlayerPrimaryParameter
	{
		PASS = 0,
		DRIBBLE = 1,
		SHOOT = 2,
		DEFENSE = 3,
		PHYSICAL = 4,
		AERIAL,
		ATK,
		ATTACK,
		AVOID,
		HIT,
		HP,
		INTERCEPT,
		LEGGINS,
		MARK,
		SkillWithBallScore,
		SP,
		SPEED
	}
}
