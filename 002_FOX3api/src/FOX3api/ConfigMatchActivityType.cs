/*
 * Match activity kinds for protobuf-net: STATS = 0, LAST_SCORE = 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigMatchActivityType
	{
		STATS = 0,
		LAST_SCORE = 1
	}
}
