/*
 * Shows a login bonus campaign. Create instantiates the dialog prefab under a parent and calls
 * Init, which applies the campaign background, opens a MenuNavi in login-bonus mode, caches the
 * Daily, Monthly, Repeat and Weekly panels, wires the button and then calls Reinit. Reinit, also
 * reached through Recreate, picks one layout by campaign mode: a five-icon daily strip, the Weekly
 * panel with the current and upcoming days for both monthly modes, or a grid of numbered days for
 * repeat modes. The monthly and repeat layouts take the current day from the last entry of
 * daysCampaignClaimed. Init must run before Reinit because it assigns the panel and menu fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FOX3api;
using Torravan;

/// <summary>
/// LoginBonusDialog.cs
/// </summary>
public class LoginBonusDialog : MonoBehaviour
{
    /// <summary>
    /// dayToItemId maps a day number to the item given on that day, daysCampaignClaimed lists the
    /// claimed days with the current day last, and OnDialogButtonPressed is attached to the Button
    /// child.
    /// </summary>
    public struct Options
    {
        public CampaignItems campaignItems;
        public Dictionary<int, int> dayToItemId;
        public List<int> daysCampaignClaimed;
        public SimpleButtonBase.buttonCallBack OnDialogButtonPressed;
    }

    private const int MAX_DAILY = 5;
    private const int MAX_MONTHLY = 31;
    private const int MAX_MONTHLY_WIDGETS = MAX_MONTHLY+7+4;

    /// <summary>
    /// Checked only by an assert in InitRepeatBonus; a larger day number still goes on to the slot
    /// lookup.
    /// </summary>
    private const int MAX_REPEAT = 30;  // API doesn't report how many days each repeat has.
    /// <summary>
    /// Days per grid row: day 7 falls on row (7 + 4) / 5 = 2.
    /// </summary>
    private const int REPEAT_ITEMS_PER_LINE = 5;
    private const int MONTHLY_ITEMS_PER_LINE = 7;
    
    private const int HEIGHT_BASE = 210;
    /// <summary>
    /// The repeat panel's height is HEIGHT_BASE plus this per row: 12 days need 3 rows, giving 210
    /// + 330 = 540.
    /// </summary>
    private const int HEIGHT_PER_LINE = 110;
    /// <summary>
    /// Seconds before SetMessage runs through Invoke.
    /// </summary>
    private const float FIRST_MESSAGE_DELAY = 0.25f;

    /// <summary>
    /// Fixed slots for repeat campaigns with fewer than five days, keyed first by day count and
    /// then by day number. Days must be numbered from 1 to the count, or the dictionary lookup
    /// throws.
    /// </summary>
    private static Dictionary<int, Dictionary<int, string>> repeatIconTable = new Dictionary<int, Dictionary<int, string>> {
        { 1, new Dictionary<int, string> {
            {1, "Line01/Icon03" } } },  // Empty space at the center.
        { 2, new Dictionary<int, string> {
            {1, "Line01Even/Icon02" }, { 2, "Line01Even/Icon03" } } },  // Spread them apart, obviously.
        { 3, new Dictionary<int, string> {
            {1, "Line01/Icon02" }, { 2, "Line01/Icon03" }, { 3, "Line01/Icon04" } } },
        { 4, new Dictionary<int, string> {
            {1, "Line01Even/Icon01" }, { 2, "Line01Even/Icon02" }, { 3, "Line01Even/Icon03" }, { 4, "Line01Even/Icon04" } } }
    };

    private Menu.MenuNavi menuNavi;
    /// <summary>
    /// Text held until the delayed SetMessage call, which then clears it.
    /// </summary>
    private string message;

    private GameObject goDaily;
    private GameObject goMonthly;
    private GameObject goRepeat;
    private GameObject goWeekly;

    private SimpleButtonBase.buttonCallBack callback;

    /// <summary>
    /// The prefab root must carry a LoginBonusDialog component; NGUITools.AddChild instantiates the
    /// prefab as a child of go.
    /// </summary>
    public static LoginBonusDialog Create(GameObject go, LoginBonusDialog.Options options)
    {
        GameObject originalGo = BundleResource.Load<GameObject> ("Init/Prefabs/Common/Dialog/LoginBonusDialog.prefab");
        GameObject resultGo = NGUITools.AddChild (go, originalGo);
        LoginBonusDialog lbd = resultGo.GetComponent<LoginBonusDialog>();
        lbd.Init(options);

        return lbd;
    }

    /// <summary>
    /// Relies on Init having run through Create, since Reinit uses the cached panels and the menu.
    /// </summary>
    public void Recreate(LoginBonusDialog.Options options)
    {
        Reinit(options);
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    //======================================================================
    // Boilerplate
    //======================================================================
    private void Init(LoginBonusDialog.Options options)
    {
        ClientCampaignEvent campaignEvent = SingletonMono<EventProxy>.instance.GetCampaignEvent(options.campaignItems.campaignId);

        // Load the background image for this campaign.
        Texture backgroundPattern = BundleResource.Load<Texture>("Init/SingleFiles/BG/" + options.campaignItems.backgroundPattern+".png");
        // If the texture is not found, Background keeps the image set in the prefab.
        if (backgroundPattern != null)
        {
            GameObject background = this.gameObject.transform.FindChild("Background").gameObject;
            UITexture uiBackground = background.GetComponent<UITexture>();
            uiBackground.mainTexture = backgroundPattern;
        }

        //--------------------------------------------------------------
        // メニューの表示
        //--------------------------------------------------------------
        menuNavi = Menu.MenuNavi.Create(this.gameObject, new Menu.MenuNavi.Options(), Menu.MenuNavi.Mode.LoginBonus);
        menuNavi.UpdateFromScreen(ConfigScreenType.LOGIN_BONUS);
        menuNavi.Open();
        
        message = campaignEvent.subText;
        // Invoke finds the method by its name string, so renaming SetMessage breaks this call. The
        // same text is pushed again 0.25 s after Reinit has already set it directly.
        Invoke("SetMessage", FIRST_MESSAGE_DELAY);

        goDaily = this.gameObject.transform.FindChild("Daily").gameObject;
        goMonthly = this.gameObject.transform.FindChild("Monthly").gameObject;
        goRepeat = this.gameObject.transform.FindChild("Repeat").gameObject;
        goWeekly = this.gameObject.transform.FindChild("Weekly").gameObject;

        GameObject button = this.gameObject.transform.FindChild("Button").gameObject;
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(button, options.OnDialogButtonPressed);

        Reinit(options);
    }

    private void Reinit(LoginBonusDialog.Options options)
    {
        ClientCampaignEvent campaignEvent = SingletonMono<EventProxy>.instance.GetCampaignEvent(options.campaignItems.campaignId);

        menuNavi.SetMessage(campaignEvent.subText);
        // Modes not listed here change nothing and leave the panels as they were. normal and
        // consecutive share one layout, and monthlySkip differs from monthly only in its day label
        // key.
        switch(options.campaignItems.campaignMode)
        {
            case "monthlySkip":
                InitMonthlyBonus(options.dayToItemId, options.daysCampaignClaimed, campaignEvent, true);
                break;
            case "monthly":
                InitMonthlyBonus(options.dayToItemId, options.daysCampaignClaimed, campaignEvent, false);
                break;
            case "normal":
                InitRepeatBonus(options.dayToItemId, options.daysCampaignClaimed, campaignEvent);
                break;
            case "consecutive":
                InitRepeatBonus(options.dayToItemId, options.daysCampaignClaimed, campaignEvent);
                break;
            case "constant":
                InitDailyBonus(options.campaignItems.campaignItems, campaignEvent);
                break;
        }
    }

    private void InitDailyBonus(List<PresentedItem> loginBonusItems, ClientCampaignEvent campaignEvent)
    {
        // Each layout activates only its own panel and hides the other three.
        goDaily.SetActive(true);
        goMonthly.SetActive(false);
        goRepeat.SetActive(false);
        goWeekly.SetActive(false);

        UILabel uiTitle = goDaily.transform.FindChild("Header/textLayer").gameObject.GetComponent<UILabel>();
        uiTitle.text = campaignEvent.titleText;

        // All five slots are hidden first, so a list shorter than five leaves the rest hidden; the
        // early return ignores items after the fifth.
        for (int i = 1; i <= MAX_DAILY; i++)
        {
            goDaily.transform.FindChild("Icons/Icon" + i).gameObject.SetActive(false);
        }

        // Create the icons for the daily bonuses.
        int dayNum = 1;
        foreach (PresentedItem item in loginBonusItems)
        {
            if (dayNum > MAX_DAILY)
                return;
            GameObject iconGo = goDaily.transform.FindChild("Icons/Icon" + dayNum).gameObject;
            iconGo.SetActive(true);
            //imageが一致していなかったので、元々Daily用にあるItemAndNameではなくItemを使用することに。
            WidgetCommonItem.Options options = new WidgetCommonItem.Options();
            options.itemId = item.itemId;
            WidgetCommonItem.Create(iconGo, options);
            dayNum++;
        }
    }

    /// <summary>
    /// Walks the icon tree. A child holding an Item object is a slot: it is hidden and its item
    /// widgets are destroyed. Any other child, such as a row group, is searched recursively.
    /// Unity's Destroy takes effect after the current update, so childCount stays stable during the
    /// loop.
    /// </summary>
    private void RemoveIcon(Transform tBase)
    {
        for (int i = 0; i < tBase.childCount; i++)
        {
            Transform icon = tBase.GetChild(i);
            Transform tItem = icon.FindChild("Item");
            if (tItem != null)
            {
                icon.gameObject.SetActive(false);
                for (int k = 0; k < tItem.childCount; k++)
                {
                    Destroy(tItem.GetChild(k).gameObject);
                }
            }
            else
            {
                RemoveIcon(icon);
            }
        }
    }

    /// <summary>
    /// Claimed days get a checkmark, which animates only for the current day, and days before the
    /// current day are darkened. With current day 3 and claims 1 to 3, day 2 is checked and dark,
    /// day 3 is checked with animation, and day 4 is left plain.
    /// </summary>
    private void SetIcon(GameObject icon, GameObject iconBase, int itemId, int dayNum, int currentDay, List<int> daysCampaignClaimed)
    {
        iconBase.SetActive(true);
        WidgetCommonItem.Options options = new WidgetCommonItem.Options();
        options.itemId = itemId;
        WidgetCommonItem item = WidgetCommonItem.Create(icon, options);

        if (daysCampaignClaimed.Contains(dayNum))
        {
            bool anim = dayNum == currentDay;
            item.SetCheckmark(anim);
        }
        if (dayNum < currentDay)
        {
            item.SetBlack();
        }
    }

    /// <summary>
    /// Both monthly modes use the Weekly panel; isCalendar only switches the day label key from
    /// LoginBonus.Day to LoginBonus.SkipDay.
    /// </summary>
    private void InitMonthlyBonus(Dictionary<int, int> dayToItemId, List<int> daysCampaignClaimed, ClientCampaignEvent campaignEvent, bool isCalendar)
    {
        // Asserted because the current day is read from the last entry just below.
        DebugUtils.Assert(daysCampaignClaimed.Count > 0, "monthly bonuses must have at least 1 day claimed", DebugUtils.Hockey.SEND_ALWAYS);

        goDaily.SetActive(false);
        goMonthly.SetActive(false);
        goRepeat.SetActive(false);
        goWeekly.SetActive(true);

        UILabel uiTitle = goWeekly.transform.FindChild("Header/textLayer").gameObject.GetComponent<UILabel>();
        uiTitle.text = campaignEvent.titleText;

        int currentDay = daysCampaignClaimed[daysCampaignClaimed.Count-1];

        // Old widgets are destroyed first so that repeated calls through Recreate do not stack
        // items.
        Transform tCurrent = goWeekly.transform.FindChild("GetItemNow/Item");
        for(int i = 0; i < tCurrent.childCount; i++)
        {
            Destroy(tCurrent.GetChild(i).gameObject);
        }

        // dayToItemId must contain the current day, or the indexer throws.
        var itemInformation = SingletonMono<ItemProxy>.instance.GetInformationById(dayToItemId[currentDay]);
        IConfigItem configItem = itemInformation.configItem;


        var configPlayerItem = configItem as ConfigPlayerItem;
        bool skipCheck = true;

        // A player item that the player proxy accepts is shown as a PlayerItem card. In every
        // other case skipCheck stays true and a generic item widget is used.
        if ((itemInformation.category == ItemProxy.Category.Player) && (configPlayerItem != null))
        {
            Present present = new Present {
                level = configPlayerItem.level,
                itemId = configPlayerItem.typeId,
                rarityId = configPlayerItem.rarity
            };
            Player player = PlayerAPIUtility.ConverPresentToPlayer (present);
            if (SingletonMono<PlayerProxy>.instance.IsConfigPlayer (player.id)) {
                PlayerItem item = PlayerItem.Create(tCurrent.gameObject, player);
                item.SetTapMode(PlayerListWindow.TapMode.NONE);
                skipCheck = false;
            }
        }

        WidgetCommonItem.Options options = new WidgetCommonItem.Options();
        if (skipCheck)
        {
            options.itemId = dayToItemId[currentDay];
            WidgetCommonItem.Create(tCurrent.gameObject, options);
        }

        // Both texts describe the current day's item.
        goWeekly.transform.FindChild("TitleNow/ItemText").gameObject.GetComponent<UILabel>().text = configItem.description;
        goWeekly.transform.FindChild("GetItemNow/textLayer").gameObject.GetComponent<UILabel>().text = configItem.subdescription;

        string campaignDay = isCalendar ? "LoginBonus.SkipDay" : "LoginBonus.Day";

        // Icon1 to Icon5 show the current day and the next four. With current day 10 they cover
        // days 10 to 14, and Icon2 gets key LoginBonus.Day2 with the argument 11. A missing day
        // hides its icon, and if day 11 is missing TitleNext shows the last-day text instead.
        for (int i = 0; i < MAX_DAILY; i++)
        {
            Transform tIcon = goWeekly.transform.FindChild("Icons/Icon"+(i+1));
            Transform tItem = tIcon.FindChild("Item");
            for(int k = 0; k < tItem.childCount; k++)
            {
                Destroy(tItem.GetChild(k).gameObject);
            }
            if (!dayToItemId.ContainsKey(currentDay + i))
            {
                tIcon.gameObject.SetActive(false);
                if (i == 1)
                {
                    goWeekly.transform.FindChild("TitleNext/ItemText").gameObject.GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("LoginBonus.TomorrowsBonusLastDay", new string[]{});
                }
            }
            else
            {
                tIcon.gameObject.SetActive(true);
                tIcon.FindChild("Day").gameObject.GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey(campaignDay + (i+1), new string[] { (currentDay + i).ToString() });
                options.itemId = dayToItemId[currentDay + i];
                WidgetCommonItem.Create(tItem.gameObject, options);
                if (i == 1)
                {
                    // i == 1 is the next day; its description fills TitleNext.
                    configItem = SingletonMono<ItemProxy>.instance.GetConfigItemById(options.itemId);
                    goWeekly.transform.FindChild("TitleNext/ItemText").gameObject.GetComponent<UILabel>().text = configItem.description;
                }
            }
        }

        // Animation chain: Icon1's CheckAnime is rebound so it restarts, its onFinish plays
        // WeeklyBonusGetNow on GetItemNow, and that animation's onFinish reveals Icon2's
        // NextBonusAnime, which stays hidden until then.
        GameObject animeCheck = goWeekly.transform.FindChild("Icons/Icon1/CheckAnime").gameObject;
        GameObject animeGetNow = goWeekly.transform.FindChild("GetItemNow").gameObject;
        goWeekly.transform.FindChild("Icons/Icon2/NextBonusAnime").gameObject.SetActive(false);

        // Holds GetItemNow in its idle state until the check animation finishes.
        animeGetNow.GetComponent<Animator>().Play("New State");
        animeCheck.SetActive(true);
        animeCheck.GetComponent<Animator>().Rebind();

        animeCheck.GetComponent<AnimatorEventHelper>().AddEvent("onFinish",onCheckAnimeFinish);
        animeGetNow.GetComponent<AnimatorEventHelper>().AddEvent("onFinish",onGetItemNowFinish);
    }

    private void onCheckAnimeFinish()
    {
        goWeekly.transform.FindChild("GetItemNow").gameObject.GetComponent<Animator>().Play("WeeklyBonusGetNow");
    }

    private void onGetItemNowFinish()
    {
        goWeekly.transform.FindChild("Icons/Icon2/NextBonusAnime").gameObject.SetActive(true);
    }

    private void InitRepeatBonus(Dictionary<int, int> dayToItemId, List<int> daysCampaignClaimed, ClientCampaignEvent campaignEvent)
    {
        DebugUtils.Assert(daysCampaignClaimed.Count > 0, "repeat bonuses must have at least 1 day claimed", DebugUtils.Hockey.SEND_ALWAYS);

        goDaily.SetActive(false);
        goMonthly.SetActive(false);
        goRepeat.SetActive(true);
        goWeekly.SetActive(false);

        UILabel uiTitle = goRepeat.transform.FindChild("Header/textLayer").gameObject.GetComponent<UILabel>();
        uiTitle.text = campaignEvent.titleText;

        Transform tIcons = goRepeat.transform.FindChild("Icons");
        RemoveIcon(tIcons);
        int lines = (dayToItemId.Count + REPEAT_ITEMS_PER_LINE - 1) / REPEAT_ITEMS_PER_LINE;   // +REPEAT_ITEMS_PER_LINE-1 to round up.
        UISprite panel17 = goRepeat.transform.FindChild("Panel17").gameObject.GetComponent<UISprite>();
        panel17.height = HEIGHT_BASE + HEIGHT_PER_LINE * lines;

        int currentDay = daysCampaignClaimed[daysCampaignClaimed.Count-1];

        foreach (KeyValuePair<int, int> kvp in dayToItemId)
        {
        	int dayNum = kvp.Key;
        	int itemId = kvp.Value;

            DebugUtils.Assert(dayNum <= MAX_REPEAT, "Only 30 days in a repeat!", DebugUtils.Hockey.SEND_ALWAYS);

            GameObject iconBase;
            // With five or more days, each day has its own slot named by row and day number. For
            // example, day 7 maps to Line02/Icon07: the name uses the day number, not the position
            // within the row.
            if (dayToItemId.Count < REPEAT_ITEMS_PER_LINE)
            {
                // Fewer items than one line: use the fixed layout table.
                iconBase = tIcons.FindChild(repeatIconTable[dayToItemId.Count][dayNum]).gameObject;
            }
            else
            {
                iconBase = tIcons.FindChild(string.Format("Line{0:00}/Icon{1:00}", (dayNum + REPEAT_ITEMS_PER_LINE - 1) / REPEAT_ITEMS_PER_LINE, dayNum)).gameObject;
            }
            GameObject icon = iconBase.transform.FindChild("Item").gameObject;
            SetIcon(icon, iconBase, itemId, dayNum, currentDay, daysCampaignClaimed);
        }
    }

    /// <summary>
    /// Clearing message after use makes the delayed call one-shot.
    /// </summary>
    private void SetMessage()
    {
        menuNavi.SetMessage(message);
        message = null;
    }

}
