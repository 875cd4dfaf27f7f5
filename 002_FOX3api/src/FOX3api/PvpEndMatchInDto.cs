/*
 * An InteractiveMatchInDto with an added integer leagueId.
 */
namespace FOX3api
{
	public class PvpEndMatchInDto : InteractiveMatchInDto
	{
		public int leagueId { get; set; }
	}
}
