/*
 * Kit hotspot kinds; HST_BACKFRONTNAME and HST_RIGHTLEG follow NAME_ARC_TANGENT = 6 as 7 and 8.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigKitHotspotType
	{
		TEAM = 0,
		NUMBER = 1,
		NAME = 2,
		NUMBER_BACK = 3,
		NUMBER_FRONT = 4,
		NAME_ARC_CENTER = 5,
		NAME_ARC_TANGENT = 6,
		HST_BACKFRONTNAME,
		HST_RIGHTLEG
	}
}
