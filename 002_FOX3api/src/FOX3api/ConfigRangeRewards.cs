/*
 * Protobuf-net reward config holding range reward tables; subtype ConfigBaseMatch is tagged 100.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	[ProtoInclude(100, typeof(ConfigBaseMatch))]
	public class ConfigRangeRewards : ConfigBaseReward
	{
		[ProtoMember(1)]
		public List<ConfigRangeRewardTable> configRangeRewardTable { get; set; }
	}
}
