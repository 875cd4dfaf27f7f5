/*
 * Adds divisionId and matchId to InteractiveMatchInDto.
 */
namespace FOX3api
{
	public class EndDivisionMatchInDto : InteractiveMatchInDto
	{
		public int divisionId { get; set; }

		public int matchId { get; set; }
	}
}
