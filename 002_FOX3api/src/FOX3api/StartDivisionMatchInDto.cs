/*
 * Adds a divisionId and a matchId to StartMatchInDto.
 */
namespace FOX3api
{
	public class StartDivisionMatchInDto : StartMatchInDto
	{
		public int divisionId { get; set; }

		public int matchId { get; set; }
	}
}
