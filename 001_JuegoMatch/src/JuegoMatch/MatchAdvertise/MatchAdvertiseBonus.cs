namespace JuegoMatch.MatchAdvertise
{
	/// <summary>
	/// 広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseBonus
	{
		/// <summary>
		/// ボーナスの種類です。
		/// </summary>
		public MatchAdvertiseBonusTypes BonusType;

		/// <summary>
		/// 参照される能力値です。
		/// </summary>
		public FOX3api.ConfigPlayerPrimaryParameter PlayerPrimaryParameter;

		/// <summary>
		/// 参照される能力値の種類です。
		/// </summary>
		public FOX3api.ConfigPlayerParameterValueType PlayerParameterValueType;

		/// <summary>
		/// ボーナス値です。
		/// </summary>
		public int BonusValue;

		/// <summary>
		/// Text表示用のボーナス値です。
		/// </summary>
		public int BonusTextValue;
	}

	/// <summary>
	/// 戦術広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseTacticBonus : MatchAdvertiseBonus
	{
		/// <summary>
		/// Tacticです。
		/// </summary>
		public FOX3api.ConfigTactic Tactic;
	}

	/// <summary>
	/// Club広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseClubBonus : MatchAdvertiseBonus
	{
		/// <summary>
		/// ClubIDです。
		/// </summary>
		public int ClubId;

		/// <summary>
		/// Clubの選手人数です。
		/// </summary>
		public int PlayersCount;
	}

	/// <summary>
	/// LimitedBatch広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseLimitedBonus : MatchAdvertiseBonus
	{
	}

	/// <summary>
	/// World広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseWorldBonus : MatchAdvertiseBonus
	{
	}

	/// <summary>
	/// WorldLimited広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseWorldLimitedBonus : MatchAdvertiseBonus
	{
	}

	/// <summary>
	/// グループ課題広告ボーナスです。
	/// </summary>
	public class MatchAdvertiseGroupKadaiBonus : MatchAdvertiseBonus
	{
		/// <summary>
		/// 課題アイテムです。
		/// </summary>
		public FOX3api.ConfigKadaiItem KadaiItem;
	}
}
