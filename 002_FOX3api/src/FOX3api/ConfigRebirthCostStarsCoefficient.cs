/*
 * Protobuf-net contract pairing a star count with an integer cost coefficient.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRebirthCostStarsCoefficient
	{
		[ProtoMember(1)]
		public int coefficient { get; set; }

		[ProtoMember(2)]
		public int stars { get; set; }
	}
}
