/*
 * Adds a ChallengeStatusReport named report to SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class ChallengeStatusOutDto : SingleFoxUserOutDto
	{
		public ChallengeStatusReport report { get; set; }
	}
}
