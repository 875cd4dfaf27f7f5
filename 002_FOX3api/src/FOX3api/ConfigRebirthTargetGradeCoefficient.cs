/*
 * Protobuf-net contract pairing a grade with a float target coefficient.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRebirthTargetGradeCoefficient 
	{
		[ProtoMember(1)]
		public float coefficient { get; set; }

		[ProtoMember(2)]
		public int grade { get; set; }
	}
}
