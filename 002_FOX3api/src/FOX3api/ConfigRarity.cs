/*
 * Protobuf record of per-rarity settings over ConfigBaseObject. Most of its 30 properties are
 * strings named for icon and item colors and fonts. The rest are ints, one bool (lockEvolution)
 * and one float (itemGlowFilterStrength). Tags run from 1 to 30 in alphabetical order of the
 * property names.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigRarity : ConfigBaseObject
	{
		/// <summary>
		/// Protobuf matches fields by tag number. A new property placed in alphabetical order must
		/// take a fresh number; renumbering existing members would misread stored data.
		/// </summary>
		[ProtoMember(1)]
		public int growthTypeId { get; set; }

		[ProtoMember(2)]
		public int iconEmblemType { get; set; }

		[ProtoMember(3)]
		public string iconLimitedLevelTextColor { get; set; }

		[ProtoMember(4)]
		public string iconRateBarColor { get; set; }

		[ProtoMember(5)]
		public string iconRateBarUpColor { get; set; }

		[ProtoMember(6)]
		public string iconRateNumberFontColor { get; set; }

		[ProtoMember(7)]
		public string iconRateNumberUpFontColor { get; set; }

		[ProtoMember(8)]
		public string iconRebirthCountColor { get; set; }

		[ProtoMember(9)]
		public string itemBgEffectColor { get; set; }

		[ProtoMember(10)]
		public string itemClubNameFont { get; set; }

		[ProtoMember(11)]
		public string itemClubNameFontColor { get; set; }

		[ProtoMember(12)]
		public string itemCreditColor { get; set; }

		[ProtoMember(13)]
		public string itemGlowFilterColor { get; set; }

		/// <summary>
		/// The only float here. Every other visual setting is a string whose format this class does
		/// not check.
		/// </summary>
		[ProtoMember(14)]
		public float itemGlowFilterStrength { get; set; }

		[ProtoMember(15)]
		public string itemJerseyNameFont { get; set; }

		[ProtoMember(16)]
		public string itemJerseyNameFontColor { get; set; }

		[ProtoMember(17)]
		public string itemLimitedTextColor { get; set; }

		[ProtoMember(18)]
		public string itemRateBarColor { get; set; }

		[ProtoMember(19)]
		public string itemRateBarUpColor { get; set; }

		[ProtoMember(20)]
		public string itemRateNumberFontColor { get; set; }

		[ProtoMember(21)]
		public string itemRateNumberUpFontColor { get; set; }

		[ProtoMember(22)]
		public string itemRebirthBgColor { get; set; }

		[ProtoMember(23)]
		public string itemRebirthCountColor { get; set; }

		[ProtoMember(24)]
		public int limitbreaks { get; set; }

		[ProtoMember(25)]
		public bool lockEvolution { get; set; }

		[ProtoMember(26)]
		public int maxLevel { get; set; }

		[ProtoMember(27)]
		public int numKadaiSlot { get; set; }

		[ProtoMember(28)]
		public int reqNumForEvolution { get; set; }

		[ProtoMember(29)]
		public int stars { get; set; }

		/// <summary>
		/// Tag 30, an int, used as the name stands.
		/// </summary>
		[ProtoMember(30)]
		public int to { get; set; }
	}
}
