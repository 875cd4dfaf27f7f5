/*
 * Adds a FinalizedChallengeReport, report, to the fields of SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class FinalizeChallengeOutDto : SingleFoxUserOutDto
	{
		public FinalizedChallengeReport report { get; set; }
	}
}
