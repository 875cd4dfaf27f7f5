/*
 * Extends the basic score result with the user's deck, opponent details, experience, ranking,
 * start time and nested per-player and per-period statistics of a match.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class MatchReport : SimpleMatchResult
	{
		public Deck deck { get; set; }

		public int matchLvl { get; set; }

		public MatchType matchType { get; set; }

		public int opponentDeckTotalPower { get; set; }

		public int opponentId { get; set; }

		public int opponentLvl { get; set; }

		public string opponentName { get; set; }

		public int opponentPK { get; set; }

		public int opponentTeamRating { get; set; }

		public int playerExp { get; set; }

		public UserRanking rank { get; set; }

		public long start { get; set; }

		public int userDeckTotalPower { get; set; }

		public int userPK { get; set; }

		/// <summary>
		/// Pairs two ints for possession turns; which side each value belongs to is not fixed by
		/// this type.
		/// </summary>
		public JsonPair<int, int> ballPossessionTurns { get; set; }

		public Dictionary<int, Dictionary<int, Count>> firedKadaisByPlayerInvId { get; set; }

		/// <summary>
		/// Nested first by Period and then by an int key, with each entry pairing a GoalSide with
		/// an int.
		/// </summary>
		public Dictionary<Period, Dictionary<int, JsonPair<GoalSide, int>>> goalStats { get; set; }

		public Dictionary<int, int> newStageRecordByAchievementId { get; set; }

		/// <summary>
		/// Keyed by int, holding a LightPlayer for each opponent scorer entry.
		/// </summary>
		public Dictionary<int, LightPlayer> opponentScorers { get; set; }

		public MatchReport()
		{
		}
	}
}
