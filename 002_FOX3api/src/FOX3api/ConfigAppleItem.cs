/*
 * Protobuf config entry giving a cost and the game item id it refers to.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
   	public class ConfigAppleItem : ConfigBaseObject2 {
		[ProtoMember(1)] public int cost { get; set;}
		[ProtoMember(2)] public int gameItemId { get; set; }
	}
}
