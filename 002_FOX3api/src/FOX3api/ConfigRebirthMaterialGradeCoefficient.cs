/*
 * Protobuf-net contract pairing a grade with a float material coefficient.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRebirthMaterialGradeCoefficient
	{
		[ProtoMember(1)]
		public float coefficient { get; set; }

		[ProtoMember(2)]
		public int grade { get; set; }
	}
}
