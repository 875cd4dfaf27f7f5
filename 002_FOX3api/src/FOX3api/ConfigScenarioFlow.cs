/*
 * Protobuf container of two lists: ConfigInitialScene entries at tag 1 and ConfigScene entries at
 * tag 2.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigScenarioFlow : ConfigBaseLocalization
	{
		[ProtoMember(1)]
		public List<ConfigInitialScene> configInitialScene { get; set; }

		[ProtoMember(2)]
		public List<ConfigScene> configScene { get; set; }
	}
}
