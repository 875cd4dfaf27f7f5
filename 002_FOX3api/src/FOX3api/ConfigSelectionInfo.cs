/*
 * Protobuf record with an int id and ten strings named for icon and item colors, credit text and
 * an emblem background type. Tags run from 1 to 11, id first and the rest in alphabetical order.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigSelectionInfo : IConfigTaggedBaseObject
	{
		/// <summary>
		/// Stored data is read by tag number. Renumbering a member, or reusing a number for another
		/// one, misreads existing data.
		/// </summary>
		[ProtoMember(1)]
		public int id { get; set; }

		[ProtoMember(2)]
		public string iconLevelTextColor { get; set; }

		[ProtoMember(3)]
		public string iconPlateColor { get; set; }

		[ProtoMember(4)]
		public string iconRateBarColor { get; set; }

		[ProtoMember(5)]
		public string itemCreditText { get; set; }

		[ProtoMember(6)]
		public string itemCreditTextColor { get; set; }

		[ProtoMember(7)]
		public string itemEmblemBgType { get; set; }

		[ProtoMember(8)]
		public string itemPlateColor { get; set; }

		[ProtoMember(9)]
		public string itemPlayerNameTextColor { get; set; }

		[ProtoMember(10)]
		public string itemRateBarColor { get; set; }

		[ProtoMember(11)]
		public string itemTeamNameTextColor { get; set; }
	}
}
