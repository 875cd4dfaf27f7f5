/*
 * Protobuf-net enum of player bonus effect types, numbered implicitly from BOOST = 0.
 */
using ProtoBuf;

namespace FOX3api {

	// コンフィグ: プレイヤーデータボーナス効果タイプ
	[ProtoContract]
	public enum ConfigPlayerBonusEffectType {
		BOOST,
		CLUB,
		LEAGUE,
		LIMITED,
		NATIONALITY,
		LENGTH,
		/// <summary>
		/// The explicit 6 equals the implicit value after LENGTH = 5, so numbering is unchanged;
		/// the reserved members run 6 to 35.
		/// </summary>
		RESERVED_0 = 6,
		RESERVED_1,
		RESERVED_2,
		RESERVED_3,
		RESERVED_4,
		RESERVED_5,
		RESERVED_6,
		RESERVED_7,
		RESERVED_8,
		RESERVED_9,
		RESERVED_10,
		RESERVED_11,
		RESERVED_12,
		RESERVED_13,
		RESERVED_14,
		RESERVED_15,
		RESERVED_16,
		RESERVED_17,
		RESERVED_18,
		RESERVED_19,
		RESERVED_20,
		RESERVED_21,
		RESERVED_22,
		RESERVED_23,
		RESERVED_24,
		RESERVED_25,
		RESERVED_26,
		RESERVED_27,
		RESERVED_28,
		RESERVED_29
	}
}
