/*
 * Groups many event collections into one container, with one property for each kind. Every
 * property except gachaEventGroupDetails is a List of a Client-prefixed type, while
 * gachaEventGroupDetails is a dictionary keyed by integer. None of these collections is
 * initialized, so each starts null, and a reader must null-check every one before iterating. No
 * property depends on another, so they can be filled in any order.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ClientEvents
	{
		public List<ClientAchievementEvent> achievementEvents { get; set; }
		public List<ClientCampaignEvent> campaignEvents { get; set; }
		public List<ClientDivergentMatchEvent> divergentMatchEvents { get; set; }

		/// <summary>
		/// Unlike the list-typed properties around it, this is keyed lookup; use TryGetValue,
		/// because the indexer throws for an absent key.
		/// </summary>
		public Dictionary<int, GachaEventGroupDetail> gachaEventGroupDetails { get; set; }
		public List<ClientGachaEvent> gachaEvents { get; set; }

		public List<ClientGanbareEvent> ganbareEvents { get; set; }

		public List<ClientGroupLeagueEvent> groupLeagueEvents { get; set; }

		public List<ClientInfoEvent> infoEvents { get; set; }
		public List<ClientKadaiSystemEvent> kadaiSystemEvents { get; set; }
		public List<ClientMissionEvent> missionEvents { get; set; }
		public List<ClientNoticeEvent> noticeEvents { get; set; }
		public List<ClientPlayerBonusEvent> playerBonusEvents { get; set; }
		public List<ClientPlayerBoostEvent> playerBoostEvents { get; set; }
		public List<ClientPointsEvent> pointsEvents { get; set; }
		public List<ClientPointExchange> pointsExchangeEvents { get; set; }
		public List<ClientPointTransfer> pointTransferEvents { get; set; }
		public List<ClientQuestEvent> questEvents { get; set; }
		public List<ClientSerialCodeEvent> serialCodeEvents { get; set; }
		public List<ClientShopBundleEvent> shopBundleEvents { get; set; }
		public List<ClientShopEvent> shopEvents { get; set; }
		public List<ClientSpecialMatchEvent> specialMatchEvents { get; set; }
		public List<ClientTotoEvent> totoEvents { get; set; }
		public List<ClientTournamentEvent> tournamentEvents { get; set; }
		public List<ClientTrainingEvent> trainingEvents { get; set; }
		public List<ClientTransferEvent> transferEvents { get; set; }
	}
}
