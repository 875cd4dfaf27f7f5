/*
 * Adds only an eventId to BaseInputDto.
 */
namespace FOX3api
{
	public class TotoEventClaimRewardInDto : BaseInputDto
	{
		public int eventId { get; set; }
	}
}
