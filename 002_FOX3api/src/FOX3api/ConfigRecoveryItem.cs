/*
 * Adds a ConfigRecoveryType at protobuf tag 1 to ConfigItem's contract.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRecoveryItem : ConfigItem
	{
		[ProtoMember(1)]
		public ConfigRecoveryType type { get; set; }
	}
}
