/*
 * Carries ClientEvents and an md5 string; extends AbstractOutputDto, not SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class GetEventsOutDto : AbstractOutputDto
	{
		public ClientEvents events { get; set; }

		public string md5 { get; set; }
	}
}
