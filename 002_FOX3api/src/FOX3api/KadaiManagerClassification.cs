/*
 * Protobuf-net enum of KADAI_MANAGER tactic classifications, numbered implicitly from NORMAL = 0.
 */
using ProtoBuf;

namespace FOX3api {

	// コンフィグ: KADAI_MANAGER 戦術の分類
	[ProtoContract]
	public enum KadaiManagerClassification {
		NORMAL,
		EVENT,
		OPPONENT_ONLY,
		TUTORIAL_ONLY,
		/// <summary>
		/// LENGTH is 4, the count of classifications above it; reserved members take 5 to 34.
		/// </summary>
		LENGTH,
		RESERVED_0,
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
		RESERVED_29,
		/// <summary>
		/// LimitedEdition follows the reserved block, so its value is 35.
		/// </summary>
		LimitedEdition
	}
}
