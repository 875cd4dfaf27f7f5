/*
 * Display settings for a gacha event group, covering images, billboard and category types,
 * featured players and its gacha meta ids. Home button, home top and scout top each get a show
 * flag, a priority and a redirect type.
 */
using System.Collections.Generic;

namespace FOX3api {
	public class GachaEventGroupDetail {
		public string background { get; set; }
		public string bannerImage { get; set; }
		public ConfigBillboardType billboardType { get; set; }
		public string buttonImage { get; set; }
		public ConfigGachaCategoryType categoryType { get; set; }
		public string eyeCatcher { get; set; }
		public List<string> featuredPlayerIdAndRarity { get; set; }
		public List<int> gachaMetaIds { get; set; }
		public int homeButtonPriority { get; set; }
		public ConfigRedirectType homeButtonRedirectType { get; set; }
		public int homeTopPriority { get; set; }
		public ConfigRedirectType homeTopRedirectType { get; set; }
		public int id { get; set; }
		/// <summary>
		/// The scout banner has a show flag and a redirect type but no priority field, unlike the
		/// other three placements.
		/// </summary>
		public ConfigRedirectType scoutBannerRedirectType { get; set; }
		public int scoutTopPriority { get; set; }
		public ConfigRedirectType scoutTopRedirectType { get; set; }
		public bool showHomeButton { get; set; }
		public bool showHomeTop { get; set; }
		public bool showScoutBanner { get; set; }
		public bool showScoutTop { get; set; }
		public string topImage { get; set; }
		public string webview { get; set; }
	}
}
