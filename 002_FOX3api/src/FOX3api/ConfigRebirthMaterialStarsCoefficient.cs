/*
 * Protobuf-net contract pairing a star count with an integer material coefficient; the grade
 * variant uses float.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRebirthMaterialStarsCoefficient
	{
		[ProtoMember(1)]
		public int coefficient { get; set; }

		[ProtoMember(2)]
		public int stars { get; set; }
	}
}
