/*
 * Tactics 0 to 3, then DEFENSIVE 4, NONE 5 and OFFENSIVE 6, so the default value is POWER, not
 * NONE.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigTactic
	{
		POWER = 0,
		TECHNIQUE = 1,
		SPEED = 2,
		BALANCE = 3,
		DEFENSIVE,
		NONE,
		OFFENSIVE
	}
}
