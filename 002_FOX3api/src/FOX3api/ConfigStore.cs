/*
 * Holds the ConfigGoogleItem list at protobuf tag 1.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigStore : ConfigBaseLocalization
	{
		[ProtoMember(1)]
		public List<ConfigGoogleItem> configGoogleItem { get; set; }
	}
}
