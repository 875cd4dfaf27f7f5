/*
 * Protobuf config entry that ties a screen name to its background image and screen effect. Members
 * 1 to 3 are wire field numbers and must stay stable for stored data.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
   	public class ConfigBackgroundParams : ConfigBaseObject{
		[ProtoMember(1)] public string backgroundImage{ get; set; }
		[ProtoMember(2)] public ConfigScreenEffectType effect { get; set; }
		[ProtoMember(3)] public string screenName { get; set; }
	}
}
