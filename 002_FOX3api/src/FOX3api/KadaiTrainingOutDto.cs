/*
 * Adds an EndTrainingReport to the fields of SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class KadaiTrainingOutDto : SingleFoxUserOutDto
	{
		public EndTrainingReport endTrainingReport { get; set; }
	}
}
