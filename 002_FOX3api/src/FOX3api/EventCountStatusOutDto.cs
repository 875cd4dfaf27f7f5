/*
 * Base for outputs carrying a GetEventsOutDto and its CountStatus; GachaDrawOutDto and
 * GachaStatusOutDto extend it.
 */
namespace FOX3api
{
	public class EventCountStatusOutDto : SingleFoxUserOutDto
	{
		public GetEventsOutDto events { get; set; }

		public CountStatus eventsCountStatus { get; set; }
	}
}
