/*
 * Protobuf-net contract for a PvP division's scoring and ranking settings, held as flat scalar
 * fields under tags 1 through 24.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigPvpLeagueDivision : ConfigBaseObject
	{
		/// <summary>
		/// Tag numbers must stay fixed; renumbering a member would make previously serialized data
		/// load into the wrong property.
		/// </summary>
		[ProtoMember(1)]
		public string leagueName { get; set; }

		[ProtoMember(2)]
		public int matchLossByPkPoint { get; set; }

		[ProtoMember(3)]
		public int matchLossPoint { get; set; }

		[ProtoMember(4)]
		public int matchWinByPkPoint { get; set; }

		[ProtoMember(5)]
		public int matchWinPoint { get; set; }

		/// <summary>
		/// Rank moves carry both an absolute count and a percentage; this class only holds both
		/// values and applies neither.
		/// </summary>
		[ProtoMember(6)]
		public int numberOfUsersToRankDown { get; set; }

		[ProtoMember(7)]
		public int numberOfUsersToRankUp { get; set; }

		[ProtoMember(8)]
		public int percentageOfUsersToRankDown { get; set; }

		[ProtoMember(9)]
		public int percentageOfUsersToRankUp { get; set; }

		[ProtoMember(10)]
		public int scorePoint { get; set; }

		/// <summary>
		/// The seven coefficients, suffixed 0 through 6, are separate float properties rather than
		/// an array, so adding another needs a new property with a new tag.
		/// </summary>
		[ProtoMember(11)]
		public float tournamentWinCntCoeff0 { get; set; }

		[ProtoMember(12)]
		public float tournamentWinCntCoeff1 { get; set; }

		[ProtoMember(13)]
		public float tournamentWinCntCoeff2 { get; set; }

		[ProtoMember(14)]
		public float tournamentWinCntCoeff3 { get; set; }

		[ProtoMember(15)]
		public float tournamentWinCntCoeff4 { get; set; }

		[ProtoMember(16)]
		public float tournamentWinCntCoeff5 { get; set; }

		[ProtoMember(17)]
		public float tournamentWinCntCoeff6 { get; set; }

		/// <summary>
		/// Win streak values start at suffix 2; there is no winStreak1 member.
		/// </summary>
		[ProtoMember(18)]
		public int winStreak2 { get; set; }

		[ProtoMember(19)]
		public int winStreak3 { get; set; }

		[ProtoMember(20)]
		public int winStreak4 { get; set; }

		[ProtoMember(21)]
		public int winStreak5 { get; set; }

		[ProtoMember(22)]
		public int winStreak6 { get; set; }

		[ProtoMember(23)]
		public int giantKillingCoeff { get; set; }

		[ProtoMember(24)]
		public int possessionCoeff { get; set; }
	}
}
