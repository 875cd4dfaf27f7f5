/*
 * Protobuf-net contract for one PvP league's config record; tag numbers, not property names,
 * identify each field on the wire.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigPvpLeagueDefinition : ConfigBaseObject
	{
		/// <summary>
		/// Several ids arrive packed into one string; nothing in this class splits or checks them.
		/// </summary>
		[ProtoMember(1)]
		public string divisonsIdInCsv { get; set; }

		[ProtoMember(2)]
		public string leagueName { get; set; }

		[ProtoMember(3)]
		public int matchRewardsTableId { get; set; }

		[ProtoMember(4)]
		public int rankingRewardId { get; set; }

		[ProtoMember(5)]
		public string seasonsIdInCsv { get; set; }

		[ProtoMember(6)]
		public int soccerLeagueId { get; set; }

		[ProtoMember(7)]
		public int tournamentRewardsTableId { get; set; }
	}
}
