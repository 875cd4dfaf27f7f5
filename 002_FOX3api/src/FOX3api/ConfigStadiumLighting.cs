/*
 * Lighting presets for protobuf-net: SUNNY = 0, EVENING = 1, NIGHT = 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigStadiumLighting
	{
		SUNNY = 0,
		EVENING = 1,
		NIGHT = 2
	}
}
