/*
 * Protobuf container of five sound lists, tagged 1 to 5: ConfigBGM, ConfigChant, ConfigEventToSE,
 * ConfigSE and ConfigScreenToBGM. Each ConfigSE entry carries a name and each ConfigScreenToBGM
 * entry a screenName.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigSound : ConfigBaseLocalization
	{
		[ProtoMember(1)]
		public List<ConfigBGM> configBGM { get; set; }

		[ProtoMember(2)]
		public List<ConfigChant> configChant { get; set; }

		[ProtoMember(3)]
		public List<ConfigEventToSE> configEventToSE { get; set; }

		[ProtoMember(4)]
		public List<ConfigSE> configSE { get; set; }

		[ProtoMember(5)]
		public List<ConfigScreenToBGM> configScreenToBGM { get; set; }
	}
}
