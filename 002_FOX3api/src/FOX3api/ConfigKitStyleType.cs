/*
 * Kit style elements NAME, NUMBER and NUMBER_FRONT, numbered 0 to 2 for protobuf-net.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigKitStyleType
	{
		NAME = 0,
		NUMBER = 1,
		NUMBER_FRONT = 2
	}
}
