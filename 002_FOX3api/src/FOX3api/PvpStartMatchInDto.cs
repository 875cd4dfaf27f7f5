/*
 * Extends StartMatchInDto with a league id and an opponent's string id.
 */
namespace FOX3api
{
	public class PvpStartMatchInDto : StartMatchInDto
	{
		public int leagueId { get; set; }

		public string opponentId { get; set; }
	}
}
