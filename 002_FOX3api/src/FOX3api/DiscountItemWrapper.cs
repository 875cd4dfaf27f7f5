/*
 * Pairs a discount item config with the reward held in omake.
 */
namespace FOX3api {
	public class DiscountItemWrapper {
		public ConfigDiscountItem item { get; set; }
		public IItemReward omake { get; set; }
 	}
}
