/*
 * Protobuf-net contract holding two weights and a maximum rebirth count as plain integers.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRebirthParameters 
	{
		[ProtoMember(1)]
		public int failureWeight { get; set; }
		
		[ProtoMember(2)]
		public int massiveFailureWeight { get; set; }
		
		[ProtoMember(3)]
		public int maxRebirth { get; set; }
	}
}
