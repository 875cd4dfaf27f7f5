/*
 * A protobuf-net row that gives an integer drop rate for one combination of group, growth type and
 * rarity, identified by its id.
 */
namespace FOX3api
{
	using ProtoBuf;

	[ProtoContract]
	public class ConfigTransferDropRate
	{
		[ProtoMember(1)]
		public int dropRate { get; set; }

		[ProtoMember(2)]
		public int group { get; set; }

		[ProtoMember(3)]
		public int growthType { get; set; }

		[ProtoMember(4)]
		public int id { get; set; }

		[ProtoMember(5)]
		public int rarety { get; set; }
	}
}
