/*
 * Protobuf message that pairs a language identifier with a key-to-text map of localized client
 * strings.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
   	public class ClientLocalizedStrings {
		[ProtoMember(1)] public string lang { get; set; }
		[ProtoMember(2)] public Dictionary<string, string> localized { get; set; }
	}
}
