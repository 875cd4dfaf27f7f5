/*
 * For one exchange event, lists the buy counts of its items.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PointExchangeStatus
	{
		public int exchangeEventId { get; set; }

		public List<ItemBuyCount> itemsStatus { get; set; }

		public PointExchangeStatus()
		{
		}
	}
}
