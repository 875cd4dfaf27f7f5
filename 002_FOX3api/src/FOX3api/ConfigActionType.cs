/*
 * Protobuf config entry that links a description text to one primary player parameter.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigActionType : ConfigBaseObject
	{
		[ProtoMember(1)] public string description { get; set; }
		[ProtoMember(2)] public ConfigPlayerPrimaryParameter type { get; set; }
	}
}
