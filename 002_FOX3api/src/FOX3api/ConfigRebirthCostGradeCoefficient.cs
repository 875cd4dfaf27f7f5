/*
 * Protobuf-net contract pairing a grade with an integer cost coefficient.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRebirthCostGradeCoefficient
	{
		[ProtoMember(1)]
		public int coefficient { get; set; }

		[ProtoMember(2)]
		public int grade { get; set; }
	}
}
