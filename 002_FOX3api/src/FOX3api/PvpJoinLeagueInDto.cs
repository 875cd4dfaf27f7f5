/*
 * Adds a deckId to the leagueId and opponentId inherited from PvpLeagueInDto.
 */
namespace FOX3api
{
	public class PvpJoinLeagueInDto : PvpLeagueInDto
	{
		public int deckId { get; set; }
	}
}
