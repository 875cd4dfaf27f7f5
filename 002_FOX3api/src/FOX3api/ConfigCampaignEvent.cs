/*
 * Count-limited campaign event config with a mode, reward id, subtext and web-view display flag.
 */
namespace FOX3api
{
    public class ConfigCampaignEvent : ConfigCountLimitedEvent
    {
        public bool displayInWebView { get; set; }

        public ConfigCampaignMode mode { get; set; }

        public int rewardId { get; set; }

        public string subText { get; set; }
    }
}
