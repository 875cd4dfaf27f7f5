/*
 * One weighted entry of a grouped bonus item table, serialized by protobuf-net, with an integer
 * weight and a group value that ties entries together.
 */
namespace FOX3api
{
	using ProtoBuf;

	[ProtoContract]
	public class ConfigTransferBonusItem
	{
		[ProtoMember(1)]
		public int group { get; set; }

		[ProtoMember(2)]
		public int id { get; set; }

		[ProtoMember(3)]
		public int itemId { get; set; }

		[ProtoMember(4)]
		public int weight { get; set; }
	}
}
