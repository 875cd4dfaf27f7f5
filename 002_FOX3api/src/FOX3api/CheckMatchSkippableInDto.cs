/*
 * Names a match by deckId, divisionId, eventId, leagueId, matchId, matchType and opponentId, and
 * adds a skipMatch flag.
 */
namespace FOX3api
{
	public class CheckMatchSkippableInDto : BaseInputDto
	{
		public int deckId { get; set; }

		public int divisionId { get; set; }

		public int eventId { get; set; }

		public int leagueId { get; set; }

		public int matchId { get; set; }

		public MatchType matchType { get; set; }

		public string opponentId { get; set; }

		public bool skipMatch { get; set; }
	}
}
