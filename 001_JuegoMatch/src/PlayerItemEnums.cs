public static class PlayerItemEnums  
{
	/// <summary>
	/// Background types.
	/// </summary>
	public enum BackgroundTypes {
		/// <summary>
		/// DEFAULT is 0, so an unset background reads as DEFAULT.
		/// </summary>
		DEFAULT = 0,
		RED     = 1,
		BLUE    = 2,
		GREEN   = 3
	}

	/// <summary>
	/// Types of Boost (0=disabled; 1=enabled).
	/// </summary>
	public enum BoostStatus {
		DISABLED = 0,
		ENABLED  = 1
	}

	/// <summary>
	/// Types of Bonus Club (0=disabled; 1=team; 2=national).
	/// </summary>
	public enum BonusStatus {
		/// <summary>
		/// Values run from 0 to 13, where 3 to 13 are LEAGUE, LIMITED and the numbered TEAM, LEAGUE
		/// and NATIONAL levels. DISABLED stays 0, so the default is disabled.
		/// </summary>
		DISABLED	 = 0,
		TEAM		 = 1,
		NATIONAL	 = 2,
		LEAGUE		 = 3,
		LIMITED		 = 4,
		TEAM1		 = 5,
		TEAM2		 = 6,
		TEAM3		 = 7,
		LEAGUE1		 = 8,
		LEAGUE2		 = 9,
		LEAGUE3		 = 10,
		NATIONAL1	 = 11,
		NATIONAL2	 = 12,
		NATIONAL3	 = 13,
	}

	/// <summary>
	/// Color belt types.
	/// </summary>
	public enum ColorBeltType {
		WORLD   = 0,
		CLUB    = 1
	}

	/// <summary>
	/// Types of limited players (0=disabled; 1=enabled).
	/// </summary>
	public enum LimitedStatus
	{
		DISABLED    = 0,
		ENABLED     = 1,
		/// <summary>
		/// MAIN1 is a third state beyond disabled and enabled.
		/// </summary>
		MAIN1       = 2
	}

	/// <summary>
	/// IDs of Images inside golbals.sg
	/// </summary>
	public enum SpecialIconImages {
		/// <summary>
		/// Implicit ordinals from Captain = 0 to PlayerIconLine = 28. Inserting a member shifts
		/// every later image ID.
		/// </summary>
		Captain,
		Checked,
		PositionBad,
		PositionBest,
		PositionBetter,
		AlertHaveKadai,
		Favorite,
		LevelMax,
		LevelUp,
		MoM,
		SameNamePlayer,
		SamePlayer,
		Score,
		KadaiMaster,
		KadaiNew,
		KadaiUp,
		MatchIn,
		MatchOut,
		New,
		PositionLock,
		StatusAwake,
		StatusEvolute,
		StatusInTeam,
		StatusReplaced,
		StatusSelected,
		StatusTrain,
		StatusChallenge,
		PlayerShadow,
		PlayerIconLine
	}
}
