/*
 * Adds one string, name, at protobuf tag 1.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigSE : ConfigBaseObject
	{
		[ProtoMember(1)]
		public string name { get; set; }
	}
}
