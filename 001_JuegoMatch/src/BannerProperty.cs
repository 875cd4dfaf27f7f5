/*
 * Holds what a banner needs in an Options struct: its image, title, redirect target, event
 * metadata and gacha details. The constructors fill the struct and the getters read from it. Two
 * constructors build it from event metadata, and a third takes a filled Options as it is.
 * CompareTo orders banners by priority, while CompareToForEventList orders them for the event
 * list.
 */
using FOX3api;
using System;
using Torravan;

public class BannerProperty : IComparable<BannerProperty>
{
    public enum EventType
    {
        None = 0,
        Gacha,
        Campaign,
        SpecialMatch,
        PointExchange,
        Shop,
        ShopBundle,
        DivergenceMatch,
    };

    public struct Options
    {
        public int priority;
        public string imageUrl;
        public string titleText;
        public ConfigRedirectType configRedirectType;
        public ConfigEventListType configEventListType;
        public EventMeta eventMeta;
        public EventType eventType;
        public ClientGachaEvent gachaEvent;
        public GachaEventGroupDetail gachaEventGroupDetail;
        public int groupId;
    }
    /// <summary>
    /// Options is a struct, so each assignment copies it, and later changes to the caller's value
    /// do not reach the banner.
    /// </summary>
    private Options options;

    /// <summary>
    /// This form leaves priority and groupId at 0 and titleText null, so all such banners tie under
    /// CompareTo.
    /// </summary>
    public BannerProperty(EventMeta eventMeta,
        EventType eventType,
        ConfigRedirectType redirectType)
    {
        Options options = new Options();
        options.imageUrl = eventMeta.bannerImage;
        options.configRedirectType = redirectType;
        options.configEventListType = eventMeta.eventListType;
        options.eventMeta = eventMeta;
        options.eventType = eventType;

        this.options = options;
    }

    public BannerProperty(IConfigEventMeta configEventMeta, 
        EventMeta eventMeta, EventType eventType, int groupId)
    {
        Options options = new Options();
        options.priority = configEventMeta.homeTopPriority;
        options.imageUrl = eventMeta.bannerImage;
        options.titleText = configEventMeta.titleText;
        options.configRedirectType = configEventMeta.homeTopRedirectType;
        options.configEventListType = eventMeta.eventListType;
        options.eventMeta = eventMeta;
        options.eventType = eventType;
        options.groupId = groupId;

        this.options = options;

    }
    /// <summary>
    /// This is the only constructor that sets gachaEvent and gachaEventGroupDetail. The getters
    /// that read eventMeta then depend on the caller having set it.
    /// </summary>
    public BannerProperty(Options options)
    {
        this.options = options;
    }


    public int CompareTo(BannerProperty bannerProperty)
    {
        // Sorts by ascending priority, so a banner with priority 1 comes before one with 3.
        return options.priority.CompareTo(bannerProperty.options.priority);
    }

    public string GetUrl()
    {
        return options.imageUrl;
    }

    public string GetWebViewUrl()
    {
        return options.eventMeta.webview;
    }

    public string GetTitleText()
    {
        return options.titleText;
    }

    public ConfigRedirectType GetRedirectType()
    {
        return options.configRedirectType;
    }

    public ConfigEventListType GetConfigEventListType()
    {
        return options.configEventListType;
    }

    public int CompareToForEventList(BannerProperty bannerProperty)
    {
        // For example, with equal list types and eventMeta priorities of 3 and 5 the result is -2,
        // so the first banner sorts earlier. Full ties fall back to eventId.
        if (options.configEventListType != bannerProperty.options.configEventListType)
          return (int)options.configEventListType - (int)bannerProperty.options.configEventListType;
        else if (options.eventMeta.priority != bannerProperty.options.eventMeta.priority)
          return options.eventMeta.priority - bannerProperty.options.eventMeta.priority;
        else
          return options.eventMeta.eventId - bannerProperty.options.eventMeta.eventId;
            }

    public long GetEventEnd()
    {
        return options.eventMeta.end;
    }

    public EventType GetEventType()
    {
        return options.eventType;
    }

    public int GetEventId()
    {
        return options.eventMeta.eventId;
    }

    public ClientGachaEvent GetGachaEvent ()
    {
        return options.gachaEvent;
    }

    public GachaEventGroupDetail GetGachaEventGroupDetail ()
    {
        return options.gachaEventGroupDetail;
    }

    public int GetGroupId()
    {
        return options.groupId;
    }

    /// <summary>
    /// Returns the same field as GetWebViewUrl.
    /// </summary>
    public string GetWebView()
    {
        return options.eventMeta.webview;
    }

    public string GetIntroductionWebView()
    {
        return options.eventMeta.introduction;
    }

}
