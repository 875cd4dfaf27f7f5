/*
 * Protobuf record linking a gameItemId and shopId to a price and its ConfigShopCostType.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigShopItem : ConfigBaseObject
	{
		[ProtoMember(1)]
		public int gameItemId { get; set; }

		[ProtoMember(2)]
		public int price { get; set; }

		[ProtoMember(3)]
		public ConfigShopCostType priceType { get; set; }

		[ProtoMember(4)]
		public int shopId { get; set; }
	}
}
