/*
 * Protobuf config entry holding one background music name as field 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
   	public class ConfigBGM : ConfigBaseObject {
		[ProtoMember(1)] public string name { get; set; }
	}
}
