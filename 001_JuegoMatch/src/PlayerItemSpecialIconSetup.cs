/*
 * Flat value bag of flags and enum statuses that together describe which special icons, which
 * background and which bonus badges a player item shows. As a struct it is copied on assignment,
 * so a changed copy does not affect the original. Its default value has every flag false and every
 * enum at zero, meaning DEFAULT, DISABLED and no stamina shown.
 */
using UnityEngine;

public struct PlayerItemSpecialIconSetup {
	public bool        isKadaiMaster;
	public bool        isKadaiNew;
	public bool        isKadaiUp;
	public bool        isMatchIn;
	public bool        isMatchOut;
	public bool        isNew;
	public bool        isPositionLock;
	public bool        isStatusAwake;
	public bool        isStatusEvolve;
	public bool        isStatusInTeam;
	public bool        isStatusChallenge;
	public bool        isStatusReplaced;
	public bool        isStatusSelected;
	public bool        isStatusTrain;
	public bool        hasKadai;
	public bool        isSameName;
	public bool        isSamePlayer;
	public bool        isPlayerShadow;
	public bool        isCandyRebirthInsufficientPoint;
	public bool        isCandyRebirthDistributed;

	public PlayerItemEnums.BackgroundTypes backgroundType;

	public bool                            isVisibleStamina;
	/// <summary>
	/// The stamina percentage sits beside a separate flag that controls whether stamina is shown at
	/// all.
	/// </summary>
	public int                             staminaPercentage;

	public PlayerItemEnums.BoostStatus     boostStatus;
	/// <summary>
	/// Club, league and nationality bonuses share one enum, so each field can take any BonusStatus
	/// value.
	/// </summary>
	public PlayerItemEnums.BonusStatus     bonusClubStatus;
	public PlayerItemEnums.BonusStatus     bonusLeagueStatus;
	public PlayerItemEnums.BonusStatus     bonusNationalityStatus;
	public PlayerItemEnums.LimitedStatus   limitedBonusStatus;
}
