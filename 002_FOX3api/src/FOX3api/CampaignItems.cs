/*
 * A campaignId, three display strings and a list of PresentedItem entries, all reference values
 * null by default.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class CampaignItems
	{
		public string backgroundPattern { get; set; }
		public int campaignId { get; set; }

		public List<PresentedItem> campaignItems { get; set; }

		public string campaignMode { get; set; }
		public string naviPattern { get; set; }
	}
}
