/*
 * Holds the ConfigShopItem list at protobuf tag 1.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigShops : ConfigBaseLocalization
	{
		[ProtoMember(1)]
		public List<ConfigShopItem> configShopItem { get; set; }
	}
}
