/*
 * Mutable per-event user state, with every map keyed by int. It covers campaign, mission, group
 * league, toto, tournament and divergence status, plus item buy counts, points and shop limits.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class EventStatus : AbstractChangeableObject
	{
		public Dictionary<int, CampaignStatus> campaignStatus { get; set; }
		
		/// <summary>
		/// Counts are JsonCompatibleMutableInt objects, so a count can change through the stored
		/// reference without reassigning the dictionary entry.
		/// </summary>
		public Dictionary<int, Dictionary<int, JsonCompatibleMutableInt> > eventItemBuyCount { get; set; }
	
		/// <summary>
		/// Each point entry holds two mutable ints, one as left and one as right.
		/// </summary>
		public Dictionary<int, JsonPair<JsonCompatibleMutableInt, JsonCompatibleMutableInt>> eventPoints { get; set; }
		public Dictionary<int, GroupLeagueStatus> groupLeaguesStatus { get; set; }
		public Dictionary<int, MissionStatus> missionStatus { get; set; }
		/// <summary>
		/// Shop limits pair a long with an int for each inner int key.
		/// </summary>
		public Dictionary<int, Dictionary<int, JsonPair<long, int>>> shopEventLimits { get; set; }
		public Dictionary<int, TotoEventStatus> totoEventStatus { get; set; }
		public Dictionary<int, TournamentStatus> tournamentStatus { get; set; }
		public Dictionary<int, DivergenceMatchStatus> divergenceMatchStatus { get; set; }
	}
}
