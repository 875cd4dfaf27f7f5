/*
 * Adds an int eventId to the eventsMd5 of BaseInputDto.
 */
namespace FOX3api
{
	public class BaseEventInDto : BaseInputDto
	{
		public int eventId { get; set; }
	}
}
