using ProtoBuf;

namespace FOX3api {
    
    /// <summary>
    /// コンフィグ: PVP_OPPONENT_下限制約
    /// PvP メニューから各オープン Lv.台に挑戦したとき、次のいずれの条件からも満たさないと挑戦 Lv.を引き上げる
    /// 
    /// 勝利数条件     : 2勝毎の達成毎に次の Lv.に進化できる
    /// 勝率条件      : 勝利数を挑戦数で割って100を掛けた値
    /// 得失点差条件   : 対戦データには得失点が含まれているのでその合計値で判定
    /// 総得失点差条件 : 2ゲーム毎の達成毎に次の Lv.に進化できる
    /// 総得点条件    : 2ゲーム毎の達成毎に次の Lv.に進化できる
    /// </summary>
    [ProtoContract]
	public enum ConfigPvpOpponentLevelType {
		/// <summary>
		/// Protobuf encodes these by number, so EASY, NORMAL and HARD must keep 0, 1 and 2.
		/// </summary>
		EASY,
		NORMAL,
		HARD,
		/// <summary>
		/// LENGTH is 3, the count of real levels; reserved slots start at 4 and run to 33, so new
		/// levels can take one without shifting it.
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
		GIANT_KILLING
	}
}
