/*
 * Navi effect shapes for protobuf-net: NONE = 0, ARROW = 1, BOX = 2.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigNaviEffectType
	{
		NONE = 0,
		ARROW = 1,
		BOX = 2
	}
}
