/*
 * Discount item config with display texts and a target item id. It also holds a bonus amount, a
 * limit, a filter group id and a separate item table id.
 */
namespace FOX3api
{
    public class ConfigDiscountItem : ConfigBaseObject2
    {
        public string afterPurchaseText { get; set; }

        public int bonusAmount { get; set; }

        public string discountText { get; set; }

        public string eyeCatcher { get; set; }

        public int filterGroupId { get; set; }

        public string iconText { get; set; }

        public int limit { get; set; }

        public int omakeItemTableId { get; set; }

        public int targetItemId { get; set; }
    }
}
