/*
 * Adds an eventId to InteractiveMatchInDto, where PvpEndMatchInDto adds a leagueId instead.
 */
namespace FOX3api
{
	public class TournamentEndMatchInDto : InteractiveMatchInDto
	{
		public int eventId { get; set; }
	}
}
