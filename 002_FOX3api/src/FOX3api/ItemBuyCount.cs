/*
 * Item id paired with its remaining buy count.
 */
namespace FOX3api {
	public class ItemBuyCount {
		public int id { get; set; }
		public int remainingCount { get; set; } // 残回数
	}
}
