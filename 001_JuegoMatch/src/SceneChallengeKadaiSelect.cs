/*
 * Shows the player's active kadais that pass the selected challenge story's default filtering as a
 * filterable, sortable scroll list, and records the one the user taps in ChallengeProxy before
 * moving to the ChallengeKadaiReady scene. InitScene builds the footer, title bar and filter
 * widget. The filter and sort callbacks then rebuild infoList from dispKadaiList and hand it to
 * SortPlayers, which reorders it and calls PopulateList to recreate the scroll view. Each row
 * built by OnLoadItem carries its index into the current infoList, so a tap goes through
 * OnCheckedWidget and OnNextButtonPressed to that entry. Footer buttons and the row tap set
 * isFinish and nextSceneName, which UpdateScene reports and FinishScene acts on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class SceneChallengeKadaiSelect : SceneTop<SceneChallengeKadaiSelect>
{
	/// <summary>
	/// Deck number GetDeckIndex returns when the kadai's player is in no local deck, so in an
	/// ascending deck sort those rows follow players in any deck numbered below it.
	/// </summary>
	const int DECK_INDEX_MAX = 100;

	#region private variable
	Step step;
	/// <summary>
	/// Active kadais fetched once in InitScene; every MakeInfo* method filters from this list, so
	/// it keeps its fetched order while infoList is reordered.
	/// </summary>
	List<KadaiProxy.PlayerKadai> dispKadaiList;
	/// <summary>
	/// Rows currently shown, in display order; the row index given to OnLoadItem and returned
	/// through the tap callback indexes this list, so reordering it requires calling PopulateList
	/// again.
	/// </summary>
	List<SceneChallengeKadaiSelect.Info> infoList;
	Transform topTrans;
	Transform kadaiTrans;
	/// <summary>
	/// Challenge story chosen before this scene; its kadaiRarity and abilityType drive
	/// CheckDefaultFiltering in every list builder.
	/// </summary>
	ConfigChallengeStory nowStory;
	WidgetCommonFooter footer;
	WidgetCommonFilter widgetCommonFilter;
	#endregion
	
	#region public method
	public SceneChallengeKadaiSelect()
	{}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}
	#endregion
	
	#region private method
	/// <summary>
	/// Builds the fixed UI, then fills the list. A null result from GetPlayerActiveKadais disables
	/// the next button, shows the no-kadai message and skips the filter, so dispKadaiList and
	/// infoList stay null. Otherwise InitFilter already builds and sorts infoList, and the
	/// following SortPlayers call sorts that existing list again by inventoryId, categoryId and
	/// kadaiId ascending.
	/// </summary>
	protected override void InitScene()
	{
		GameObject sceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
		Header.MenuHeader.ShowInGameObject(sceneUI, false);
		SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common05.png", true);
		
		topTrans = sceneUI.transform.FindChild("Top");
		nowStory = SingletonMono<MatchProxy>.instance.selectedChallengeStory;
		
		kadaiTrans = topTrans.FindChild("Kadai");
		{
			WidgetCommonFooter.Options option = new WidgetCommonFooter.Options();
			option.backButtonPressed = OnBackButtonPressed;
			option.middleButtonPressed = OnMiddleButtonPressed;			
			option.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Kadai.GotoPlayerKadai");
			option.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
			option.backType = WidgetCommonFooter.BackType.Big;
			footer = WidgetCommonFooter.Create(sceneUI, option);
		}

		WidgetCommonTitleBar.Create(sceneUI, "Icons_Challenge", SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiSelect.Header"));
		
		dispKadaiList = SingletonMono<KadaiProxy>.instance.GetPlayerActiveKadais();
		
		if (dispKadaiList == null)
		{
			footer.SetNextButtonState(false);
			topTrans.FindChild("Comment/LabelComment").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiSelect.NoKadaiCommentMessage");
		}
		else
		{
			footer.SetNextButtonState(true);
			InitFilter();
			SortPlayers(DefaultButtonInfo());
		}

		step = Step.Update;
	}

	/// <summary>
	/// Once fade-in finishes, advances the league tutorial only when it is waiting at the
	/// CHALLENGE_KADAI_1 step, pointing it at the TutorialArea widget.
	/// </summary>
	protected override void FinishedFadeInScene()
	{
		if (SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_KADAI_1)
		{
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial(topTrans.FindChild("TutorialArea").GetComponent<UIWidget>(), null, null);
		}
	}

	/// <summary>
	/// Parses the config category string as the category sort key; TryParse leaves 0 in categoryId
	/// on failure, so the else branch returns 1 instead. Example: "3" gives 3, "abc" gives 1.
	/// </summary>
	private int GetCategoryId(KadaiProxy.PlayerKadai playerKadai)
	{
		int categoryId = 1;
		if(Int32.TryParse(playerKadai.configKadaiItem.category, out categoryId))
		{
			return categoryId;
		}
		else
		{
			return 1;
		}
	}
	
	/// <summary>
	/// Rebuilds infoList with the kadais that pass default filtering and whose position appears in
	/// positionList; every entry starts unchecked.
	/// </summary>
	private void MakeInfiListSubPosition(List<int> positionList)
	{
		infoList = new List<SceneChallengeKadaiSelect.Info>();
		for(int i = 0; i < dispKadaiList.Count; ++i)
		{
			if(ChallengeUtil.CheckDefaultFiltering(dispKadaiList[i], 0, nowStory.kadaiRarity, this.nowStory.abilityType == ConfigAbilityType.kadai))
			{
				if(IsInPosition(dispKadaiList[i].position, positionList))
				{
					SceneChallengeKadaiSelect.Info info = new SceneChallengeKadaiSelect.Info();
					info.bChecked = false;
					info.playerKadai = dispKadaiList[i];
					// Remaining XP before activation; e.g. xpToActivate 500 with 320 from
					// GetKadaiXpWithPsuedo gives 180. The other builders compute it the same way.
					info.remainXp = info.playerKadai.configKadaiItemRarity.xpToActivate - ChallengeProxy.GetKadaiXpWithPsuedo(info.playerKadai);
					infoList.Add(info);
				}
			}
		}
	}
	
	/// <summary>
	/// Same as MakeInfoListAll, but keeps only kadais whose config category string equals category
	/// exactly.
	/// </summary>
	private void MakeInfoListCategory(string category)
	{
		infoList = new List<SceneChallengeKadaiSelect.Info>();
		for(int i = 0; i < dispKadaiList.Count; ++i)
		{
			if((dispKadaiList[i].configKadaiItem.category == category) && ChallengeUtil.CheckDefaultFiltering(dispKadaiList[i], 0, nowStory.kadaiRarity, this.nowStory.abilityType == ConfigAbilityType.kadai))
			{
				SceneChallengeKadaiSelect.Info info = new SceneChallengeKadaiSelect.Info();
				info.bChecked = false;
				info.playerKadai = dispKadaiList[i];
				info.remainXp = info.playerKadai.configKadaiItemRarity.xpToActivate - ChallengeProxy.GetKadaiXpWithPsuedo(info.playerKadai);
				infoList.Add(info);
			}
		}
	}
	
	/// <summary>
	/// Same as MakeInfoListAll, but keeps only kadais whose triggerAction equals parameter.
	/// </summary>
	private void MakeInfoListParameter(ConfigPlayerPrimaryParameter parameter)
	{
		infoList = new List<SceneChallengeKadaiSelect.Info>();
		for (int i = 0; i < dispKadaiList.Count; ++i)
		{
			if ((dispKadaiList[i].configKadaiItem.triggerAction == parameter) && ChallengeUtil.CheckDefaultFiltering(dispKadaiList[i], 0, nowStory.kadaiRarity, this.nowStory.abilityType == ConfigAbilityType.kadai))
			{
				SceneChallengeKadaiSelect.Info info = new SceneChallengeKadaiSelect.Info();
				info.bChecked = false;
				info.playerKadai = dispKadaiList[i];
				info.remainXp = info.playerKadai.configKadaiItemRarity.xpToActivate - ChallengeProxy.GetKadaiXpWithPsuedo(info.playerKadai);
				infoList.Add(info);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds infoList from every kadai in dispKadaiList that passes default filtering, in
	/// dispKadaiList order; SortPlayers reorders it afterwards.
	/// </summary>
	private void MakeInfoListAll()
	{
		infoList = new List<SceneChallengeKadaiSelect.Info>();
		for (int i = 0; i < dispKadaiList.Count; ++i)
		{
			if (ChallengeUtil.CheckDefaultFiltering(dispKadaiList[i], 0, nowStory.kadaiRarity, this.nowStory.abilityType == ConfigAbilityType.kadai))
			{
				SceneChallengeKadaiSelect.Info info = new SceneChallengeKadaiSelect.Info();
				info.bChecked = false;
				info.playerKadai = dispKadaiList[i];
				info.remainXp = info.playerKadai.configKadaiItemRarity.xpToActivate - ChallengeProxy.GetKadaiXpWithPsuedo(info.playerKadai);
				infoList.Add(info);
			}
		}
	}
	
	/// <summary>
	/// Recreates the scroll view for the current infoList, then sets the footer's next button and
	/// the comment label to match whether any rows exist.
	/// </summary>
	void PopulateList()
	{		
		// remove all existing children
		foreach(Transform child in kadaiTrans)
		{
			// Unity's Object.Destroy takes effect at the end of the current frame, not
			// immediately.
			UnityEngine.Object.Destroy(child.gameObject);
		}
		
		// Create the list box and pass in the needed data
		WidgetCommonScrollView.Options soptions = new WidgetCommonScrollView.Options();
		// OnLoadItem uses each item number directly as an infoList index, so NumItems must equal
		// infoList.Count.
		soptions.NumItems = infoList.Count; // pass in the size of the list
		soptions.OnLoadItem = OnLoadItem; // do something when items are loaded to fit on the display
		soptions.viewArea = 1e5f;
		WidgetCommonScrollView.Create(kadaiTrans.gameObject.GetComponent<WidgetCommonScrollViewHelper>(), soptions);
		
		// An empty list disables the next button and shows the no-kadai message; otherwise the
		// normal prompt is restored, so switching between filters keeps the label in step with the
		// list.
		if(infoList == null || infoList.Count <= 0)
		{
			footer.SetNextButtonState(false);
			topTrans.FindChild("Comment/LabelComment").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiSelect.NoKadaiCommentMessage");
		}
		else
		{
			footer.SetNextButtonState(true);
			topTrans.FindChild("Comment/LabelComment").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiSelect.CommentMessage");
		}
	}

    /// <summary>
    /// Builds one row: it instantiates the line prefab under parent, tags it with InfiniteItemData
    /// holding itemNumber, and sets up the plate widget with the matching infoList entry.
    /// callbackParam carries the same index, which OnNextButtonPressed later casts back to pick the
    /// entry. If the prefab has no plate child, the row is added without setup.
    /// </summary>
    void OnLoadItem(GameObject parent, int itemNumber)
    {
        GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneChallengeKadaiSelect/ChallengeKadaiSelectLine.prefab");
        GameObject gobj = NGUITools.AddChild(parent, prefab);
        gobj.AddComponent<InfiniteItemData>().index = itemNumber;

        int dataIdx = itemNumber; // データ
        var target = gobj.transform.FindChild("WidgetChallengeKadaiSelectPlateLong");
        if (target != null)
        {
            var wdata = target.GetComponent<WidgetKadaiPlayerChallengeSelectLong>();

			WidgetKadaiPlayerChallengeSelectLong.InitParam initParam = new WidgetKadaiPlayerChallengeSelectLong.InitParam();
			initParam.playerKadai = infoList[dataIdx].playerKadai;
			initParam.callbackFunc = OnCheckedWidget;
			initParam.callbackParam = dataIdx;
			initParam.index = dataIdx;
			wdata.Setup(initParam);
        }
    }
	
	/// <summary>
	/// Row tap callback; forwards the row's infoList index unchanged.
	/// </summary>
	void OnCheckedWidget(object param)
	{
		this.OnNextButtonPressed(param);
	}
	
	/// <summary>
	/// Returns isFinish, which is set only by the footer handlers and the row tap.
	/// </summary>
	protected override bool UpdateScene()
	{
		switch (step)
		{
			case(Step.Init):
			{
				break;
			}
			
			case(Step.Update):
			{
				break;
			}
			
			case(Step.End):
			{
				break;
			}
		}
		return isFinish;
	}
	
	protected override void FinishScene()
	{
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
	}
	
	/// <summary>
	/// Leaves for the KadaiPlayer scene without recording a selection.
	/// </summary>
	void OnMiddleButtonPressed(object param)
	{
		isFinish = true;
		nextSceneName = SceneManager.SceneName.KadaiPlayer;
	}

	/// <summary>
	/// Returns to whatever scene SceneManager reports as the last one.
	/// </summary>
	void OnBackButtonPressed(object param)
	{
		isFinish = true;
		nextSceneName = SceneManager.instance.PeekLastScene();
	}
	
	/// <summary>
	/// param is the row index boxed by OnLoadItem, so the cast needs an int. The isFinish guard
	/// keeps a second tap, or a tap after a footer button, from overwriting the choice. The
	/// selection list is replaced rather than appended to, so after this it holds exactly this one
	/// kadai.
	/// </summary>
	void OnNextButtonPressed(object param)
	{
		if (isFinish)
		{
			return;
		}

		int dataIdx = (int)param;
		SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList = new List<ChallengeProxy.ChallengeKadai>();
		ChallengeProxy.ChallengeKadai challengeKadai = new ChallengeProxy.ChallengeKadai();
		challengeKadai.playerKadai = infoList[dataIdx].playerKadai;
		SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList.Add(challengeKadai);

		isFinish = true;
		nextSceneName = SceneManager.SceneName.ChallengeKadaiReady;
	}


	public void OnClickDialogButton(object param)
	{
		DialogBase.CurrentClose();
	}
	
	/// <summary>
	/// Replaces the selected list with every infoList entry whose bChecked flag is set; a null
	/// infoList returns early and leaves the previous selection in ChallengeProxy.
	/// </summary>
	void SetReadyChallengeKadai()
	{
		if(infoList == null)
			return;
		
		SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList = new List<ChallengeProxy.ChallengeKadai>();
	
		for(int i = 0, size = infoList.Count; i != size; ++i)
		{
			if(infoList[i].bChecked)
			{
				ChallengeProxy.ChallengeKadai challengeKadai = new ChallengeProxy.ChallengeKadai();
				challengeKadai.playerKadai = infoList[i].playerKadai;
				SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList.Add(challengeKadai);
			}
		}
	}
	
	/// <summary>
	/// Linear membership test of chk in targetPosList.
	/// </summary>
	bool IsInPosition(int chk, List<int> targetPosList)
	{
		for(int i = 0; i < targetPosList.Count; ++i)
		{
			if(targetPosList[i] == chk)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Rebuilds infoList for the chosen filter, then sorts it with the same buttonInfo. A groupId
	/// of 0 is treated as group 1. For filters other than FILTER_ALL, the group's position list
	/// from PlayerProxy selects kadais by position. If the map has no entry for groupId, infoList
	/// keeps its previous contents and is only sorted again.
	/// </summary>
	void OnFilterButtonPressed(WidgetCommonFilter.ButtonInfo buttonInfo)
	{
		int groupId = (buttonInfo.groupId == 0) ? 1 : buttonInfo.groupId;

		if (buttonInfo.filterType == WidgetCommonFilter.FILTER_ALL)
		{
			MakeInfoListAll();
		}
		else
		{
			Dictionary<int, List<int>> groupsAndSubGroupsMap = SingletonMono<PlayerProxy>.instance.GetGroupsAndSubGroupsMap();
			List<int> positions = new List<int>();
			if (groupsAndSubGroupsMap.ContainsKey(groupId))
			{
                positions = groupsAndSubGroupsMap[groupId];
				MakeInfiListSubPosition(positions);
            }
		}

		SortPlayers(buttonInfo);
	}
	
	/// <summary>
	/// The sort-direction and sort-key buttons only sort the current infoList again; the current
	/// filter result is kept.
	/// </summary>
	void OnAscendantButtonPressed(WidgetCommonFilter.ButtonInfo buttonInfo)
	{
		SortPlayers(buttonInfo);
	}

	void OnSortButtonPressed(WidgetCommonFilter.ButtonInfo buttonInfo)
	{
		SortPlayers(buttonInfo);
	}

	/// <summary>
	/// Creates the filter widget with the player sort keys and places it at y -408. It then runs a
	/// first FILTER_ALL, ascending, sortIndex 0 sort; because infoList is still null at that point,
	/// SortPlayers builds it with MakeInfoListAll.
	/// </summary>
	void InitFilter()
	{
		WidgetCommonFilter.Options options = new WidgetCommonFilter.Options();
		options.filterButtonPressed = OnFilterButtonPressed;
		options.ascendantButtonPressed = OnAscendantButtonPressed;
		options.sortButtonPressed = OnSortButtonPressed;
		options.sortProperties = WidgetCommonFilter.playerPropertiesKeys;
		widgetCommonFilter = WidgetCommonFilter.Create(SingletonMono<SceneManager>.instance.GetNowSceneUI(), options);
		widgetCommonFilter.InitPlayerFilterButtons(false);
		widgetCommonFilter.gameObject.transform.localPosition = new Vector3(0.0f, -408, 0.0f);

		WidgetCommonFilter.ButtonInfo buttonInfo = new WidgetCommonFilter.ButtonInfo();
		buttonInfo.ascendant = true;
		buttonInfo.filterType = WidgetCommonFilter.FILTER_ALL;
		buttonInfo.filterIndex = -1;
		buttonInfo.groupId = -1;
		buttonInfo.sortIndex = 0;
		SortPlayers(buttonInfo);
	}

	// デッキに装備中のプレイヤーは先頭に並ぶようにするためdeckIndexを返す
	private int GetDeckIndex(Info info) {
		// Scans local decks 1 to deckCount and returns the first one whose members include this
		// player's inventoryId. E.g. a player only in deck 2 gives 2, and a player in decks 2 and
		// 3 also gives 2. A player in no deck gives DECK_INDEX_MAX.
		int deckCount = SingletonMono<DeckProxy>.instance.GetLocalDecksCount();
		int invId = info.playerKadai.player.inventoryId;
		for (int i = 1; i <= deckCount; ++i) {
			List<int> members = SingletonMono<DeckProxy>.instance.GetPlayerInvIdsFromDeck(SingletonMono<DeckProxy>.instance.GetLocalDeck(i));
			if(members.Contains(invId)){
				return i;
			}
		}
		return DECK_INDEX_MAX;
	}

	// 特性数を返す.
	private int GetAllAbility(Info info) {
		// Null lists count as zero; e.g. 3 kadais, 2 skills and one in training give 6.
		int abilityNum = 0;
		abilityNum += info.playerKadai.player.kadais != null ? info.playerKadai.player.kadais.Count : 0;
		abilityNum += info.playerKadai.player.kadaiSkills != null ? info.playerKadai.player.kadaiSkills.Count : 0;
		abilityNum += info.playerKadai.player.inTrainingKadai != null ? 1 : 0;

		return abilityNum;
	}

    /// <summary>
    /// Sorts infoList by the key that sortIndex selects and redisplays it. A null infoList is built
    /// only for FILTER_ALL; any other filter returns without touching the view. Each row gets a
    /// SortParams snapshot holding its current index, the helper sorts those snapshots, and
    /// infoList is rebuilt from the saved indices. Example: sortIndex 1 ascending orders by
    /// deckIndex, so deck-1 players come first and players in no deck come last, with ties broken
    /// by categoryId and then kadaiId.
    /// </summary>
    void SortPlayers(WidgetCommonFilter.ButtonInfo buttonInfo)
	{
	    if (infoList == null)
        {
			if (buttonInfo.filterType == WidgetCommonFilter.FILTER_ALL)
			{
				MakeInfoListAll();
			}
            else
            {
                return;
            }
        }

		List<SortParams> sortParams = new List<SortParams>();
		
		for ( int i=0; i < infoList.Count; ++i)
		{
			SortParams m = new SortParams();
            Info info = infoList[i];
            m.infoListIndex = i;
		    m.categoryId = GetCategoryId(info.playerKadai);
		    m.kadaiId = info.playerKadai.kadaiId;
            m.inventoryId = info.playerKadai.player.inventoryId;
            m.deckIndex = GetDeckIndex(info);
		    m.potentialRating = info.playerKadai.player.potentialRating;
		    m.rarity = info.playerKadai.configKadaiItem.rarity;
            m.level = info.playerKadai.player.level;
			m.abilityNum = GetAllAbility(info);
            m.rebirths = info.playerKadai.player.rebirths;
			m.DRIBBLE = info.playerKadai.player.parameters.parameters[ConfigPlayerPrimaryParameter.DRIBBLE];
	        m.PASS = info.playerKadai.player.parameters.parameters[ConfigPlayerPrimaryParameter.PASS];
	        m.SHOOT = info.playerKadai.player.parameters.parameters[ConfigPlayerPrimaryParameter.SHOOT];
	        m.DEFENSE = info.playerKadai.player.parameters.parameters[ConfigPlayerPrimaryParameter.DEFENSE];
	        m.PHYSICAL = info.playerKadai.player.parameters.parameters[ConfigPlayerPrimaryParameter.PHYSICAL];

		    sortParams.Add(m); 
		}

		string[] sortProperties = { "inventoryId" };

		// Each array names SortParams properties, with the chosen key first; an out-of-range index
		// asserts and falls back to the index 0 order.
		switch (buttonInfo.sortIndex)
		{
			case 0:
				sortProperties = new string[] { "inventoryId", "categoryId", "kadaiId" };
				break;
			case 1:
				sortProperties = new string[] { "deckIndex", "categoryId", "kadaiId" };
				break;
			case 2:
				sortProperties = new string[] { "potentialRating", "categoryId", "kadaiId" };
				break;
			case 3:
				sortProperties = new string[] { "rarity", "categoryId", "kadaiId" };
				break;
			case 4:
				sortProperties = new string[] { "level", "categoryId", "kadaiId" };
				break;
			case 5:
				sortProperties = new string[] { "abilityNum", "categoryId", "kadaiId" };
				break;
			case 6:
				sortProperties = new string[] { "rebirths", "categoryId", "kadaiId" };
				break;
			case 7:
				sortProperties = new string[] { "DRIBBLE", "categoryId", "kadaiId" };
				break;
			case 8:
				sortProperties = new string[] { "PASS", "categoryId", "kadaiId" };
				break;
			case 9:
				sortProperties = new string[] { "SHOOT", "categoryId", "kadaiId" };
				break;
			case 10:
				sortProperties = new string[] { "DEFENSE", "categoryId", "kadaiId" };
				break;
			case 11:
				sortProperties = new string[] { "PHYSICAL", "categoryId", "kadaiId" };
				break;
			default:
				DebugUtils.Assert(false, "unsupported sort index " + buttonInfo.sortIndex, DebugUtils.Hockey.SEND_ALWAYS);
				sortProperties = new string[] { "inventoryId", "categoryId", "kadaiId" };
				break;
		}
		
		// do the right multi-key sort
		List<SortParams> sortedList =  SortFilterHelper.SortListWithMultipleProperties(sortParams, sortProperties, buttonInfo.ascendant);

		List<SceneChallengeKadaiSelect.Info> newInfoList = new List<Info>();
		// infoListIndex maps each sorted entry back to its Info in the pre-sort infoList, which
		// must not change between building sortParams and this loop.
		for (int i = 0; i < sortedList.Count; i++)
		{
			int infoListIndex = sortedList[i].infoListIndex;
			newInfoList.Add(infoList[infoListIndex]);
		}
		infoList = newInfoList;
		newInfoList = null;

		PopulateList();
	}

	/// <summary>
	/// Ascending sortIndex 0 with filterIndex -1 and groupId and filterType unset; InitScene calls
	/// SortPlayers with it after InitFilter has already built infoList.
	/// </summary>
	private WidgetCommonFilter.ButtonInfo DefaultButtonInfo() {
		WidgetCommonFilter.ButtonInfo buttonInfo = new WidgetCommonFilter.ButtonInfo();
		buttonInfo.filterIndex = -1;
		buttonInfo.sortIndex = 0;
		buttonInfo.ascendant = true;
		return buttonInfo;
	}

	/// <summary>
	/// Per-row state: the kadai, its remaining activation XP and a checked flag that
	/// SetReadyChallengeKadai reads.
	/// </summary>
	private class Info
	{
		public bool bChecked;
		public KadaiProxy.PlayerKadai playerKadai;
		public int remainXp;
	}

	/// <summary>
	/// Pairs a localization key with a kadai category string.
	/// </summary>
	private class KadaiFilterInfo
	{
		public string localizationKey;
		public string category;
		
		public KadaiFilterInfo(string _localizationKey, string _category)
		{
			localizationKey = _localizationKey;
			category = _category;
		}
	}

	/// <summary>
	/// Flat sort snapshot of one row; its property names match the strings in SortPlayers, and
	/// infoListIndex maps the sorted order back to infoList.
	/// </summary>
	public class SortParams
	{
		public int infoListIndex { get; set; }
		public int categoryId { get; set; }
		public int kadaiId { get; set; }
		public int inventoryId { get; set; }
		public int deckIndex { get; set; }
		public int potentialRating { get; set; }
		public int rarity { get; set; }
		public int level { get; set; }
		public int abilityNum { get; set; }
		public int rebirths { get; set; }
		public int DRIBBLE { get; set; }
		public int PASS { get; set; }
		public int SHOOT { get; set; }
		public int DEFENSE { get; set; }
		public int PHYSICAL { get; set; }
	}


	private enum Step
	{
		Init,
		Update,
		End
	}
	#endregion
	
}
