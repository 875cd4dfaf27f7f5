/*
 * Input DTO naming an event by eventId and an item by itemId.
 */
namespace FOX3api
{
	public class ExchangePointsInDto : BaseInputDto
	{
		public int eventId { get; set; }

		public int itemId { get; set; }
	}
}
