/*
 * Protobuf-net contract pairing a minimum rank value with two reward table ids, carried as plain
 * ints.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigPvpRankingTable : ConfigBaseObject
	{
		[ProtoMember(1)]
		public int itemRewardsTableId { get; set; }

		[ProtoMember(2)]
		public int minRank { get; set; }

		[ProtoMember(3)]
		public int playerRewardsTableId { get; set; }
	}
}
