/*
 * Extends GetDivergenceStatusInDto with a difficultyLevel and a leagueId.
 */
namespace FOX3api
{
	public class SelectDivergenceDifficultyInDto : GetDivergenceStatusInDto
	{
		public int difficultyLevel { get; set; }

		public int leagueId { get; set; }
	}
}
