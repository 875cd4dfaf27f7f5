/*
 * Protobuf-net enum of graphics quality levels, numbered implicitly from LOW = 0.
 */
using ProtoBuf;

namespace FOX3api {

	/// <summary>グラフィッククォリティー</summary><remarks>コンフィグ: GRAPHICSクォリティ</remarks>
	[ProtoContract]
	public enum ConfigGraphicsQuality
	{
		LOW,
		MID,
		HIGH,
		/// <summary>
		/// LENGTH is 3, the count of levels above it; reserved members take 4 to 33.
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
		/// DEFAULT comes after all reserved members, so its value is 34.
		/// </summary>
		DEFAULT
	}
}
