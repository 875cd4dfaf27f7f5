/*
 * Kit garment holding hotspots: JERSEY = 0 or SHORTS = 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigKitHotspotsType
	{
		JERSEY = 0,
		SHORTS = 1
	}
}
