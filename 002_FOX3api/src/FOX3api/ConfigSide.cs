/*
 * Side selector for protobuf-net: BOTH = 0, DEFENSE = 1, OFFENSE = 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigSide
	{
		BOTH = 0,
		DEFENSE = 1,
		OFFENSE = 2
	}
}
