/*
 * Plain enums for PvP entry, ranking, replay, match and reward states; unlike the sibling files
 * they carry no ProtoContract attribute, and every member is numbered implicitly from 0.
 */
namespace FOX3api {
	/// <summary>対戦準備状態</summary>
	public enum PvpEntryState {
		/// <summary>規定の達成度ではない</summary>
		USER_NOT_QUALIFIED,

		/// <summary>新規ユーザー</summary>
		NEW_USER,

		/// <summary>新シーズン(報酬あり)</summary>
		NEW_SEASON,

		/// <summary>新シーズン(報酬なし)</summary>
		NEW_SEASON_NO_REWARD,

		/// <summary>シーズン継続中</summary>
		SEASON_IN_PROGRESS,
		/// <summary>
		/// Breaking continues after SEASON_IN_PROGRESS = 4, so it is 5 and SEASON_FINISHED is 25.
		/// </summary>
		Breaking,
		CLOSED,
		completed,
		CUP,
		end,
		FALL_PREVENTION,
		FINISHED,
		LEAGUE_FINISHED,
		MaintBreaking,
		NA,
		NEW_PVP,
		Opening,
		PLAY_OFF,
		preSeasonCompleted,
		PROMOTING_TO_MASTER_LEAGUE,
		PROMOTING_TO_ONE_LEAGUE_UPPER,
		PROVISIONAL,
		PVP_STATE_BEING_INSPECTED,
		PVP_STATE_UNLOCKED,
		PvpEntryStateNotEntry,
		SEASON_FINISHED
	}

	/// <summary>ランキング取得タイプ</summary>
	public enum RankingType {
		/// <summary>トップスコア獲得者のランキング</summary>
		TOP_RANKING,

		/// <summary>自分の前後のランキング</summary>
		AROUND_RANKING,

		/// <summary>フレンドのランキング</summary>
		FRIEND_RANKING,
		/// <summary>
		/// global is 3, after FRIEND_RANKING.
		/// </summary>
		global
	}

	/// <summary>リプレイ状態</summary>
	public enum ReplayStatus {
		/// <summary>未再生</summary>
		NOT_REPLAYED,

		/// <summary>再生待ち</summary>
		ABOUT_TO_REPLAY,

		/// <summary>再生済</summary>
		REPLAYED
	}

	/// <summary>試合の前半・後半</summary>
	public enum Period {
		/// <summary>前半</summary>
		FIRST_HALF,

		/// <summary>後半</summary>
		SECOND_HALF
	}

	/// <summary>デッキステータス</summary>
	public enum DeckStatus {
		/// <summary>
		/// VALID is 0, so a default DeckStatus reads as valid.
		/// </summary>
		VALID,
		INVALID
	}

	/// <summary>エントリー状態</summary>
	public enum AutoMatchStatus {
		/// <summary>
		/// PROCESSING is 0, the default status.
		/// </summary>
		PROCESSING,
		ERROR,
		COMPLETED
	}

	/// <summary>分岐のカウントタイプ</summary>
	public enum DivergenceCountType {
		/// <summary>
		/// NONE is 0; STAGE, last, is 5.
		/// </summary>
		NONE,
		ROOT_DISTANCE,
		STAGES_PLAYED,
		ENDLESS,
		COUNT,
		STAGE
	}

	/// <summary>ゲーム機能</summary>
	public enum GameFeature {
		PVP,
		ADVENTURE,
		DIVERGENCE,
		CHALLENGE
	}

	/// <summary>プレゼントの種類</summary>
	public enum PresentType {
		ITEM,
		PLAYER,
		COACH,
		NOTICE_PRESENT,
		PLAYER_PRESENT_BOX
	}

	/// <summary>
	/// Reward triggers; INIT is 0, the default value.
	/// </summary>
	public enum RewardType {
		INIT,
		FIRST_PLAY,
		FIRST_WIN,
		WIN,
		DRAW,
		LOSE
	}

	/// <summary>
	/// Large, Medium and Small follow DIFFICULTY as 3 to 5.
	/// </summary>
	public enum Tier {
		DIVISION,
		LEAGUE,
		DIFFICULTY,
		Large,
		Medium,
		Small
	}

	/// <summary>
	/// DIVISION1 to DIVISION5 are 0 to 4; LEAGUE is 5 and Star is 10.
	/// </summary>
	public enum RewardsGroup {
		DIVISION1,
		DIVISION2,
		DIVISION3,
		DIVISION4,
		DIVISION5,
		LEAGUE,
		DIFFICULTY,
		AllStar,
		Coach,
		Product,
		Star
	}
}
