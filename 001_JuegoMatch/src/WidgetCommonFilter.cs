/*
 * Drives a dropdown filter list, a dropdown sort list and an ascending/descending toggle, and
 * reports each choice to the callbacks in Options as a ButtonInfo. Create finds or instantiates
 * the widget and calls Init, which wires the three buttons and builds the sort lines. One of the
 * Init...FilterButtons methods then builds the filter lines. Clicking a line closes its list and
 * sends the line text to FilterButtonPressed or SortButtonPressed, which look it up in static
 * maps, so those maps are shared by every instance and rebuilt by the latest one. The chosen sort
 * key and direction are saved in PlayerPrefs per scene and read back by LoadDefaultSort and
 * MakeButtonInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class WidgetCommonFilter : MonoBehaviour
{
    private const int optionButtonHeight = 5;
    private const string DEF_PREFS_PREFIX = "filter-";
    private const int FILTER_GROUP = 0;
    private const int SORT_GROUP = 1;
    /// <summary>
    /// Saved direction values are 2 for ascending and 1 for descending, so a PlayerPrefs read of 0
    /// means no direction has been saved for the scene.
    /// </summary>
    private const int ASCENDANT_INT = 2;
    private const int DESCENDANT_INT = 1;

    /// <summary>
    /// Create replaces this with the localized "Sort.All" text. The filter builders use it both as
    /// a line label and as a map key, so a group with the same text makes Dictionary.Add throw.
    /// </summary>
    public static string FILTER_ALL = "ALL";
    /// <summary>
    /// Stays empty until Create loads the localized "Filter.Coach" text. Like FILTER_ALL, it makes
    /// FilterButtonPressed report filterIndex -1.
    /// </summary>
    public static string COACHES = string.Empty;

    /// <summary>
    /// SaveDefaultSortForScene indexes this array directly, whatever sortProperties the widget was
    /// given.
    /// </summary>
    public static readonly string[] playerPropertiesKeys = { "Player.givenday", "Player.organization", "Player.PotentialRate", "Player.rarity", "Player.level", "GlobalMenu.2.2", "Player.limitbreaks", "Pentagon.Dribble", "Pentagon.Pass", "Pentagon.Shoot", "Pentagon.Defense", "Pentagon.Physical" };
    public static readonly string[] coachPropertiesKeys = { "Player.givenday", "Player.rarity" };
    public static readonly string[] kadaiPropertiesKeys = { "Match.Challenge.KadaiSelect.SortKey.Xp", "Match.Challenge.KadaiSelect.SortKey.Rarity" };
    public static readonly string[] leagueRankMatchRankingCategoryKeys = { "LeagueRankMatchRanking.LeagueRank", "LeagueRankMatchRanking.GlobalRank", "LeagueRankMatchRanking.FriendRank" };

    [SerializeField]
    private Transform sortButton;
    [SerializeField]
    private Transform ascendantButton;
    [SerializeField]
    private Transform filterBtn;
    [SerializeField]
    private Transform filterBtnDisabled;
    [SerializeField]
    private Transform filterBtnOpen;
    [SerializeField]
    private Transform sortBtn;
    [SerializeField]
    private Transform sortBtnDisabled;
    [SerializeField]
    private Transform sortBtnOpen;

    [SerializeField]
    private Transform noPlayersLabel;

    [SerializeField]
    private List<GameObject> filterOptionButtons;

    [SerializeField]
    private List<GameObject> sortOptionButtons;

    [SerializeField]
    private GameObject filterArrow;
    [SerializeField]
    private GameObject filterLabel;
    [SerializeField]
    private GameObject sortArrow;
    [SerializeField]
    private GameObject sortLabel;

    [SerializeField]
    private UILabel sortBtnDisabledText;

    [SerializeField]
    private UISprite filterBg;

    [SerializeField]
    private UISprite filterFrame;

    [SerializeField]
    private UISprite sortBg;

    [SerializeField]
    private UISprite sortFrame;

    [SerializeField]
    private UILabel filterBtnContainerText;

    [SerializeField]
    private UILabel filterBtnDisabledContainerText;

    [SerializeField]
    private UISprite[] lightEffects;
    [SerializeField]
    private UISprite filterFrameBase;
    [SerializeField]
    private UISprite sortFrameBase;

    private Options options;

    /// <summary>
    /// sortProperties are localization keys, and their array positions become sort indexes. The
    /// three delegates receive each choice. labelLinePath replaces the default line prefab when it
    /// is not empty, and a null filterTitleKey falls back to "Sort.Title1".
    /// </summary>
    public struct Options
    {
        public string[] sortProperties;
        public ButtonPressed filterButtonPressed;
        public ButtonPressed ascendantButtonPressed;
        public ButtonPressed sortButtonPressed;
        public string labelLinePath;
        public string filterTitleKey;
    }

    public delegate void ButtonPressed(ButtonInfo buttonInfo);

    /// <summary>
    /// MakeButtonInfo builds this snapshot of the widget state. filterIndex is -1 for the all and
    /// coach lines, and groupId is -1 unless the current filter name is in groupNames.
    /// </summary>
    public class ButtonInfo
    {
        public string filterType;
        public int filterIndex;
        public int groupId;
        public bool ascendant;
        public int sortIndex;
    }

    /// <summary>
    /// These static maps are shared by all instances and replaced by each init. They map filter
    /// line text to an id, localized sort text to its position in sortProperties, and localized
    /// sort text back to its localization key.
    /// </summary>
    private static Dictionary<string, int> mapButtonToFilterId;
    private static Dictionary<string, int> mapSortToIndexId;
    private static Dictionary<string, string> mapTextToKey;

    /// <summary>
    /// GetGroupId returns an id only for names in this list, and the all and coach lines are never
    /// added to it.
    /// </summary>
    private List<string> groupNames;

    private int filterIndex;
    private bool ascendant = true;

    private string currentFilterName;
    private string currentSortName;

    private int sortIndex;
    private SceneManager.SceneName curSceneName;

    public SceneManager.SceneName CurSceneName
    {
        set
        {
            curSceneName = value;
        }
    }

    /// <summary>
    /// Holds the lines currently shown, keyed by FILTER_GROUP or SORT_GROUP. The height adjusters
    /// read the first line's size from here, and re-init destroys the old lines through it.
    /// </summary>
    private Dictionary<int, List<LabelLine>> indexToLine = new Dictionary<int, List<LabelLine>>();

    /// <summary>
    /// Keeps the last info sent to each callback, so the toggle can update its direction and
    /// RefreshLastFiltering can send it again.
    /// </summary>
    private ButtonInfo lastButtonFilterInfo;
    private ButtonInfo lastButtonSortInfo;
    private ButtonInfo lastButtonAscendanceInfo;

    /// <summary>
    /// Reuses an existing child named WidgetCommonFilter, so repeated calls re-init the same widget
    /// instead of adding another. Either way the widget is placed at (0, -455). FILTER_ALL and
    /// COACHES are refreshed before Init, so lines built afterwards use the current localized
    /// texts.
    /// </summary>
    public static WidgetCommonFilter Create(GameObject parent, Options options)
    {
        FILTER_ALL = LocalizationProxy.instance.GetKey("Sort.All");
        string WidgetCommonFilterName = "WidgetCommonFilter";
        GameObject widgetCommonFilter;
        if (parent.transform.FindChild(WidgetCommonFilterName) != null)
        {
            widgetCommonFilter = parent.transform.FindChild(WidgetCommonFilterName).gameObject;
        }
        else
        {
            GameObject widgetCommonFilterPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonFilter.prefab");
            widgetCommonFilter = NGUITools.AddChild(parent, widgetCommonFilterPrefab);
            widgetCommonFilter.name = WidgetCommonFilterName;
        }
        widgetCommonFilter.transform.localPosition = new Vector2(0, -455);

        COACHES = LocalizationProxy.instance.GetKey("Filter.Coach");

        WidgetCommonFilter wcf = widgetCommonFilter.GetComponent<WidgetCommonFilter>();
        wcf.Init(options);
        return wcf;
    }

    /// <summary>
    /// Must run before any filter builder or LoadDefaultSort, because it stores the options that
    /// CreateLabelLine reads and builds the sort maps that the sort lookups need.
    /// </summary>
    public void Init(Options options)
    {
        this.options = options;
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(ascendantButton.gameObject, OnAscendantButtonPressed, ascendantButton.gameObject);
        SetAscendantText();
        SimpleButtonBase buttonFilter = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(filterBtn.gameObject, OnFilterButtonPressed, filterBtn.gameObject);
        buttonFilter.clickAction = SimpleButtonBase.ClickAction.None;
        buttonFilter = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(sortButton.gameObject, OnSortButtonPressed, sortButton.gameObject);
        buttonFilter.clickAction = SimpleButtonBase.ClickAction.None;
        InitSortLineLabels();
        SetFilterBtnText(LocalizationProxy.instance.GetKey(options.filterTitleKey ?? "Sort.Title1"));
    }


    public void SetFilterBtnText(string text)
    {
        filterBtnContainerText.text = text;
        if (filterBtnDisabledContainerText != null)
            filterBtnDisabledContainerText.text = text;
    }

    private void InitSortLineLabels()
    {
        // Re-init destroys the previous sort lines before the static maps are replaced.
        if (indexToLine.ContainsKey(SORT_GROUP))
        {
            ClearLabelLineList(indexToLine[SORT_GROUP]);
        }

        mapSortToIndexId = new Dictionary<string, int>();
        mapTextToKey = new Dictionary<string, string>();
        List<LabelLine> labelLinesList = new List<LabelLine>();

        for (int i = 0; i < options.sortProperties.Length; i++)
        {
            string groupName = options.sortProperties[i];
            string localizedName = LocalizationProxy.instance.GetKey(groupName);
            // Add throws on a duplicate localized name, so two sort keys must not localize to the
            // same text. The value stored is the position in sortProperties.
            mapSortToIndexId.Add(localizedName, i);
            mapTextToKey[localizedName] = groupName;
            if (i < sortOptionButtons.Count)
            {
                // Right-aligns the lines in the slots. For example, 5 slots and 2 properties use
                // slots 3 and 4. With more properties than slots, the first ones fill every slot.
                int buttonIndex = sortOptionButtons.Count - Math.Min(options.sortProperties.Length, sortOptionButtons.Count) + i;
                LabelLine line = CreateLabelLine(sortOptionButtons[buttonIndex], localizedName, SORT_GROUP);
                labelLinesList.Add(line);
                // The first property names the sort button, but a choice made earlier
                // (currentSortName) overrides it after the loop, so a re-init keeps the user's
                // choice on screen.
                if (i == 0)
                    SimpleButtonUtility.SetLabelText(sortButton.gameObject, localizedName);
            }

        }
        indexToLine[SORT_GROUP] = labelLinesList;
        // Passes one more than the line count, so the sort background gets one extra line of
        // height. For example, three lines give four line heights.
        AdjustSortHeight(labelLinesList.Count + 1);
        if(!string.IsNullOrEmpty(currentSortName))
        {
            SimpleButtonUtility.SetLabelText(sortButton.gameObject, currentSortName);
        }
    }

    private void ClearLabelLineList(List<LabelLine> labelLines)
    {
        for (int i = 0; i < labelLines.Count; i++)
        {
            Destroy(labelLines[i].gameObject);
        }
        labelLines.Clear();
    }

    /// <summary>
    /// Builds the filter lines right-aligned in the slots: an all line, one line per player group
    /// from PlayerProxy, and, when includeCoaches is set, a coach line in the last slot. For
    /// example, with 8 slots, 4 groups and coaches, 8 - 4 - 2 = 2, so the all line goes in slot 2,
    /// the groups in 3 to 6 and coaches in 7. The all id is the group count plus the subgroup
    /// count, and coaches get the next id.
    /// </summary>
    public void InitPlayerFilterButtons(bool includeCoaches)
    {

        if (indexToLine.ContainsKey(FILTER_GROUP))
        {
            ClearLabelLineList(indexToLine[FILTER_GROUP]);
        }
        int subGroupsAmount = PlayerProxy.instance.GetSubGroupsAmount();
        int groupsAmount = PlayerProxy.instance.GetGroupsAmount();
        int allIndex = subGroupsAmount + groupsAmount;

        mapButtonToFilterId = new Dictionary<string, int>();
        mapButtonToFilterId.Add(FILTER_ALL, allIndex);

        groupNames = new List<string>();
        List<LabelLine> labelLineList = new List<LabelLine>();

        Dictionary<int, List<int>> groupIdToSubGroupIdMap = PlayerProxy.instance.GetGroupsAndSubGroupsMap();

        // This needs at least the map count plus one slots (plus two with coaches); fewer make the
        // start index negative.
        int buttonIndex = filterOptionButtons.Count - groupIdToSubGroupIdMap.Count - (includeCoaches ? 2 : 1);

        LabelLine allButtonLine = CreateLabelLine(filterOptionButtons[buttonIndex], FILTER_ALL, FILTER_GROUP);
        SetFilterButtonText(FILTER_ALL);

        labelLineList.Add(allButtonLine);
        buttonIndex++;
        foreach (KeyValuePair<int, List<int>> pair in groupIdToSubGroupIdMap)
        {
            int index = pair.Key;
            string groupName = PlayerProxy.instance.GetGroupShortName(index);
            groupNames.Add(groupName);
            if (buttonIndex < filterOptionButtons.Count)
            {
                labelLineList.Add(CreateLabelLine(filterOptionButtons[buttonIndex], groupName, FILTER_GROUP));
            }

            // A group with an empty short name still gets a line but no map entry. A non-empty
            // name that repeats another name, or FILTER_ALL, makes Add throw.
            if (!string.IsNullOrEmpty(groupName))
            {
                mapButtonToFilterId.Add(groupName, index);
            }
            buttonIndex++;
        }

        if (includeCoaches)
        {
            labelLineList.Add(CreateLabelLine(filterOptionButtons[filterOptionButtons.Count - 1], COACHES, FILTER_GROUP));
            mapButtonToFilterId.Add(COACHES, allIndex + 1);
        }
        indexToLine[FILTER_GROUP] = labelLineList;

        int linesCount = labelLineList.Count;
        AdjustFilterHeight(linesCount);
    }

    /// <summary>
    /// Maps the all line to 2 and each text to its position, then lays the lines out from slot 0
    /// through CreateLineLabelsForGroupNames. Unlike the other builders, it does not destroy
    /// existing filter lines before adding new ones.
    /// </summary>
    public void InitFilterButtons(string[] textArr)
    {
        groupNames = new List<string>();
        mapButtonToFilterId = new Dictionary<string, int>();
        mapButtonToFilterId.Add(FILTER_ALL, 2);
        int ctr = 0;
        foreach (string t in textArr)
        {
            groupNames.Add(t);
            mapButtonToFilterId.Add(t, ctr);
            ctr++;
        }
        CreateLineLabelsForGroupNames();
    }

    /// <summary>
    /// Only shows the disabled copy. SetFilterButtonText keeps the label text of both copies in
    /// step.
    /// </summary>
    public void DisableAllFilter()
    {
        filterBtn.gameObject.SetActive(false);
        filterBtnDisabled.gameObject.SetActive(true);
    }

    public void SetAllSortEnabled(bool enabled)
    {
        sortBtn.gameObject.SetActive(enabled);
        sortBtnDisabled.gameObject.SetActive(!enabled);
    }

    /// <summary>
    /// Builds one line per text with no all line, right-aligned, so 5 slots and 3 texts use slots 2
    /// to 4. Ids run from 0 over the non-empty localized names. The default category becomes the
    /// current filter, so GetGroupId reports its id before any click; filterIndex is left as it
    /// was.
    /// </summary>
    public void InitLeagueRankMatchRankingFilterButtons(string[] textArr, int defaultCategoryIndex = 0)
    {
        if (indexToLine.ContainsKey(FILTER_GROUP))
        {
            ClearLabelLineList(indexToLine[FILTER_GROUP]);
        }

        mapButtonToFilterId = new Dictionary<string, int>();
        groupNames = new List<string>();
        List<LabelLine> labelLineList = new List<LabelLine>();

        int buttonIndex = filterOptionButtons.Count - textArr.Length;
        int id = 0;

        for (int i = 0, count = textArr.Length; i < count; i++)
        {
            string groupName = LocalizationProxy.instance.GetKey(textArr[i]);
            groupNames.Add(groupName);

            if (buttonIndex < filterOptionButtons.Count)
            {
                labelLineList.Add(CreateLabelLine(filterOptionButtons[buttonIndex], groupName, FILTER_GROUP));
            }

            if (!string.IsNullOrEmpty(groupName))
            {
                mapButtonToFilterId.Add(groupName, id++);
            }
            buttonIndex++;
        }

        indexToLine[FILTER_GROUP] = labelLineList;

        int linesCount = labelLineList.Count;
        AdjustFilterHeight(linesCount);

        // The frame height has just changed, so its NGUI collider is resized to match.
        filterFrame.ResizeCollider();

        // defaultCategoryIndex must be a valid index into textArr.
        currentFilterName = LocalizationProxy.instance.GetKey(textArr[defaultCategoryIndex]);
        SetFilterButtonText(currentFilterName);
    }
    /// <summary>
    /// Works like the player builder, but the all id is fixed at 2 and there is no coach line. The
    /// texts are used unlocalized, ids run from 0 over the non-empty ones, and filterIndex is reset
    /// to -1 to match the all line shown. textArr needs fewer entries than there are slots, or the
    /// start index goes below zero.
    /// </summary>
    public void InitChallengeKadaiFilterButtons(string[] textArr)
    {
        if (indexToLine.ContainsKey(FILTER_GROUP))
        {
            ClearLabelLineList(indexToLine[FILTER_GROUP]);
        }


        int allIndex = 2;

        mapButtonToFilterId = new Dictionary<string, int>();
        mapButtonToFilterId.Add(FILTER_ALL, allIndex);

        groupNames = new List<string>();
        List<LabelLine> labelLineList = new List<LabelLine>();

        int buttonIndex = filterOptionButtons.Count - textArr.Length - 1;

        LabelLine allButtonLine = CreateLabelLine(filterOptionButtons[buttonIndex], FILTER_ALL, FILTER_GROUP);
        SetFilterButtonText(FILTER_ALL);
        filterIndex = -1;
        labelLineList.Add(allButtonLine);
        buttonIndex++;
        int ctr = 0;
        foreach (string s in textArr)
        {
            string groupName = s;
            groupNames.Add(groupName);
            if (buttonIndex < filterOptionButtons.Count)
            {
                labelLineList.Add(CreateLabelLine(filterOptionButtons[buttonIndex], groupName, FILTER_GROUP));
            }

            if (!string.IsNullOrEmpty(groupName))
            {
                mapButtonToFilterId.Add(groupName, ctr++);
            }
            buttonIndex++;
        }
        indexToLine[FILTER_GROUP] = labelLineList;

        int linesCount = labelLineList.Count;
        AdjustFilterHeight(linesCount);
    }

    /// <summary>
    /// Builds fixed choices for all, "Present.Expire" and "Present.NoExpire", with ids 2, 0 and 1,
    /// laid out from slot 0.
    /// </summary>
    public void InitPresentFilterButtons()
    {
        groupNames = new List<string>();
        mapButtonToFilterId = new Dictionary<string, int>();
        mapButtonToFilterId.Add(FILTER_ALL, 2);
        var groupName = LocalizationProxy.instance.GetKey("Present.Expire");
        groupNames.Add(groupName);
        mapButtonToFilterId.Add(groupName, 0);

        groupName = LocalizationProxy.instance.GetKey("Present.NoExpire");
        groupNames.Add(groupName);
        mapButtonToFilterId.Add(groupName, 1);

        CreateLineLabelsForGroupNames();
    }

    /// <summary>
    /// Fills slots from 0: the all line goes in slot 0 when isAll is set, and groupNames go from
    /// slot 1 on in either case, so with isAll false slot 0 gets no line. The filter button shows
    /// the all text, or the first group name when isAll is false. The lambda shares ctr, so each
    /// group moves to the next slot.
    /// </summary>
    private void CreateLineLabelsForGroupNames(bool isAll = true)
    {
        LabelLine labelLine;
        List<LabelLine> labelLines = new List<LabelLine>();
        string firstFilterName = isAll ? WidgetCommonFilter.FILTER_ALL : groupNames[0];
        if (isAll)
        {
            labelLine = CreateLabelLine(filterOptionButtons[0], WidgetCommonFilter.FILTER_ALL, WidgetCommonFilter.FILTER_GROUP);
            labelLines.Add(labelLine);
        }
        SetFilterButtonText(firstFilterName);
        int ctr = 1;
        groupNames.ForEach((groupName) =>
        {
            labelLine = CreateLabelLine(filterOptionButtons[ctr], groupName, WidgetCommonFilter.FILTER_GROUP);
            labelLines.Add(labelLine);
            ctr++;
        });
        indexToLine[FILTER_GROUP] = labelLines;
    }

    public void ShowEmpty(bool isEmpty)
    {
        noPlayersLabel.gameObject.SetActive(isEmpty);
    }

    /// <summary>
    /// Sets the scene used by the pref keys. If the saved key localizes to one of the current sort
    /// texts, it replays that sort, which fires the sort callback and writes the same key again.
    /// Otherwise only the saved direction is applied, through the toggle. Init must run first,
    /// since this reads mapTextToKey.
    /// </summary>
    public void LoadDefaultSort(SceneManager.SceneName sceneName)
    {
        curSceneName = sceneName;
        var sortFieldForScene = PlayerPrefs.GetString(sortPrefKey(sceneName));
        var localizedText = LocalizationProxy.instance.GetKey(sortFieldForScene);
        if (!string.IsNullOrEmpty(sortFieldForScene) && mapTextToKey.ContainsKey(localizedText))
        {
            SortButtonPressed(localizedText);
        }
        else
        {
            ApplyAscendant(sceneName);
        }
    }

    public ButtonInfo GetCurrentButtonInfo()
    {
        return MakeButtonInfo();
    }

    /// <summary>
    /// Besides returning the direction, this writes it into the field and refreshes the toggle
    /// label.
    /// </summary>
    private bool GetAscendantValueForSceneName(SceneManager.SceneName sceneName)
    {
        int asc = PlayerPrefs.GetInt(ascPrefKey(sceneName));
        // A missing pref reads as 0, which means nothing saved, so the field is kept. Otherwise
        // every ButtonInfo reloads direction from prefs, not from the field.
        if (asc > 0)
            ascendant = asc == ASCENDANT_INT;

        SetAscendantText();

        return ascendant;
    }

    /// <summary>
    /// Flips the toggle only when a direction is saved and differs from the current one. For
    /// example, a saved 1 while ascendant is true gives 2 != 1, so the toggle runs, saves 1 again
    /// and fires its callback.
    /// </summary>
    private void ApplyAscendant(SceneManager.SceneName sceneName)
    {
        var asc = PlayerPrefs.GetInt(ascPrefKey(sceneName));
        if (asc > 0)
        {
            int localAsc = ascendant ? ASCENDANT_INT : DESCENDANT_INT;
            if (localAsc != asc)
            {
                OnAscendantButtonPressed(null);
            }
        }
    }

    /// <summary>
    /// The direction comes from the prefs of curSceneName rather than straight from the field, so
    /// the scene must be set through CurSceneName or LoadDefaultSort for the right prefs to be
    /// read.
    /// </summary>
    private ButtonInfo MakeButtonInfo()
    {
        var info = new ButtonInfo();
        info.filterType = currentFilterName;
        info.filterIndex = filterIndex;
        info.groupId = GetGroupId();
        info.ascendant = GetAscendantValueForSceneName(curSceneName);
        info.sortIndex = GetSortIndex();
        return info;
    }

    public void SetFilterButtonText(string name)
    {
        SimpleButtonUtility.SetLabelText(filterBtn.gameObject, name);
        SimpleButtonUtility.SetLabelText(filterBtnDisabled.gameObject, name);
    }

    /// <summary>
    /// Changes only the label; sortIndex, currentSortName and the prefs stay as they were.
    /// sortIndex must be within sortProperties.
    /// </summary>
    public void RefreshSortLabel(int sortIndex)
    {
        string groupName = options.sortProperties[sortIndex];
        string localizedName = LocalizationProxy.instance.GetKey(groupName);
        SimpleButtonUtility.SetLabelText(sortButton.gameObject, localizedName);
    }

    /// <summary>
    /// Sets the direction without saving it or firing a callback, so the next MakeButtonInfo may
    /// replace it with a saved value.
    /// </summary>
    public void RefreshAscendantText(bool isAscendant)
    {
        ascendant = isAscendant;
        SetAscendantText();
    }

    /// <summary>
    /// filterName must be a key of mapButtonToFilterId, or the lookup throws. The all and coach
    /// lines still have their id looked up but report filterIndex -1. The callback gets a fresh
    /// ButtonInfo, which is also kept for RefreshLastFiltering; with no callback, nothing is kept.
    /// </summary>
    private void FilterButtonPressed(string filterName)
    {
        currentFilterName = filterName;
        SetFilterButtonText(currentFilterName);
        filterIndex = mapButtonToFilterId[filterName];

        if (filterName == FILTER_ALL || filterName == COACHES)
        {
            filterIndex = -1;
        }

        if (options.filterButtonPressed != null)
        {
            lastButtonFilterInfo = MakeButtonInfo();
            options.filterButtonPressed(lastButtonFilterInfo);
        }
    }

    /// <summary>
    /// Saves the new direction as 2 or 1 under the scene key before building the info, because
    /// MakeButtonInfo reads the direction back from prefs. The stored filter and sort infos are
    /// updated too, so a later RefreshLastFiltering sends the new direction.
    /// </summary>
    private void OnAscendantButtonPressed(object param)
    {
        ascendant = !ascendant;
        int ascInt = ascendant ? ASCENDANT_INT : DESCENDANT_INT;
        PlayerPrefs.SetInt(ascPrefKey(curSceneName), ascInt);
        SetAscendantText();
        if (lastButtonFilterInfo != null)
        {
            lastButtonFilterInfo.ascendant = ascendant;
        }
        if (lastButtonSortInfo != null)
        {
            lastButtonSortInfo.ascendant = ascendant;
        }
        if (options.ascendantButtonPressed != null)
        {
            lastButtonAscendanceInfo = MakeButtonInfo();
            options.ascendantButtonPressed(lastButtonAscendanceInfo);
        }
    }

    private void SetAscendantText()
    {
        string keyVal = ascendant ? "ascendant" : "descendant";
        ascendantButton.Find("Label").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Playerlist." + keyVal);
    }

    /// <summary>
    /// sortName is the localized text. It maps back to the localization key, which is saved for the
    /// scene so LoadDefaultSort can localize it again, and to the position in sortProperties, which
    /// becomes sortIndex. An unknown text throws.
    /// </summary>
    private void SortButtonPressed(string sortName)
    {
        string keyField = mapTextToKey[sortName];
        sortIndex = mapSortToIndexId[sortName];
        currentSortName = sortName;
        if (sortBtnDisabledText != null)
        {
            sortBtnDisabledText.text = currentSortName;
        }
        SimpleButtonUtility.SetLabelText(sortButton.gameObject, currentSortName);
        PlayerPrefs.SetString(sortPrefKey(curSceneName), keyField);

        if (options.sortButtonPressed != null)
        {
            lastButtonSortInfo = MakeButtonInfo();
            options.sortButtonPressed(lastButtonSortInfo);
        }
    }

    private int GetSortIndex()
    {
        return sortIndex;
    }

    /// <summary>
    /// Returns -1 before any filter choice. Otherwise it returns the mapped id only for a name in
    /// groupNames: a player group whose key is 3 gives 3, while the all line gives -1. The lookup
    /// runs first, so a name missing from the map throws even where the result would be -1.
    /// </summary>
    private int GetGroupId()
    {
        if (currentFilterName == null)
        {
            return -1;
        }

        int groupId = 0;
        groupId = mapButtonToFilterId[currentFilterName];
        return groupNames.Contains(currentFilterName) ? groupId : -1;
    }

    /// <summary>
    /// Opening one list closes the other, so only one list is open at a time.
    /// </summary>
    private void OnFilterButtonPressed(object param)
    {
        ToggleWindowOpen(filterBtnOpen);
        filterFrame.ResizeCollider();
        if (sortBtnOpen.gameObject.activeSelf)
        {
            ToggleWindowOpen(sortBtnOpen);
        }
    }

    private void OnSortButtonPressed(object param)
    {
        ToggleWindowOpen(sortBtnOpen);
        if (filterBtnOpen.gameObject.activeSelf)
        {
            ToggleWindowOpen(filterBtnOpen);
        }
    }

    /// <summary>
    /// Flips the window's active state and returns whether the window is now shown.
    /// </summary>
    private bool ToggleWindowOpen(Transform openWindow)
    {
        bool isNowAscendant = !openWindow.gameObject.activeSelf;
        openWindow.gameObject.SetActive(isNowAscendant);
        return isNowAscendant;
    }

    /// <summary>
    /// A click on a line toggles that line's list. The choice is applied only if the list was open
    /// before, so one click both closes the list and selects; a click while the list was closed
    /// just opens it.
    /// </summary>
    private void LabelLineCallback(string name, int indexId)
    {
        Transform openButton = indexId == FILTER_GROUP ? filterBtnOpen : sortBtnOpen;
        bool isOpen = !ToggleWindowOpen(openButton);

        switch (indexId)
        {
            case FILTER_GROUP:
                if (isOpen)
                    FilterButtonPressed(name);
                break;
            case SORT_GROUP:
                if (isOpen)
                    SortButtonPressed(name);
                break;
        }
    }

    /// <summary>
    /// Uses the ScenePlayerList line prefab unless options.labelLinePath is set. The line object is
    /// named after its text, and its clicks go to LabelLineCallback.
    /// </summary>
    private LabelLine CreateLabelLine(GameObject parent, string groupName, int groupId)
    {
        LabelLine labelLine;
        if (string.IsNullOrEmpty(options.labelLinePath))
        {
            labelLine = LabelLine.Create(parent, groupName, groupId, "Init/Prefabs/SceneUI/ScenePlayerList/LabelLine.prefab");
        }
        else
        {
            labelLine = LabelLine.Create(parent, groupName, groupId, options.labelLinePath);
        }

        labelLine.gameObject.name = groupName;
        labelLine.SetLabelLineCallback(LabelLineCallback);
        return labelLine;
    }

    /// <summary>
    /// Sizes the background to n line heights plus half a line, keeps the frame's margin over the
    /// background, and moves the arrow and label by the background's change. For example, with a
    /// line height of 60, 4 lines, a background of 200 and a frame of 220, the background becomes
    /// 270, the frame 290, and the arrow and label move 70 along y. With no lines, nothing changes.
    /// </summary>
    private void AdjustFilterHeight(int activeButtons)
    {
        if (indexToLine[FILTER_GROUP].Count <= 0)
        {
            return;
        }
        int addedFrameHeight = filterFrame.height - filterBg.height;
        int oldBgHeight = filterBg.height;
        filterBg.height = (int)(indexToLine[FILTER_GROUP][0].size.y * activeButtons + indexToLine[FILTER_GROUP][0].size.y / 2);
        filterFrame.height = filterBg.height + addedFrameHeight;
        addedFrameHeight = filterBg.height - oldBgHeight;
        Vector3 pos = filterArrow.transform.localPosition;
        pos.y += addedFrameHeight;
        filterArrow.transform.localPosition = pos;
        pos = filterLabel.transform.localPosition;
        pos.y += addedFrameHeight;
        filterLabel.transform.localPosition = pos;
    }

    /// <summary>
    /// Same as the filter version but without the extra half line, since the caller already passes
    /// one line more than it shows.
    /// </summary>
    private void AdjustSortHeight(int activeButtons)
    {
        if (indexToLine[SORT_GROUP].Count <= 0)
        {
            return;
        }

        int addedFrameHeight = sortFrame.height - sortBg.height;
        int oldBgHeight = sortBg.height;
        sortBg.height = (int)(indexToLine[SORT_GROUP][0].size.y * activeButtons);
        sortFrame.height = sortBg.height + addedFrameHeight;
        addedFrameHeight = sortBg.height - oldBgHeight;

        Vector3 pos = sortArrow.transform.localPosition;
        pos.y += addedFrameHeight;

        sortArrow.transform.localPosition = pos;
        pos = sortLabel.transform.localPosition;
        pos.y += addedFrameHeight;
        sortLabel.transform.localPosition = pos;
    }

    /// <summary>
    /// Hides both lists without changing any choice.
    /// </summary>
    public void CloseOpenedList()
    {
        sortBtnOpen.gameObject.SetActive(false);
        filterBtnOpen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the last filter and sort infos again exactly as stored, each only if it has been sent
    /// before.
    /// </summary>
    public void RefreshLastFiltering()
    {
        if (options.filterButtonPressed != null && lastButtonFilterInfo != null)
        {
            options.filterButtonPressed(lastButtonFilterInfo);
        }
        if (options.sortButtonPressed != null && lastButtonSortInfo != null)
        {
            options.sortButtonPressed(lastButtonSortInfo);
        }
    }

    /// <summary>
    /// Disables and greys out the three buttons, or restores them. lightEffects needs at least two
    /// entries, and their alpha follows the enabled state.
    /// </summary>
    public void EnableFilterButtons(bool enabled)
    {
        filterBtn.GetComponent<SimpleSpriteButton>().SetEnable(enabled, true, true);
        sortButton.GetComponent<SimpleSpriteButton>().SetEnable(enabled, true, true);
        ascendantButton.GetComponent<SimpleSpriteButton>().SetEnable(enabled, true, true);
        Color color = enabled ? Color.white : Color.gray;
        filterFrameBase.color = color;
        sortFrameBase.color = color;
        lightEffects[0].alpha = enabled ? 1 : 0;
        lightEffects[1].alpha = enabled ? 1 : 0;
        filterBtn.GetComponentInChildren<UILabel>().color = color;
        sortButton.GetComponentInChildren<UILabel>().color = color;
        ascendantButton.GetComponentInChildren<UILabel>().color = color;
    }

    /// <summary>
    /// Writes the same pref keys that LoadDefaultSort and the toggle read, taking the sort key from
    /// playerPropertiesKeys, so sortIndex must be 0 to 11. The saved key only loads later if it is
    /// among the widget's sort properties.
    /// </summary>
    public static void SaveDefaultSortForScene(SceneManager.SceneName sceneName, int sortIndex, bool ascendant)
    {
        var sortField = playerPropertiesKeys[sortIndex];
        PlayerPrefs.SetString(sortPrefKey(sceneName), sortField);
        int asc = ascendant ? ASCENDANT_INT : DESCENDANT_INT;
        PlayerPrefs.SetInt(ascPrefKey(sceneName), asc);
    }

    /// <summary>
    /// Returns true when either a known sort key or any direction is saved. It reads the static
    /// mapTextToKey, so some instance must have run Init, and the check uses that instance's sort
    /// texts.
    /// </summary>
    public static bool IsSortSavedForScene(SceneManager.SceneName sceneName)
    {
        var sortField = PlayerPrefs.GetString(sortPrefKey(sceneName));
        var localizedText = LocalizationProxy.instance.GetKey(sortField);
        var sortFieldSaved = !string.IsNullOrEmpty(sortField) && mapTextToKey.ContainsKey(localizedText);
        int asc = PlayerPrefs.GetInt(ascPrefKey(sceneName));
        var ascSaved = asc > 0;

        return sortFieldSaved || ascSaved;
    }

    /// <summary>
    /// Each key is "filter-", the scene enum's name and a suffix, so every scene keeps its own sort
    /// and direction.
    /// </summary>
    private static string sortPrefKey(SceneManager.SceneName sceneName)
    {
        return DEF_PREFS_PREFIX + sceneName + "-sort";
    }

    private static string ascPrefKey(SceneManager.SceneName sceneName)
    {
        return DEF_PREFS_PREFIX + sceneName + "-asc";
    }
}
