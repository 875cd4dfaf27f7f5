/*
 * Holds a user's state in one PvP league: division and ranks with their list sizes, promotion and
 * demotion ranks, win counts, matching data grouped by an int key, opponent choices and the
 * tournament bracket grouped by phase.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PvpLeagueData : AbstractChangeableObject
	{
		public TournamentPhase currentTournamentPhase { get; set; }

		public int deckId { get; set; }

		public int division { get; set; }

		public int leagueId { get; set; }

		public int matchRound { get; set; }

		public int rankingPoints { get; set; }

		public Dictionary<TournamentPhase, List<PvpTournamentMatchingData>> tournament { get; set; }

		public int tournamentTitleWonCnt { get; set; }

		public long tournamentTs { get; set; }

		public Dictionary<int, SimpleUser> tournamentUserDetails { get; set; }

		public int userMatchingIndex { get; set; }

		public int winningStreaks { get; set; }

		public int winsForMatch { get; set; }

		public List<PvpAchievement> achievements { get; set; }

		public int divisionRank { get; set; }

		public int divisionRankSize { get; set; }

		public List<string> giantOpponents { get; set; }

		public int leagueRank { get; set; }

		public int leagueRankSize { get; set; }

		/// <summary>
		/// Keyed by an int, with each entry holding a list of matching data.
		/// </summary>
		public Dictionary<int, List<PvpMatchingData>> matchingDataPerDay { get; set; }

		public int maxOpenDivision { get; set; }

		public Dictionary<string, int> opponentLevelMap { get; set; }

		public List<LightUser> opponentSelectionList { get; set; }

		public int previousDivisionRank { get; set; }

		/// <summary>
		/// rankToDemote and rankToPromote are plain ints, so whether a rank equal to either bound
		/// counts is decided by the code that compares them.
		/// </summary>
		public int rankToDemote { get; set; }

		public int rankToPromote { get; set; }

		public int totalPlayedMatches { get; set; }

		public PvpLeagueData()
		{
		}
	}
}
