/*
 * Sub parameters 0 to 4; CONCENTRATION follows RIGHT_FOOT = 4 and so is 5.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigPlayerSubParameter
	{
		STAMINA = 0,
		MENTAL = 1,
		SPEED = 2,
		LEFT_FOOT = 3,
		RIGHT_FOOT = 4,
		CONCENTRATION
	}
}
