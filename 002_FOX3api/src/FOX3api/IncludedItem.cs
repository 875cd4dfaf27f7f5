/*
 * Item id paired with an amount.
 */
namespace FOX3api {
	public class IncludedItem {
		public int amount { get; set; }
		public int itemId { get; set; }
	}
}
