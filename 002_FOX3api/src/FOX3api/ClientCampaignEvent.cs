/*
 * Extends ConfigCampaignEvent with eventMeta and a dialogBannerUrl string.
 */
namespace FOX3api
{
	public class ClientCampaignEvent : ConfigCampaignEvent, IEventMetaHolder
	{
		public string dialogBannerUrl { get; set; }
		public EventMeta eventMeta { get; set; }
	}
}
