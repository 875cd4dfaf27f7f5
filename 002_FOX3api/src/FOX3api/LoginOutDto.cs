/*
 * Extends EventCountStatusOutDto with many independent properties and no behavior. Several values
 * are nested dictionaries: campaignSchedules and nextStep map an int to an int-to-int dictionary,
 * and navigator maps a string to a string-to-string dictionary. Reference-typed properties default
 * to null and value types to zero or false, so a consumer must treat each one as possibly absent.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class LoginOutDto : EventCountStatusOutDto
	{
		public List<CampaignItems> campaignItems { get; set; }

		/// <summary>
		/// With nested maps, look up the outer key first, since the inner dictionary stored under
		/// it may itself be null.
		/// </summary>
		public Dictionary<int, Dictionary<int, int>> campaignSchedules { get; set; }

		public Dictionary<int, List<int>> daysCampaignClaimed { get; set; }

		public int friendRequestCount { get; set; }

		public List<KadaiSelectedForTraining> kadaiChallengingPlayers { get; set; }

		public int kadaiMgrId { get; set; }

		public string kokSeasonDescription { get; set; }

		public string kokSeasonImageUrl { get; set; }

		public string kokSeasonName { get; set; }

		public int lifetimeLoginDayCount { get; set; }

		public List<string> loginBonusWebviewUrls { get; set; }

		/// <summary>
		/// An unset enum reads as its zero value, which need not be a named MatchType member.
		/// </summary>
		public MatchType matchTypeInProgress { get; set; }

		public Dictionary<string, Dictionary<string, string>> navigator { get; set; }

		public string newsUrl { get; set; }

		public Dictionary<string, long> nextExpirationItems { get; set; }

		public Dictionary<int, Dictionary<int, int>> nextStep { get; set; }

		public ScreenTopNoticeList playerTopNoticeList { get; set; }
		public List<CampaignItems> tomorrowCampaignItems { get; set; }

		public KadaiTutorialStatus tutorialStatus { get; set; }

		public List<GachaAnimationEffect> animationEffects { get; set; }

		public GetQuestStatusOutDto currentQuestStatus { get; set; }

		public List<GameFeature> disabledFeatures { get; set; }

		public int eventIdInProgress { get; set; }

		public bool eventMatchCancel { get; set; }

		public Dictionary<string, string> infoUrls { get; set; }

		public Dictionary<int, long> intervalExpireTimes { get; set; }

		public List<LeagueDivision> leagueDivisions { get; set; }

		public List<PointExchangeStatus> pointsExchangeStatus { get; set; }

		public PvpHomeDetailDto pvpHomeDetailDto { get; set; }

		public PvpEntryState pvpState { get; set; }

		public RetryGacha retryGacha { get; set; }

		public Dictionary<string, int> unlockInfo { get; set; }
	}
}
