/*
 * Protobuf container with ConfigInitialUser at tag 1, a ConfigLevelInformation list at 2 and
 * ConfigMaxUser at 3.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigUser : ConfigBaseLocalization
	{
		[ProtoMember(1)]
		public ConfigInitialUser configInitialUser { get; set; }

		[ProtoMember(2)]
		public List<ConfigLevelInformation> configLevelInformation { get; set; }

		[ProtoMember(3)]
		public ConfigMaxUser configMaxUser { get; set; }
	}
}
