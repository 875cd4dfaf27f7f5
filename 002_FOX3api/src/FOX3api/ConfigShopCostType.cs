/*
 * Shop cost kinds: CURRENCY = 0, and star_dust, which takes 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract()]
	public enum ConfigShopCostType
	{
		CURRENCY = 0,
		star_dust
	}
}
