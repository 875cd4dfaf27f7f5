/*
 * Shows the stage road map for the league chosen in the divergence event and lets the player pick
 * the next match. InitScene calls SetupHistory, which merges the server's stage configs into the
 * saved history and force-saves it, then downloads the stage banners. Only after the download does
 * it run SetupWidgets, which picks one of several layouts from the previous scene, the replay
 * state and the current tier. UpdateScene then runs a small effect state machine (unlock wait, map
 * slide or fade-in, route select) while blocking input through the collision mask. Picking a plate
 * opens the match panel, and the start button hands the selection to MatchProxy. The slot arrays
 * routeInfoTbl and roadmapMatchStageConfigList, the stageList and the effect fields are shared by
 * all of these steps.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Menu;
using UnityEngine;
using Torravan;

/// <summary>
/// Scene controller built on the SceneTop hooks: UpdateScene returns isFinish, and FinishScene then
/// changes to nextSceneName, so every exit path sets both fields.
/// </summary>
public class SceneDivergenceRoadMap : SceneTop<SceneDivergenceRoadMap>
{
	public SceneDivergenceRoadMap()
	{
	}

	/// <summary>
	/// Hides both map widgets first so neither shows until SetupWidgets decides which one is
	/// visible. CheckUnlockedManager runs last only to arm a dialog, which UpdateScene shows once
	/// the effect mode reaches Nop.
	/// </summary>
	protected override void InitScene()
	{
		this.mode = SceneDivergenceRoadMap.Mode.Init;
		this.waitUnlockCount = SceneDivergenceRoadMap.WAIT_UNLOCK_SEC;
		this.ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
		this.paramsTop = this.ui.GetComponent<ParamsDivergenceRoadMap>();
		Header.MenuHeader.ShowInGameObject(this.ui, false);
		SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_DivergenceStage.png", true);
		this.paramsTop.prevMapWidget.gameObject.SetActive(false);
		this.paramsTop.nowMapWidget.gameObject.SetActive(false);
		this.SetupHistory();
		this.CheckUnlockedManager();
	}

	/// <summary>
	/// Builds stageList from the current tier's configs and keeps the saved history in step with
	/// it. It also decides whether the unlock effect must play, then starts the banner download
	/// that leads to SetupWidgets.
	/// </summary>
	private void SetupHistory()
	{
		// historyChanged means the history must be written back to UserData and force-saved.
		// stageNewlyUnlocked means at least one stage was unlocked just now, which means the unlock
		// effect must play.
		bool historyChanged = false;
		DivergenceHistory divergenceHistory = SingletonMono<UserData>.instance.divergenceHistory;
		if (divergenceHistory == null)
		{
			divergenceHistory = new DivergenceHistory();
			historyChanged = true;
		}
		// RecoverDataInRoadMap reports true when it altered the history, which then must be saved.
		if (divergenceHistory.RecoverDataInRoadMap())
		{
			historyChanged = true;
		}
		// leagueInfo may be null. In that case the loop below still fills stageList from the
		// configs but skips every history update for it.
		DivergenceHistory.LeagueInfo leagueInfo = divergenceHistory.SearchByLeagueId(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId);
		this.stageList = new List<SceneDivergenceRoadMap.StageData>();
		bool stageNewlyUnlocked = false;
		DivergenceMatchStageConfig matchStageConfigCurrentStage = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigCurrentStage();
		// The stage the player stands on is recorded as unlocked, because it has already been
		// reached. Whenever both the current stage and the league exist, historyChanged is set
		// here, so the save below runs.
		if (matchStageConfigCurrentStage != null && leagueInfo != null)
		{
			DivergenceHistory.StageInfo stageInfo = divergenceHistory.SearchByStageId(leagueInfo, matchStageConfigCurrentStage.stage.stageId);
			if (stageInfo == null)
			{
				stageInfo = new DivergenceHistory.StageInfo();
				stageInfo.id = matchStageConfigCurrentStage.stage.stageId;
				stageInfo.unlocked = true;
				stageInfo.dispCondition = SingletonMono<DivergenceProxy>.instance.IsAllDispConditions(matchStageConfigCurrentStage.unlockConditions);
				stageInfo.bannerUrl = matchStageConfigCurrentStage.banner;
				leagueInfo.list.Add(stageInfo);
			}
			else
			{
				// Entries saved with notDataComplete are filled in once, and the flag is cleared
				// so later visits leave them alone.
				if (stageInfo.notDataComplete)
				{
					stageInfo.unlocked = true;
					stageInfo.dispCondition = SingletonMono<DivergenceProxy>.instance.IsAllDispConditions(matchStageConfigCurrentStage.unlockConditions);
					stageInfo.notDataComplete = false;
				}
				stageInfo.bannerUrl = matchStageConfigCurrentStage.banner;
			}
			historyChanged = true;
		}
		int divergenceMatchStageNum = SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchStageNum();
		for (int i = 0; i < divergenceMatchStageNum; i++)
		{
			// Each config becomes a StageData. Its history entry is either registered fresh or
			// refreshed, and a stage counts as newly unlocked only when a saved entry said locked
			// and the proxy now says unlocked.
			DivergenceMatchStageConfig divergenceMatchStageConfig = SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchStageConfig(i);
			SceneDivergenceRoadMap.StageData stageData = new SceneDivergenceRoadMap.StageData(divergenceMatchStageConfig);
			if (leagueInfo != null && divergenceHistory != null)
			{
				DivergenceHistory.StageInfo stageInfo2 = divergenceHistory.SearchByStageId(leagueInfo, divergenceMatchStageConfig.stage.stageId);
				if (stageInfo2 == null)
				{
					// A freshly registered stage does not get nowUnlocked, so it plays no unlock
					// effect on its first appearance.
					divergenceHistory.RegisterStage(leagueInfo, divergenceMatchStageConfig);
					historyChanged = true;
				}
				else
				{
					// An incomplete entry takes its unlocked value straight from the proxy. The
					// check further down then finds it already unlocked and does not flag an
					// effect for it.
					if (stageInfo2.notDataComplete)
					{
						stageInfo2.unlocked = SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage(stageInfo2.id);
						stageInfo2.dispCondition = SingletonMono<DivergenceProxy>.instance.IsAllDispConditions(divergenceMatchStageConfig.unlockConditions);
						stageInfo2.notDataComplete = false;
					}
					stageInfo2.bannerUrl = divergenceMatchStageConfig.banner;
					historyChanged = true;
					// Example: saved unlocked=false and IsUnlockedEntryStage returns true. The
					// entry becomes unlocked, the StageData is marked nowUnlocked (its plate and
					// route will animate), and effectMode becomes WaitUnlock below.
					if (SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage(divergenceMatchStageConfig.stage.stageId))
					{
						if (!stageInfo2.unlocked)
						{
							stageInfo2.unlocked = true;
							stageData.nowUnlocked = true;
							historyChanged = true;
							stageNewlyUnlocked = true;
						}
					}
				}
			}
			stageData.config = divergenceMatchStageConfig;
			this.stageList.Add(stageData);
		}
		// Ordering by widgetId, then stageId, fixes which plate index and which map slot each
		// stage gets. Example: (widgetId, stageId) pairs (2,30),(1,20),(1,10) sort to
		// (1,10),(1,20),(2,30).
		this.stageList.Sort(new Comparison<SceneDivergenceRoadMap.StageData>(this.CompareByWidgetId));
		// The history object is written back to UserData before saving because a new instance may
		// have been created above.
		if (historyChanged)
		{
			SingletonMono<UserData>.instance.divergenceHistory = divergenceHistory;
			SingletonMono<UserData>.instance.ForceSave();
		}
		// The unlock effect waits for the fade-in plus WAIT_UNLOCK_SEC; UpdateScene counts this
		// down.
		if (stageNewlyUnlocked)
		{
			this.effectMode = SceneDivergenceRoadMap.EffectMode.WaitUnlock;
		}
		// With banners to fetch, SetupWidgets runs in the download callback and bPrepEnd stays
		// false until then, holding IsFinishInitScene back. With none, widgets are built at once.
		List<string> bannerListOfStageByLeagueInfo = divergenceHistory.GetBannerListOfStageByLeagueInfo(leagueInfo);
		if (bannerListOfStageByLeagueInfo != null && bannerListOfStageByLeagueInfo.Count > 0)
		{
			this.bPrepEnd = false;
			SingletonMono<ImagePool>.instance.PrepareDownload(bannerListOfStageByLeagueInfo.ToArray());
			SingletonMono<ImagePool>.instance.StartDownload(delegate()
			{
				this.SetupWidgets();
				this.bPrepEnd = true;
			}, true);
		}
		else
		{
			this.SetupWidgets();
			this.bPrepEnd = true;
		}
	}

	/// <summary>
	/// True when the last match fetched from the server was a replay, as reported by the divergence
	/// match output.
	/// </summary>
	private bool IsReplayed()
	{
		return SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.replayedLast;
	}

	/// <summary>
	/// Builds the footer and the player icon, then chooses a layout. An error dialog appears when
	/// there is neither a stage nor a current tier. Returning from MatchSetting shows the chosen
	/// match again without effects. A replay shows the current map at once, a move from a previous
	/// tier slides the old map away, and otherwise the current map plays its intro.
	/// </summary>
	private void SetupWidgets()
	{
		WidgetCommonFooter.Options options = new WidgetCommonFooter.Options();
		options.backButtonPressed = new WidgetCommonFooter.ButtonPressed(this.OnBackButtonPressed);
		// The middle footer button exists only when a point-exchange event matches the divergence
		// point event.
		if (SingletonMono<EventProxy>.instance.PointExchangeEventExists(SingletonMono<DivergenceProxy>.instance.GetPointEventId()))
		{
			options.middleButtonPressed = new WidgetCommonFooter.ButtonPressed(this.OnPointExchangeButtonPressed);
			options.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("GlobalMenu.4.2", new string[0]);
		}
		this.footer = WidgetCommonFooter.Create(this.ui, options);
		Deck chosenDeck = SingletonMono<MatchProxy>.instance.GetChosenDeck();
		Player localPlayer = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(chosenDeck.captainInvId);
		PlayerItem playerItem = PlayerItem.Create(this.paramsTop.playerIconObj, localPlayer, null);
		playerItem.transform.localPosition = new Vector3(0f, 0f, 0f);
		playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
		playerItem.Position = 0;
		// Turns off every BoxCollider under the icon so the player portrait does not react to
		// taps.
		BoxCollider[] componentsInChildren = this.paramsTop.playerIconObj.transform.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider boxCollider in componentsInChildren)
		{
			boxCollider.enabled = false;
		}
		// With no stage and no current tier there is nothing to show. All marked objects are
		// hidden and the OK button leaves for EventList.
		if (this.stageList.Count <= 0 && SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.currentTier == null)
		{
			for (int j = 0; j < this.paramsTop.allDispOffObjes.Length; j++)
			{
				this.paramsTop.allDispOffObjes[j].SetActive(false);
			}
			DialogOk.InitParam p = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.TrainingSelect.Dialog.ErrorTitle", new string[0]), SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.TrainingSelect.Dialog.ErrorMessage", new string[0]), delegate(object _param)
			{
				SingletonMono<CommMarkPanel>.instance.SetDisp(false);
				DialogBase.CurrentClose();
				this.isFinish = true;
				this.nextSceneName = SceneManager.SceneName.EventList;
			}, null, "Normal", null);
			DialogOk.Create(base.gameObject, p);
		}
		else
		{
			// nowStageNo is also read by SetupRoadMap and SetupPrevRoadMap; the values -1 and -2
			// select blank or endless labels there.
			this.nowStageNo = SingletonMono<DivergenceProxy>.instance.GetStageNo();
			this.isSeletableOne = false;
			// Returning from match setup reopens the match panel for the stage that was already
			// chosen, with end-frame animations. Setting effectMode to Nop at the end also drops
			// any pending WaitUnlock, so the unlock effect is skipped on this path.
			if (SingletonMono<SceneManager>.instance.GetPrevSceneName() == SceneManager.SceneName.MatchSetting)
			{
				this.paramsTop.prevMapWidget.gameObject.SetActive(false);
				this.paramsTop.nowMapWidget.gameObject.SetActive(true);
				this.SetupPlates();
				this.SetupRoadMap();
				// GetOneSelectableStageId returns a positive id only when exactly one stage
				// exists. A visible replay plate rules out auto-selection.
				int oneSelectableStageId = this.GetOneSelectableStageId();
				if (oneSelectableStageId > 0 && !this.bDispReplay)
				{
					this.isSeletableOne = true;
				}
				// The selected stage is looked up among the tier configs first. If it is not there
				// and a replay is allowed, it comes from the current tier, and index -1 marks it
				// as the replay so no route arrow is used.
				DivergenceMatchStageConfig divergenceMatchStageConfigById = SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchStageConfigById(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId);
				int index = 0;
				if (divergenceMatchStageConfigById == null)
				{
					if (SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.canReplayCurrentStage)
					{
						divergenceMatchStageConfigById = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigFromCurrentTierByStageId(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId);
						index = -1;
					}
				}
				else
				{
					// Finds the selected stage's position in the sorted stageList; that position
					// later picks the map slot. It stays 0 if nothing matches.
					for (int k = 0; k < this.stageList.Count; k++)
					{
						if (this.stageList[k].config.stage.stageId == divergenceMatchStageConfigById.stage.stageId)
						{
							index = k;
							break;
						}
					}
				}
				this.ChangeNextMatch(divergenceMatchStageConfigById, index);
				this.paramsTop.nowStageAnim.gameObject.SetActive(true);
				this.paramsTop.nowStageAnim.PlayEnd();
				this.paramsTop.nowStageAnim.pointObj.SetActive(false);
				this.PlayEndEffectMapSelect(divergenceMatchStageConfigById, index);
				this.effectMode = SceneDivergenceRoadMap.EffectMode.Nop;
			}
			else if (SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.currentTier != null)
			{
				this.paramsTop.prevMapWidget.gameObject.SetActive(true);
				this.paramsTop.nowMapWidget.gameObject.SetActive(false);
				// After a replay the player has not moved. The current map replaces the previous
				// one at once and no slide plays.
				if (this.IsReplayed())
				{
					this.SetupPlates();
					this.SetupRoadMap();
					this.paramsTop.prevMapWidget.gameObject.SetActive(false);
					this.paramsTop.nowMapWidget.gameObject.SetActive(true);
					this.paramsTop.nowStageAnim.gameObject.SetActive(true);
					this.paramsTop.nowStageAnim.PlayEnd();
					this.paramsTop.nowStageAnim.pointObj.SetActive(true);
					int oneSelectableStageId2 = this.GetOneSelectableStageId();
					if (oneSelectableStageId2 > 0 && !this.bDispReplay)
					{
						// The single stage is written into NowSelectedInfo so that OnPressMatch
						// can resolve it, and its panel opens straight away.
						this.isSeletableOne = true;
						SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId = oneSelectableStageId2;
						DivergenceMatchStageConfig divergenceMatchStageConfigById2 = SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchStageConfigById(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId);
						this.ChangeNextMatch(divergenceMatchStageConfigById2, 0);
					}
					else
					{
						this.paramsTop.nextMatchObj.SetActive(false);
						this.paramsTop.scrollListObj.SetActive(true);
						this.mode = SceneDivergenceRoadMap.Mode.SelectStage;
						this.SetFooterBackButtonOnSelectStage();
					}
					// If an unlock wait is pending, the effect goes idle after it; otherwise it
					// goes idle now.
					if (this.effectMode == SceneDivergenceRoadMap.EffectMode.WaitUnlock)
					{
						this.nextEffectMode = SceneDivergenceRoadMap.EffectMode.Nop;
					}
					else
					{
						this.effectMode = SceneDivergenceRoadMap.EffectMode.Nop;
					}
				}
				else
				{
					DivergenceHistory divergenceHistory = SingletonMono<UserData>.instance.divergenceHistory;
					DivergenceHistory.LeagueInfo leagueInfo = divergenceHistory.SearchByLeagueId(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId);
					this.prevStageList = new List<SceneDivergenceRoadMap.StageData>();
					foreach (KeyValuePair<int, DivergenceMatchStageConfig> keyValuePair in SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.currentTier)
					{
						DivergenceMatchStageConfig value = keyValuePair.Value;
						SceneDivergenceRoadMap.StageData stageData = new SceneDivergenceRoadMap.StageData(value);
						DivergenceHistory.StageInfo stageInfo = divergenceHistory.SearchByStageId(leagueInfo, value.stage.stageId);
						// A stage with no history entry is drawn unlocked on the previous map.
						if (stageInfo == null)
						{
							stageData.unlocked = true;
						}
						else
						{
							stageData.unlocked = stageInfo.unlocked;
						}
						this.prevStageList.Add(stageData);
					}
					// prevStageList uses the same sort so its slots match how that tier was laid
					// out before.
					this.prevStageList.Sort(new Comparison<SceneDivergenceRoadMap.StageData>(this.CompareByWidgetId));
					this.SetupPlates();
					this.SetupRoadMap();
					this.SetupPrevRoadMap();
					int oneSelectableStageId3 = this.GetOneSelectableStageId();
					if (oneSelectableStageId3 > 0 && !this.bDispReplay)
					{
						this.isSeletableOne = true;
						SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId = oneSelectableStageId3;
						DivergenceMatchStageConfig divergenceMatchStageConfigById3 = SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchStageConfigById(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId);
						this.ChangeNextMatch(divergenceMatchStageConfigById3, 0);
					}
					else
					{
						this.paramsTop.nextMatchObj.SetActive(false);
						this.paramsTop.scrollListObj.SetActive(true);
						this.mode = SceneDivergenceRoadMap.Mode.SelectStage;
						this.SetFooterBackButtonOnSelectStage();
					}
					// While the unlock wait is pending, SetupPrevMatch is deferred; UpdateScene
					// calls it once the wait ends and nextEffectMode is MoveMap.
					if (this.effectMode == SceneDivergenceRoadMap.EffectMode.WaitUnlock)
					{
						this.nextEffectMode = SceneDivergenceRoadMap.EffectMode.MoveMap;
					}
					else
					{
						this.SetupPrevMatch();
						this.effectMode = SceneDivergenceRoadMap.EffectMode.MoveMap;
					}
				}
			}
			else
			{
				this.SetupPlates();
				this.SetupRoadMap();
				this.paramsTop.prevMapWidget.gameObject.SetActive(false);
				this.paramsTop.nowMapWidget.gameObject.SetActive(true);
				int oneSelectableStageId4 = this.GetOneSelectableStageId();
				if (oneSelectableStageId4 > 0 && !this.bDispReplay)
				{
					this.isSeletableOne = true;
					SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId = oneSelectableStageId4;
					DivergenceMatchStageConfig divergenceMatchStageConfigById4 = SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchStageConfigById(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId);
					this.ChangeNextMatch(divergenceMatchStageConfigById4, 0);
				}
				else
				{
					this.paramsTop.nextMatchObj.SetActive(false);
					this.paramsTop.scrollListObj.SetActive(true);
					this.mode = SceneDivergenceRoadMap.Mode.SelectStage;
					this.SetFooterBackButtonOnSelectStage();
				}
				if (this.effectMode == SceneDivergenceRoadMap.EffectMode.WaitUnlock)
				{
					this.nextEffectMode = SceneDivergenceRoadMap.EffectMode.MapIn;
				}
				else
				{
					this.paramsTop.nowStageAnim.gameObject.SetActive(true);
					this.paramsTop.nowStageAnim.PlayGo();
					this.SetDispMapAnim(false);
					this.effectMode = SceneDivergenceRoadMap.EffectMode.MapIn;
				}
			}
			// Every non-error layout ends by setting up the quit button and writing the event
			// point total into its label.
			this.SetupResetButton();
			int num = SingletonMono<DivergenceProxy>.instance.GetNowEventPoint();
			this.paramsTop.eventPointLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.EventPointValue", new string[]
			{
				num.ToString()
			});
		}
	}

	/// <summary>
	/// The quit button appears only when the server allows an event reset. The method is called
	/// again whenever the view returns to the plate list.
	/// </summary>
	private void SetupResetButton()
	{
		if (SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.canResetEvent)
		{
			this.paramsTop.quitButtonObj.SetActive(true);
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.paramsTop.quitButtonObj, new SimpleButtonBase.buttonCallBack(this.OnPressQuitButton), null);
		}
		else
		{
			this.paramsTop.quitButtonObj.SetActive(false);
		}
	}

	/// <summary>
	/// Plays the slide from the previous map to the current one. The current stage's slot on the
	/// old map shows its end frame, and the old map then moves to that slot's roadMapDist offset
	/// over MapMoveSec. MovedMap fades it out and MapAlphaFadeOutFinish fades the new map in.
	/// MapAlphaFadeInFinish ends the sequence, and it is called directly when prevStageList is
	/// null.
	/// </summary>
	private void SetupPrevMatch()
	{
		DivergenceMatchStageConfig matchStageConfigCurrentStage = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigCurrentStage();
		this.paramsTop.prevNowStageAnim.gameObject.SetActive(true);
		this.paramsTop.prevNowStageAnim.PlayEnd();
		this.paramsTop.nowStageAnim.PlayEnd();
		this.paramsTop.prevNowStageAnim.pointObj.SetActive(false);
		int index = 0;
		if (this.prevStageList == null)
		{
			this.MapAlphaFadeInFinish();
		}
		else
		{
			// Finds where the current stage sat in the previous tier; it stays slot-index 0 if not
			// found.
			for (int i = 0; i < this.prevStageList.Count; i++)
			{
				if (this.prevStageList[i].config.stage.stageId == matchStageConfigCurrentStage.stage.stageId)
				{
					index = i;
					break;
				}
			}
			// Example: prevStageList has 2 entries and the current stage is the second (index 1).
			// That maps to slot 2, so the map moves to (-145, 368).
			int num = this.PlayPrevEndEffectMapSelect(matchStageConfigCurrentStage, index);
			// iTween calls "MovedMap" by name on this object when the move completes, so renaming
			// that method breaks the chain.
			iTween.MoveTo(this.paramsTop.prevMapWidget.gameObject, iTween.Hash(new object[]
			{
				"x",
				this.roadMapDist[num].x,
				"y",
				this.roadMapDist[num].y,
				"islocal",
				true,
				"time",
				SceneDivergenceRoadMap.MapMoveSec,
				"easeType",
				"easeOutExpo",
				"oncomplete",
				"MovedMap",
				"oncompletetarget",
				base.gameObject
			}));
		}
	}

	/// <summary>
	/// Reached from the iTween callback. It fades the previous map's alpha to 0 over
	/// MapAlphaFadeSec and then hands on to MapAlphaFadeOutFinish.
	/// </summary>
	private void MovedMap()
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.paramsTop.prevMapWidget.gameObject, SceneDivergenceRoadMap.MapAlphaFadeSec, 0f);
		EventDelegate.Set(tweenAlpha.onFinished, new EventDelegate.Callback(this.MapAlphaFadeOutFinish));
	}

	/// <summary>
	/// Swaps maps. The current map's alpha is set to 0 before it is activated so it does not flash
	/// fully opaque, then it fades to 1.
	/// </summary>
	private void MapAlphaFadeOutFinish()
	{
		this.paramsTop.prevMapWidget.gameObject.SetActive(false);
		this.paramsTop.nowMapWidget.alpha = 0f;
		this.paramsTop.nowMapWidget.gameObject.SetActive(true);
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.paramsTop.nowMapWidget.gameObject, SceneDivergenceRoadMap.MapAlphaFadeSec, 1f);
		EventDelegate.Set(tweenAlpha.onFinished, new EventDelegate.Callback(this.MapAlphaFadeInFinish));
		this.paramsTop.nowStageAnim.gameObject.SetActive(true);
		this.paramsTop.nowStageAnim.PlayEnd();
	}

	/// <summary>
	/// Last step of the slide. A single selectable stage gets its route-select effect, and the
	/// effect mode ends at Nop, which releases the collision mask.
	/// </summary>
	private void MapAlphaFadeInFinish()
	{
		if (this.isSeletableOne)
		{
			this.PlayEffectMapSelect(this.stageList[0].config, 0);
		}
		this.effectMode = SceneDivergenceRoadMap.EffectMode.Nop;
	}

	/// <summary>
	/// Yellow marks the map centre while a route is selected; white is the idle state restored by
	/// ResetRoadMap.
	/// </summary>
	private void SetMapCenterColor(bool sw)
	{
		if (sw)
		{
			this.paramsTop.mapCenterWidget1.color = this.MAP_CENTER_COLOR_YELLOW;
			this.paramsTop.mapCenterWidget2.color = this.MAP_CENTER_COLOR_YELLOW;
		}
		else
		{
			this.paramsTop.mapCenterWidget1.color = Color.white;
			this.paramsTop.mapCenterWidget2.color = Color.white;
		}
	}

	/// <summary>
	/// Shows or hides every route arrow on the current map. The array is null-checked before use.
	/// </summary>
	private void SetDispMapAnim(bool sw)
	{
		if (this.paramsTop.nextStageAnim != null)
		{
			for (int i = 0; i < this.paramsTop.nextStageAnim.Length; i++)
			{
				this.paramsTop.nextStageAnim[i].gameObject.SetActive(sw);
			}
		}
	}

	/// <summary>
	/// Same as SetDispMapAnim, for the previous map's arrows.
	/// </summary>
	private void SetDispPrevMapAnim(bool sw)
	{
		if (this.paramsTop.prevNextStageAnim != null)
		{
			for (int i = 0; i < this.paramsTop.prevNextStageAnim.Length; i++)
			{
				this.paramsTop.prevNextStageAnim[i].gameObject.SetActive(sw);
			}
		}
	}

	/// <summary>
	/// Callers test for a value above 0, so -1 means "not exactly one stage".
	/// </summary>
	private int GetOneSelectableStageId()
	{
		if (this.stageList != null && this.stageList.Count == 1)
		{
			return this.stageList[0].config.stage.stageId;
		}
		return -1;
	}

	/// <summary>
	/// With an open route the divergence status is refreshed from the server before going to the
	/// league list. A failed request re-enables the back button. A locked route goes straight to
	/// EventList without a request.
	/// </summary>
	private void GotoBackScene()
	{
		if (!SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.isStagesRouteLocked)
		{
			SingletonMono<DivergenceProxy>.instance.RequestGetDivergenceStatus(delegate(HttpCommand commond, object baseDto)
			{
				SingletonMono<DivergenceProxy>.instance.listMode = DivergenceProxy.ListMode.Leagues;
				this.nextSceneName = SceneManager.SceneName.DivergenceList;
				this.isFinish = true;
			}, delegate(HttpResponseError _param)
			{
				this.bBackButtonPressed = false;
			});
		}
		else
		{
			this.nextSceneName = SceneManager.SceneName.EventList;
			this.isFinish = true;
		}
	}

	/// <summary>
	/// bBackButtonPressed blocks repeated presses. It is cleared only when the scene stays open,
	/// either on the branch that returns to the list or when GotoBackScene's request fails.
	/// </summary>
	private void OnBackButtonPressed(object param)
	{
		if (this.bBackButtonPressed)
		{
			return;
		}
		this.bBackButtonPressed = true;
		SceneDivergenceRoadMap.Mode mode = this.mode;
		if (mode != SceneDivergenceRoadMap.Mode.SelectStage)
		{
			// In StartMatch with an auto-selected single stage there is no plate list to return
			// to, so back leaves the scene.
			if (mode == SceneDivergenceRoadMap.Mode.StartMatch)
			{
				if (this.isSeletableOne)
				{
					this.GotoBackScene();
				}
				else
				{
					// Otherwise the route highlight is undone and the plate list comes back with
					// the quit button and back label refreshed.
					this.ResetRoadMap();
					this.paramsTop.nowStageAnim.pointObj.SetActive(true);
					this.selectMyRoad = null;
					this.SetDispMapAnim(false);
					this.paramsTop.nextMatchObj.SetActive(false);
					this.paramsTop.scrollListObj.SetActive(true);
					this.SetupResetButton();
					this.SetFooterBackButtonOnSelectStage();
					this.bBackButtonPressed = false;
					this.mode = SceneDivergenceRoadMap.Mode.SelectStage;
				}
			}
		}
		else
		{
			this.GotoBackScene();
		}
	}

	/// <summary>
	/// Points the shop at the divergence point event and switches to the coin shop scene.
	/// </summary>
	private void OnPointExchangeButtonPressed(object param)
	{
		SingletonMono<ShopProxy>.instance.mode = ShopProxy.Mode.PointExchange;
		SingletonMono<ShopProxy>.instance.pointExchangeTargetEventId = SingletonMono<DivergenceProxy>.instance.GetPointEventId();
		this.nextSceneName = SceneManager.SceneName.ShopCoin;
		this.isFinish = true;
	}

	/// <summary>
	/// Sets the footer back label used while the plate list is shown.
	/// </summary>
	private void SetFooterBackButtonOnSelectStage()
	{
		if (SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.isStagesRouteLocked)
		{
			this.footer.SetBackButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Footer.BackButton", new string[0]));
		}
		else
		{
			this.footer.SetBackButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Footer.BackButton", new string[0]));
		}
	}

	/// <summary>
	/// bQuitPressed stops a second dialog from opening. Both dialog buttons share
	/// OnClickQuitDialog, which tells them apart by the position it receives.
	/// </summary>
	private void OnPressQuitButton(object param)
	{
		if (this.bQuitPressed)
		{
			return;
		}
		this.bQuitPressed = true;
		DialogYesNo.InitParam p = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.RoadMap.Dialog.QuitTitle", new string[0]), SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.RoadMap.Dialog.QuitMessage", new string[0]), new SimpleButtonBase.buttonCallBack(this.OnClickQuitDialog), new SimpleButtonBase.buttonCallBack(this.OnClickQuitDialog), null, null, "Normal", null);
		DialogYesNo.Create(base.gameObject, p);
	}

	/// <summary>
	/// Right confirms: the server reset runs, and on success the dialog closes and the list opens
	/// in difficulty mode. A failed request, or any other button, clears bQuitPressed so the quit
	/// button works again.
	/// </summary>
	private void OnClickQuitDialog(object param)
	{
		switch ((DialogBase.ButtonPosition)param)
		{
		case DialogBase.ButtonPosition.Right:
			SingletonMono<DivergenceProxy>.instance.RequestResetDivergenceStatus(delegate(HttpCommand commond, object baseDto)
			{
				DialogBase.CurrentClose();
				SingletonMono<DivergenceProxy>.instance.listMode = DivergenceProxy.ListMode.Difficulty;
				this.nextSceneName = SceneManager.SceneName.DivergenceList;
				this.isFinish = true;
			}, delegate(HttpResponseError _param)
			{
				this.bQuitPressed = false;
			});
			break;
		case DialogBase.ButtonPosition.Left:
		case DialogBase.ButtonPosition.Center:
		default:
			this.bQuitPressed = false;
			break;
		}
	}

	/// <summary>
	/// Hides an unused slot and nulls its config entry, so that ResetRoadMap and DecideRoadMap skip
	/// it.
	/// </summary>
	private void DispOffRoute(int index)
	{
		this.paramsTop.nextStageObjs[index].SetActive(false);
		this.paramsTop.futureStageObjs[index].SetActive(false);
		this.roadmapMatchStageConfigList[index] = null;
	}

	private void DispOffPrevRoute(int index)
	{
		this.paramsTop.prevNextStageObjs[index].SetActive(false);
		this.paramsTop.prevFutureStageObjs[index].SetActive(false);
		this.prevRoadmapMatchStageConfigList[index] = null;
	}

	/// <summary>
	/// Fills map slot index (0..2) with a stage. rank is the stage's position in the sorted list
	/// and chooses its road icon. stageNo is the current stage number: the slot is labelled
	/// stageNo+1, and its future marker stageNo+2. Example: stageNo 3 gives "4" and "5". A negative
	/// stageNo leaves both labels empty.
	/// </summary>
	private void SetupRoute(int index, SceneDivergenceRoadMap.StageData stageData, int rank, int stageNo)
	{
		DivergenceMatchStageConfig config = stageData.config;
		ConfigDivergenceMatchStage stage = config.stage;
		this.roadmapMatchStageConfigList[index] = config;
		this.paramsTop.nextStageObjs[index].SetActive(true);
		// The "Rock" child is the locked overlay shown over a route that is not open.
		Transform transform = this.paramsTop.nextStageObjs[index].transform.FindChild("Rock");
		Transform dataTr = this.paramsTop.nextStageObjs[index].transform.FindChild("Data");
		UISprite component = dataTr.FindChild("StageIcon").GetComponent<UISprite>();
		component.spriteName = SingletonMono<DivergenceProxy>.instance.GetRoadIconSpriteName(rank);
		SingletonMono<DivergenceProxy>.instance.SetupTicketOrPlayerIcon(stage, dataTr.FindChild("StageItemIcon01").gameObject, dataTr.FindChild("StageItemIcon02").gameObject);
		bool showStageNo = true;
		if (stageNo < 0)
		{
			showStageNo = false;
		}
		if (showStageNo)
		{
			stageNo++;
			dataTr.FindChild("StageAText").GetComponent<UILabel>().text = SceneDivergenceRoadMap.GetStageNoName(stageNo);
		}
		else
		{
			dataTr.FindChild("StageAText").GetComponent<UILabel>().text = string.Empty;
		}
		bool isEntryUnlocked = SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage(stage.stageId);
		if (isEntryUnlocked)
		{
			// A stage unlocked during this visit keeps its rock and gray tint for now.
			// PlayUnlockEffect later removes them using the transform and slot stored here.
			if (stageData.nowUnlocked)
			{
				transform.gameObject.SetActive(true);
				this.SetColorRoute(index, Color.gray);
				stageData.routeUnlockEffect = true;
				stageData.routeRockTop = transform;
				stageData.routeIndex = index;
			}
			else
			{
				transform.gameObject.SetActive(false);
				this.SetColorRoute(index, Color.white);
			}
			this.routeInfoTbl[index].unlocked = true;
		}
		else
		{
			transform.gameObject.SetActive(true);
			this.SetColorRoute(index, Color.gray);
			this.routeInfoTbl[index].unlocked = false;
		}
		// The future marker appears only when the stage names at least one positive next-stage id,
		// meaning the route continues past it.
		if (stage.nextStageId1 > 0 || stage.nextStageId2 > 0 || stage.nextStageId3 > 0 || stage.nextStageId4 > 0 || stage.nextStageId5 > 0 || stage.nextStageId6 > 0)
		{
			this.paramsTop.futureStageObjs[index].SetActive(true);
			if (showStageNo)
			{
				stageNo++;
				this.paramsTop.futureStageObjs[index].transform.FindChild("Data/StageAText").GetComponent<UILabel>().text = SceneDivergenceRoadMap.GetStageNoName(stageNo);
			}
			else
			{
				this.paramsTop.futureStageObjs[index].transform.FindChild("Data/StageAText").GetComponent<UILabel>().text = string.Empty;
			}
		}
		else
		{
			this.paramsTop.futureStageObjs[index].SetActive(false);
		}
	}

	/// <summary>
	/// Same slot setup for the previous map. The lock state comes from
	/// prevStageList[rank].unlocked, taken from the saved history, and no unlock effect or
	/// routeInfoTbl entry is recorded.
	/// </summary>
	private void SetupPrevRoute(int index, SceneDivergenceRoadMap.StageData stageData, int rank, int stageNo)
	{
		DivergenceMatchStageConfig config = stageData.config;
		ConfigDivergenceMatchStage stage = config.stage;
		this.prevRoadmapMatchStageConfigList[index] = config;
		this.paramsTop.prevNextStageObjs[index].SetActive(true);
		Transform transform = this.paramsTop.prevNextStageObjs[index].transform.FindChild("Rock");
		Transform dataTr = this.paramsTop.prevNextStageObjs[index].transform.FindChild("Data");
		UISprite component = dataTr.FindChild("StageIcon").GetComponent<UISprite>();
		component.spriteName = SingletonMono<DivergenceProxy>.instance.GetRoadIconSpriteName(rank);
		SingletonMono<DivergenceProxy>.instance.SetupTicketOrPlayerIcon(stage, dataTr.FindChild("StageItemIcon01").gameObject, dataTr.FindChild("StageItemIcon02").gameObject);
		bool showStageNo = true;
		if (stageNo < 0)
		{
			showStageNo = false;
		}
		if (showStageNo)
		{
			stageNo++;
			dataTr.FindChild("StageAText").GetComponent<UILabel>().text = SceneDivergenceRoadMap.GetStageNoName(stageNo);
		}
		else
		{
			dataTr.FindChild("StageAText").GetComponent<UILabel>().text = string.Empty;
		}
		if (this.prevStageList[rank].unlocked)
		{
			transform.gameObject.SetActive(false);
			this.SetColorPrevRoute(index, Color.white);
		}
		else
		{
			transform.gameObject.SetActive(true);
			this.SetColorPrevRoute(index, Color.gray);
		}
		if (stage.nextStageId1 > 0 || stage.nextStageId2 > 0 || stage.nextStageId3 > 0 || stage.nextStageId4 > 0 || stage.nextStageId5 > 0 || stage.nextStageId6 > 0)
		{
			this.paramsTop.prevFutureStageObjs[index].SetActive(true);
			if (showStageNo)
			{
				stageNo++;
				this.paramsTop.prevFutureStageObjs[index].transform.FindChild("Data/StageAText").GetComponent<UILabel>().text = SceneDivergenceRoadMap.GetStageNoName(stageNo);
			}
			else
			{
				this.paramsTop.prevFutureStageObjs[index].transform.FindChild("Data/StageAText").GetComponent<UILabel>().text = string.Empty;
			}
		}
		else
		{
			this.paramsTop.prevFutureStageObjs[index].SetActive(false);
		}
	}

	/// <summary>
	/// Restores each occupied slot to white when unlocked or gray when locked, clears every
	/// selection and whitens the centre. It does nothing before SetupRoadMap has allocated the
	/// arrays.
	/// </summary>
	private void ResetRoadMap()
	{
		if (this.roadmapMatchStageConfigList == null)
		{
			return;
		}
		for (int i = 0; i < this.roadmapMatchStageConfigList.Length; i++)
		{
			if (this.roadmapMatchStageConfigList[i] != null)
			{
				if (this.routeInfoTbl[i].unlocked)
				{
					this.SetColorRoute(i, Color.white);
				}
				else
				{
					this.SetColorRoute(i, Color.gray);
				}
				this.routeInfoTbl[i].selected = false;
			}
		}
		this.SetMapCenterColor(false);
	}

	/// <summary>
	/// Turns every occupied previous-map slot white. SetupPrevRoadMap calls it before
	/// SetupPrevRoute, which then grays the locked slots again.
	/// </summary>
	private void ResetPrevRoadMap()
	{
		if (this.prevRoadmapMatchStageConfigList == null)
		{
			return;
		}
		for (int i = 0; i < this.prevRoadmapMatchStageConfigList.Length; i++)
		{
			if (this.prevRoadmapMatchStageConfigList[i] != null)
			{
				this.SetColorPrevRoute(i, Color.white);
			}
		}
	}

	/// <summary>
	/// Highlights the matching stage's slot on the previous map and grays all other occupied slots.
	/// </summary>
	private void DecidePrevRoadMap(DivergenceMatchStageConfig matchStageConfig)
	{
		if (this.prevRoadmapMatchStageConfigList == null)
		{
			return;
		}
		for (int i = 0; i < this.prevRoadmapMatchStageConfigList.Length; i++)
		{
			if (this.prevRoadmapMatchStageConfigList[i] != null)
			{
				if (this.prevRoadmapMatchStageConfigList[i].stage.stageId == matchStageConfig.stage.stageId)
				{
					this.SetColorPrevRoute(i, Color.white);
				}
				else
				{
					this.SetColorPrevRoute(i, Color.gray);
				}
			}
		}
	}

	/// <summary>
	/// Marks only the chosen stage's slot as selected and white, and grays every other occupied
	/// slot, unlocked ones included, until ResetRoadMap runs.
	/// </summary>
	private void DecideRoadMap(DivergenceMatchStageConfig matchStageConfig)
	{
		if (this.roadmapMatchStageConfigList == null)
		{
			return;
		}
		for (int i = 0; i < this.roadmapMatchStageConfigList.Length; i++)
		{
			if (this.roadmapMatchStageConfigList[i] != null)
			{
				if (this.roadmapMatchStageConfigList[i].stage.stageId == matchStageConfig.stage.stageId)
				{
					this.SetColorRoute(i, Color.white);
					this.routeInfoTbl[i].selected = true;
				}
				else
				{
					this.SetColorRoute(i, Color.gray);
					this.routeInfoTbl[i].selected = false;
				}
			}
		}
	}

	/// <summary>
	/// Both the next-stage object and the future marker of a slot are tinted through their "Data"
	/// children.
	/// </summary>
	private void SetColorRoute(int index, Color color)
	{
		Transform nextTrans = this.paramsTop.nextStageObjs[index].transform.FindChild("Data");
		Transform futureTrans = this.paramsTop.futureStageObjs[index].transform.FindChild("Data");
		this.coSetColorRoute(nextTrans, futureTrans, color);
	}

	/// <summary>
	/// Every UISprite and UILabel under the next-stage Data is tinted, inactive ones included
	/// because of the true argument. Under the future marker only objects named "Line" are tinted,
	/// so the future stage's label keeps its color.
	/// </summary>
	private void coSetColorRoute(Transform nextTrans, Transform futureTrans, Color color)
	{
		Transform[] componentsInChildren = nextTrans.gameObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UISprite component = componentsInChildren[i].GetComponent<UISprite>();
			UILabel component2 = componentsInChildren[i].GetComponent<UILabel>();
			if (component != null)
			{
				component.color = color;
			}
			if (component2 != null)
			{
				component2.color = color;
			}
		}
		Transform[] componentsInChildren2 = futureTrans.gameObject.GetComponentsInChildren<Transform>(true);
		for (int j = 0; j < componentsInChildren2.Length; j++)
		{
			// The double negative means: only objects named exactly "Line".
			if (!(componentsInChildren2[j].gameObject.name != "Line"))
			{
				UISprite component3 = componentsInChildren2[j].GetComponent<UISprite>();
				UILabel component4 = componentsInChildren2[j].GetComponent<UILabel>();
				if (component3 != null)
				{
					component3.color = color;
				}
				if (component4 != null)
				{
					component4.color = color;
				}
			}
		}
	}

	private void SetColorPrevRoute(int index, Color color)
	{
		Transform nextTrans = this.paramsTop.prevNextStageObjs[index].transform.FindChild("Data");
		Transform futureTrans = this.paramsTop.prevFutureStageObjs[index].transform.FindChild("Data");
		this.coSetColorRoute(nextTrans, futureTrans, color);
	}

	/// <summary>
	/// -1 and -2 yield an empty string; any other number is formatted into the localized stage
	/// title.
	/// </summary>
	private static string GetStageNoName(int no)
	{
		if (no == -1)
		{
			return string.Empty;
		}
		if (no != -2)
		{
			return SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.RoadMap.Stage.Title", new string[]
			{
				no.ToString()
			});
		}
		return string.Empty;
	}

	/// <summary>
	/// Lays out the previous map for the step before the current one. Its centre label shows
	/// nowStageNo-1. Example: nowStageNo 3 gives "2", while nowStageNo 1 drops to 0 and shows the
	/// start-point text. Negative values also show the start point and leave the route labels
	/// blank.
	/// </summary>
	private void SetupPrevRoadMap()
	{
		this.prevRoadmapMatchStageConfigList = new DivergenceMatchStageConfig[this.paramsTop.prevNextStageObjs.Length];
		int num = this.nowStageNo;
		if (num > 0)
		{
			num--;
		}
		if (num > 0)
		{
			this.paramsTop.prevNowStageLabel.text = SceneDivergenceRoadMap.GetStageNoName(num);
		}
		else
		{
			this.paramsTop.prevNowStageLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.RoadMap.StartPoint", new string[0]);
		}
		this.ResetPrevRoadMap();
		// Slot layout: one stage goes to the centre slot 1, two stages go to the outer slots 0 and
		// 2, and three or more fill slots 0..2, with stages past the third not drawn.
		switch (this.prevStageList.Count)
		{
		case 1:
			this.DispOffPrevRoute(0);
			this.SetupPrevRoute(1, this.prevStageList[0], 0, num);
			this.DispOffPrevRoute(2);
			break;
		case 2:
			this.SetupPrevRoute(0, this.prevStageList[0], 0, num);
			this.DispOffPrevRoute(1);
			this.SetupPrevRoute(2, this.prevStageList[1], 1, num);
			break;
		default:
			this.SetupPrevRoute(0, this.prevStageList[0], 0, num);
			this.SetupPrevRoute(1, this.prevStageList[1], 1, num);
			this.SetupPrevRoute(2, this.prevStageList[2], 2, num);
			break;
		}
		// The previous map's centre marker shows no stage or item icons.
		this.paramsTop.prevNowStageObj.transform.FindChild("StageIcon").gameObject.SetActive(false);
		this.paramsTop.prevNowStageObj.transform.FindChild("StageItemIcon01").gameObject.SetActive(false);
		this.paramsTop.prevNowStageObj.transform.FindChild("StageItemIcon02").gameObject.SetActive(false);
	}

	/// <summary>
	/// Allocates the per-slot arrays to match nextStageObjs, so these must exist before any route
	/// coloring. Labels follow nowStageNo: -1 blanks both, -2 shows the endless text, and any other
	/// value shows the total depth plus the current stage, or the start point when there is no
	/// current stage or the number is 0.
	/// </summary>
	private void SetupRoadMap()
	{
		DivergenceMatchStageConfig matchStageConfigCurrentStage = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigCurrentStage();
		this.roadmapMatchStageConfigList = new DivergenceMatchStageConfig[this.paramsTop.nextStageObjs.Length];
		this.routeInfoTbl = new SceneDivergenceRoadMap.RouteInfo[this.paramsTop.nextStageObjs.Length];
		for (int i = 0; i < this.routeInfoTbl.Length; i++)
		{
			this.routeInfoTbl[i] = new SceneDivergenceRoadMap.RouteInfo();
		}
		int num = this.nowStageNo;
		switch (num)
		{
		default:
			this.paramsTop.allStageLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.RoadMap.Stage.All", new string[]
			{
				SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.depth.ToString()
			});
			if (matchStageConfigCurrentStage != null && num > 0)
			{
				this.paramsTop.nowStageLabel.text = SceneDivergenceRoadMap.GetStageNoName(num);
			}
			else
			{
				this.paramsTop.nowStageLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.RoadMap.StartPoint", new string[0]);
			}
			break;
		case -1:
			this.paramsTop.allStageLabel.text = string.Empty;
			this.paramsTop.nowStageLabel.text = string.Empty;
			break;
		case -2:
			this.paramsTop.allStageLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.RoadMap.Stage.Endless", new string[0]);
			this.paramsTop.nowStageLabel.text = string.Empty;
			break;
		}
		this.ResetRoadMap();
		// Same slot layout as SetupPrevRoadMap: one stage in the centre, two in the outer slots,
		// or up to three in order. With no stages all slots are hidden.
		switch (this.stageList.Count)
		{
		case 0:
			this.DispOffRoute(0);
			this.DispOffRoute(1);
			this.DispOffRoute(2);
			break;
		case 1:
			this.DispOffRoute(0);
			this.SetupRoute(1, this.stageList[0], 0, num);
			this.DispOffRoute(2);
			break;
		case 2:
			this.SetupRoute(0, this.stageList[0], 0, num);
			this.DispOffRoute(1);
			this.SetupRoute(2, this.stageList[1], 1, num);
			break;
		default:
			this.SetupRoute(0, this.stageList[0], 0, num);
			this.SetupRoute(1, this.stageList[1], 1, num);
			this.SetupRoute(2, this.stageList[2], 2, num);
			break;
		}
		// bDispReplay is computed in SetupPlates, so SetupPlates must run before this method. When
		// a replay is offered, the centre marker shows the current stage's icons.
		if (this.bDispReplay)
		{
			this.paramsTop.nowStageObj.transform.FindChild("StageIcon").gameObject.SetActive(true);
			SingletonMono<DivergenceProxy>.instance.SetupTicketOrPlayerIcon(matchStageConfigCurrentStage.stage, this.paramsTop.nowStageObj.transform.FindChild("StageItemIcon01").gameObject, this.paramsTop.nowStageObj.transform.FindChild("StageItemIcon02").gameObject);
		}
		else
		{
			this.paramsTop.nowStageObj.transform.FindChild("StageIcon").gameObject.SetActive(false);
			this.paramsTop.nowStageObj.transform.FindChild("StageItemIcon01").gameObject.SetActive(false);
			this.paramsTop.nowStageObj.transform.FindChild("StageItemIcon02").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sorts ascending by widgetId, then by stageId for equal widgetIds, using plain subtraction.
	/// </summary>
	private int CompareByWidgetId(SceneDivergenceRoadMap.StageData a, SceneDivergenceRoadMap.StageData b)
	{
		int num = a.config.stage.widgetId - b.config.stage.widgetId;
		if (num == 0)
		{
			num = a.config.stage.stageId - b.config.stage.stageId;
		}
		return num;
	}

	/// <summary>
	/// Called by the infinite scroll view for each item number. The item at replayIndex is the
	/// replay plate: it is built from the current stage with index -1 and the remaining replay
	/// count. Every other item maps to stageList[itemNumber], and its widget is kept for
	/// PlayUnlockEffect. Example: 2 stages plus a replay give items 0 and 1 from the list and item
	/// 2 as the replay.
	/// </summary>
	private void OnLoadItemPlate(GameObject parent, int itemNumber)
	{
		GameObject original = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneDivergenceRoadMap/WidgetRoadMapPlate.prefab");
		GameObject gameObject = NGUITools.AddChild(parent, original);
		gameObject.AddComponent<InfiniteItemData>().index = itemNumber;
		int num = itemNumber;
		if (this.bDispReplay && this.replayIndex == num)
		{
			DivergenceMatchStageConfig matchStageConfigCurrentStage = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigCurrentStage();
			WidgetRoadMapPlate component = gameObject.GetComponent<WidgetRoadMapPlate>();
			WidgetRoadMapPlate.Options options = new WidgetRoadMapPlate.Options();
			options.id = matchStageConfigCurrentStage.stage.stageId;
			options.index = -1;
			options.callbackFunc = new SimpleButtonBase.buttonCallBack(this.OnCheckedWidget);
			options.matchStageConfig = matchStageConfigCurrentStage;
			options.changeLockCallback = new SimpleButtonBase.buttonCallBack(this.ChangeLockWidget);
			options.retryRemain = SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.remainingReplayCount;
			component.Setup(options);
		}
		else
		{
			DivergenceMatchStageConfig config = this.stageList[num].config;
			WidgetRoadMapPlate component2 = gameObject.GetComponent<WidgetRoadMapPlate>();
			WidgetRoadMapPlate.Options options2 = new WidgetRoadMapPlate.Options();
			options2.id = config.stage.stageId;
			options2.index = num;
			options2.callbackFunc = new SimpleButtonBase.buttonCallBack(this.OnCheckedWidget);
			options2.matchStageConfig = config;
			options2.nowUnlocked = this.stageList[num].nowUnlocked;
			options2.changeLockCallback = new SimpleButtonBase.buttonCallBack(this.ChangeLockWidget);
			component2.Setup(options2);
			this.stageList[num].plateWidget = component2;
		}
	}

	/// <summary>
	/// A plate reporting a lock change recolors the route slot with the same index and updates that
	/// slot's selected flag.
	/// </summary>
	private void ChangeLockWidget(object param)
	{
		WidgetRoadMapPlate widgetRoadMapPlate = (WidgetRoadMapPlate)param;
		if (widgetRoadMapPlate.unlocked)
		{
			this.SetColorRoute(widgetRoadMapPlate.options.index, Color.white);
			this.routeInfoTbl[widgetRoadMapPlate.options.index].selected = true;
		}
		else
		{
			this.SetColorRoute(widgetRoadMapPlate.options.index, Color.gray);
			this.routeInfoTbl[widgetRoadMapPlate.options.index].selected = false;
		}
	}

	/// <summary>
	/// Decides whether the replay plate is offered. After a replay it is offered only when no
	/// listed stage is entry-unlocked. Otherwise it is offered when the list is empty, or when some
	/// locked stage has a follow-corp, follow-region or follow-player condition. Example: two
	/// stages, one locked with a FollowPlayer condition, gives true.
	/// </summary>
	private bool CalcRetryStageOnCanReplay()
	{
		bool result;
		if (this.IsReplayed())
		{
			bool anyEntryUnlocked = false;
			for (int i = 0; i < this.stageList.Count; i++)
			{
				if (SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage(this.stageList[i].config.stage.stageId))
				{
					anyEntryUnlocked = true;
					break;
				}
			}
			if (anyEntryUnlocked)
			{
				result = false;
			}
			else
			{
				result = true;
			}
		}
		else
		{
			result = false;
			if (this.stageList == null || this.stageList.Count <= 0)
			{
				result = true;
			}
			else
			{
				for (int j = 0; j < this.stageList.Count; j++)
				{
					if (!SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage(this.stageList[j].config.stage.stageId))
					{
						if (this.stageList[j].config.unlockConditions != null)
						{
							for (int k = 0; k < this.stageList[j].config.unlockConditions.Count; k++)
							{
								// Only the three follow condition types set the result; any other
								// type leaves it false, and the loops stop at the first match.
								switch (this.stageList[j].config.unlockConditions[k].conditionType)
								{
								case ConfigDivergenceConditionType.FollowCorp:
								case ConfigDivergenceConditionType.FollowRegion:
								case ConfigDivergenceConditionType.FollowPlayer:
									result = true;
									break;
								}
								if (result)
								{
									break;
								}
							}
						}
						if (result)
						{
							break;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The replay plate is possible only when the server allows a replay of the current stage. It
	/// is appended after the list, so replayIndex equals stageList.Count, or -1 when there is no
	/// replay plate.
	/// </summary>
	private void SetupPlates()
	{
		if (SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.canReplayCurrentStage)
		{
			this.bDispReplay = this.CalcRetryStageOnCanReplay();
		}
		else
		{
			this.bDispReplay = false;
		}
		WidgetCommonScrollView.Options options = default(WidgetCommonScrollView.Options);
		if (this.bDispReplay)
		{
			this.replayIndex = this.stageList.Count;
			options.NumItems = this.stageList.Count + 1;
		}
		else
		{
			this.replayIndex = -1;
			options.NumItems = this.stageList.Count;
		}
		options.OnLoadItem = new InfiniteScrollView.OnLoadItemDelegate(this.OnLoadItemPlate);
		options.viewArea = 100000f;
		WidgetCommonScrollView.Create(this.paramsTop.plateTopObj.GetComponent<WidgetCommonScrollViewHelper>(), options);
	}

	/// <summary>
	/// bCheckedWidget ignores further plate taps until ChangeNextMatch clears it. The chosen stage
	/// id is stored in NowSelectedInfo, where OnPressMatch reads it back.
	/// </summary>
	private void OnCheckedWidget(object param)
	{
		if (this.bCheckedWidget)
		{
			return;
		}
		this.bCheckedWidget = true;
		WidgetRoadMapPlate widgetRoadMapPlate = (WidgetRoadMapPlate)param;
		DivergenceMatchStageConfig matchStageConfig = widgetRoadMapPlate.options.matchStageConfig;
		SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId = matchStageConfig.stage.stageId;
		this.ChangeNextMatch(matchStageConfig, widgetRoadMapPlate.options.index);
		this.DecideRoadMap(matchStageConfig);
		this.PlayEffectMapSelect(matchStageConfig, widgetRoadMapPlate.options.index);
	}

	/// <summary>
	/// Maps a list index to a slot on the previous map using the same layout as SetupPrevRoadMap.
	/// Example: with 2 stages, index 1 becomes slot 2. That slot's arrow is shown at its end frame
	/// and the others are hidden. The slot is returned for the map slide; -1 hides all arrows and
	/// returns -1.
	/// </summary>
	private int PlayPrevEndEffectMapSelect(DivergenceMatchStageConfig matchStageConfig, int index)
	{
		if (index == -1)
		{
			this.SetDispPrevMapAnim(false);
			return -1;
		}
		int num = 0;
		switch (this.prevStageList.Count)
		{
		case 1:
			num = 1;
			break;
		case 2:
			if (index == 0)
			{
				num = 0;
			}
			else if (index == 1)
			{
				num = 2;
			}
			break;
		default:
			num = index;
			break;
		}
		for (int i = 0; i < this.paramsTop.prevNextStageAnim.Length; i++)
		{
			if (i == num)
			{
				this.paramsTop.prevNowStageAnim.pointObj.SetActive(false);
				this.selectMyRoad = this.paramsTop.prevNextStageAnim[i];
				this.selectMyRoad.gameObject.SetActive(true);
				this.selectMyRoad.PlayEnd();
			}
			else
			{
				this.paramsTop.prevNextStageAnim[i].gameObject.SetActive(false);
			}
		}
		return num;
	}

	/// <summary>
	/// Same slot mapping for the current map, shown at the end frame. Index -1, the replay case,
	/// shows the now-stage point in place of any arrow.
	/// </summary>
	private void PlayEndEffectMapSelect(DivergenceMatchStageConfig matchStageConfig, int index)
	{
		if (index == -1)
		{
			this.paramsTop.nowStageAnim.pointObj.SetActive(true);
			this.SetDispMapAnim(false);
			return;
		}
		int num = 0;
		switch (this.stageList.Count)
		{
		case 1:
			num = 1;
			break;
		case 2:
			if (index == 0)
			{
				num = 0;
			}
			else if (index == 1)
			{
				num = 2;
			}
			break;
		default:
			num = index;
			break;
		}
		for (int i = 0; i < this.paramsTop.nextStageAnim.Length; i++)
		{
			if (i == num)
			{
				this.paramsTop.nowStageAnim.pointObj.SetActive(false);
				this.selectMyRoad = this.paramsTop.nextStageAnim[i];
				this.selectMyRoad.gameObject.SetActive(true);
				this.selectMyRoad.PlayEnd();
			}
			else
			{
				this.paramsTop.nextStageAnim[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Plays the "Go" animation on the chosen slot's arrow, turns the centre yellow and enters
	/// MapSelect, which UpdateScene ends when the arrow finishes. Index -1 does nothing.
	/// </summary>
	private void PlayEffectMapSelect(DivergenceMatchStageConfig matchStageConfig, int index)
	{
		if (index == -1)
		{
			return;
		}
		int num = 0;
		switch (this.stageList.Count)
		{
		case 1:
			num = 1;
			break;
		case 2:
			if (index == 0)
			{
				num = 0;
			}
			else if (index == 1)
			{
				num = 2;
			}
			break;
		default:
			num = index;
			break;
		}
		for (int i = 0; i < this.paramsTop.nextStageAnim.Length; i++)
		{
			if (i == num)
			{
				this.paramsTop.nowStageAnim.pointObj.SetActive(false);
				this.selectMyRoad = this.paramsTop.nextStageAnim[i];
				this.selectMyRoad.PlayGo();
				this.SetMapCenterColor(true);
				this.selectMyRoad.gameObject.SetActive(true);
				// The light point is hidden first and re-enabled shortly after through Invoke.
				Transform transform = this.selectMyRoad.gameObject.transform.FindChild("MyRoadLightPoint");
				if (transform != null)
				{
					transform.gameObject.SetActive(false);
				}
				// Invoke finds the method by its name string, so renaming
				// delaySelectMyRoadLightPointActive silently stops the light point from returning.
				base.Invoke("delaySelectMyRoadLightPointActive", 0.034f);
				this.effectMode = SceneDivergenceRoadMap.EffectMode.MapSelect;
			}
			else
			{
				this.paramsTop.nextStageAnim[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// selectMyRoad can be null by now, because the back button clears it.
	/// </summary>
	private void delaySelectMyRoadLightPointActive()
	{
		if (this.selectMyRoad != null)
		{
			Transform transform = this.selectMyRoad.gameObject.transform.FindChild("MyRoadLightPoint");
			if (transform != null)
			{
				transform.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Swaps the plate list for the panel of the given stage. A rematch or an unlocked stage shows
	/// its description and enables the start button. Otherwise up to MAX_COND_NUM unlock conditions
	/// are listed and the button is disabled. The method ends in StartMatch mode with plate taps
	/// allowed again.
	/// </summary>
	private void ChangeNextMatch(DivergenceMatchStageConfig matchStageConfig, int index)
	{
		ConfigDivergenceMatchStage stage = matchStageConfig.stage;
		this.paramsTop.scrollListObj.SetActive(false);
		this.paramsTop.nextMatchObj.SetActive(true);
		bool isRematch = false;
		DivergenceMatchStageConfig matchStageConfigCurrentStage = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigCurrentStage();
		// isRematch marks a rematch of the current stage. The rematch badge replaces the road icon.
		if (matchStageConfigCurrentStage != null && matchStageConfigCurrentStage.stage.stageId == stage.stageId)
		{
			isRematch = true;
		}
		SimpleSpriteButton orCreate = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.paramsTop.matchStartButtonObj, new SimpleButtonBase.buttonCallBack(this.OnPressMatch), null);
		int requiredStaminaPoints = matchStageConfig.stage.requiredStaminaPoints;
		this.paramsTop.matchCostLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Quest.League.RecoveryItemNum", new string[]
		{
			requiredStaminaPoints.ToString()
		});
		bool isEntryUnlocked = SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage(stage.stageId);
		if (isRematch || isEntryUnlocked)
		{
			for (int i = 0; i < this.paramsTop.conditionObjs.Length; i++)
			{
				this.paramsTop.conditionObjs[i].SetActive(false);
				this.paramsTop.conditionIcons[i].gameObject.SetActive(false);
			}
			this.paramsTop.matchDescriptionLabel.gameObject.SetActive(true);
			this.SetTitleText(this.paramsTop.matchDescriptionLabel, stage.opponentDescription, stage.opponentDescriptionFontSize.ToString());
			orCreate.SetEnable(true, false, false);
		}
		else
		{
			if (matchStageConfig.unlockConditions != null && matchStageConfig.unlockConditions.Count > 0)
			{
				// Stops at whichever is smaller, MAX_COND_NUM (2) or the number of condition slots
				// in the UI; any further conditions are not shown.
				for (int j = 0; j < SceneDivergenceRoadMap.MAX_COND_NUM; j++)
				{
					if (j >= this.paramsTop.conditionObjs.Length)
					{
						break;
					}
					if (j >= matchStageConfig.unlockConditions.Count)
					{
						this.paramsTop.conditionObjs[j].SetActive(false);
						this.paramsTop.conditionIcons[j].gameObject.SetActive(false);
					}
					else
					{
						this.paramsTop.conditionObjs[j].SetActive(true);
						this.paramsTop.conditionIcons[j].gameObject.SetActive(true);
						this.paramsTop.conditionLabels[j].text = matchStageConfig.unlockConditions[j].description;
					}
				}
			}
			this.paramsTop.matchDescriptionLabel.gameObject.SetActive(false);
			orCreate.SetEnable(false, false, false);
		}
		this.SetTitleText(this.paramsTop.matchTitleLabel, stage.titleText, stage.titleFontSize);
		int widgetType = stage.widgetType;
		// widgetType 1 puts the subtitle into the rank label and hides the sub-text; every other
		// type shows it as a sized subtitle and hides the rank label.
		if (widgetType != 0)
		{
			if (widgetType == 1)
			{
				this.paramsTop.matchRoadRankLabel.text = stage.subtitleText;
				this.paramsTop.matchSubTextObj.SetActive(false);
			}
			else
			{
				this.SetTitleText(this.paramsTop.matchSubTitleLabel, stage.subtitleText, stage.subtitleFontSize.ToString());
				this.paramsTop.matchRoadRankLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			this.SetTitleText(this.paramsTop.matchSubTitleLabel, stage.subtitleText, stage.subtitleFontSize.ToString());
			this.paramsTop.matchRoadRankLabel.gameObject.SetActive(false);
		}
		if (isRematch)
		{
			this.paramsTop.matchRematchObj.SetActive(true);
			this.paramsTop.matchRoadIconSprite.gameObject.SetActive(false);
		}
		else
		{
			this.paramsTop.matchRematchObj.SetActive(false);
			this.paramsTop.matchRoadIconSprite.gameObject.SetActive(true);
			this.paramsTop.matchRoadIconSprite.spriteName = SingletonMono<DivergenceProxy>.instance.GetRoadIconSpriteName(index);
		}
		SingletonMono<DivergenceProxy>.instance.SetupTicketOrPlayerIcon(stage, this.paramsTop.matchTicketIconObj, this.paramsTop.matchPlayerIconObj);
		ChallengeMatchHeadCoach challengeMatchHeadCoach = this.paramsTop.challengeMatchHeadCoach;
		ChallengeMatchHeadCoach.InitParam initParam = new ChallengeMatchHeadCoach.InitParam();
		initParam.opponent = matchStageConfig.opponent;
		challengeMatchHeadCoach.Setup(initParam);
		this.bCheckedWidget = false;
		this.footer.SetBackButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Footer.BackButton", new string[0]));
		this.mode = SceneDivergenceRoadMap.Mode.StartMatch;
	}

	/// <summary>
	/// Resolves the chosen stage the same way SetupWidgets does: tier configs first, then the
	/// current tier when a replay is allowed. If neither gives a config it does nothing. Otherwise
	/// the selection is copied into DivergenceProxy and MatchProxy and the scene moves to
	/// MatchSetting. isFinish stops a second press from repeating this.
	/// </summary>
	private void OnPressMatch(object param)
	{
		if (this.isFinish)
		{
			return;
		}
		DivergenceMatchStageConfig divergenceMatchStageConfig = SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchStageConfigById(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId);
		if (divergenceMatchStageConfig == null && SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.canReplayCurrentStage)
		{
			divergenceMatchStageConfig = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigFromCurrentTierByStageId(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId);
		}
		if (divergenceMatchStageConfig == null)
		{
			return;
		}
		SingletonMono<DivergenceProxy>.instance.selectedMatchStageConfig = divergenceMatchStageConfig;
		SingletonMono<MatchProxy>.instance.divergenceEventId = SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId;
		SingletonMono<MatchProxy>.instance.divergenceStageId = SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId;
		SingletonMono<MatchProxy>.instance.divergenceOpponent = divergenceMatchStageConfig.opponent;
		SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Divergence;
		this.nextSceneName = SceneManager.SceneName.MatchSetting;
		this.isFinish = true;
	}

	/// <summary>
	/// Reads the newly unlocked managers from the last match result and clears EndMatchOutDto, so
	/// the dialog is shown only once and not again on re-entry.
	/// </summary>
	private void CheckUnlockedManager()
	{
		EndDivergenceMatchOuput endDivergenceMatchOuput = SingletonMono<MatchProxy>.instance.EndMatchOutDto as EndDivergenceMatchOuput;
		if (endDivergenceMatchOuput != null && endDivergenceMatchOuput.unlockedKadaiManagers != null && endDivergenceMatchOuput.unlockedKadaiManagers.Count > 0)
		{
			this.unlockedKadaiManagers = endDivergenceMatchOuput.unlockedKadaiManagers;
			SingletonMono<MatchProxy>.instance.EndMatchOutDto = null;
			this.bShowUnlockedManagerDialog = true;
		}
		else
		{
			this.bShowUnlockedManagerDialog = false;
		}
	}

	/// <summary>
	/// Two-button list dialog, 720 wide, listing the unlocked managers; both buttons report to
	/// OnUnlockKadaiManagerDialogPressed.
	/// </summary>
	private void ShowUnlockedKadaiManagers(List<int> unlockedKadaiManagers)
	{
		ListDialog.InitParam p = ListDialog.InitParam.Create(DialogBase.ButtonType.Two, new Vector2(720f, ListDialog.InitParam.defaultSize.y), SingletonMono<LocalizationProxy>.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachTitle", new string[0]), null, SingletonMono<LocalizationProxy>.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachChange", new string[0]), SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok", new string[0]), SingletonMono<LocalizationProxy>.instance.GetKey("Common.Next", new string[0]), new SimpleButtonBase.buttonCallBack(this.OnUnlockKadaiManagerDialogPressed), null, "Normal", null);
		CoachListDialog.Create(base.gameObject, p, unlockedKadaiManagers);
	}

	/// <summary>
	/// Left closes the dialog and opens the head coach list. Any other position just closes it and
	/// stays on the map.
	/// </summary>
	private void OnUnlockKadaiManagerDialogPressed(object param)
	{
		switch ((DialogBase.ButtonPosition)param)
		{
		case DialogBase.ButtonPosition.Left:
			DialogBase.currentDialog.Close(new SimpleButtonBase.buttonCallBack(this.OnFinishUnlockKadaiDialogCoaches));
			break;
		case DialogBase.ButtonPosition.Center:
		case DialogBase.ButtonPosition.Right:
		default:
			DialogBase.currentDialog.Close(new SimpleButtonBase.buttonCallBack(this.OnFinishUnlockKadaiDialogNext));
			break;
		}
	}

	private void OnFinishUnlockKadaiDialogCoaches(object param)
	{
		this.nextSceneName = SceneManager.SceneName.HeadCoachList;
		this.isFinish = true;
	}

	/// <summary>
	/// Closing with "next" leaves the scene as it is.
	/// </summary>
	private void OnFinishUnlockKadaiDialogNext(object param)
	{
	}

	/// <summary>
	/// Runs every frame. It advances the effect state machine and shows the pending manager dialog
	/// once effects are idle; returning isFinish lets FinishScene switch scenes.
	/// </summary>
	protected override bool UpdateScene()
	{
		switch (this.effectMode)
		{
		// The countdown starts only after the scene has faded in. After WAIT_UNLOCK_SEC (1 s) the
		// unlock effect plays and the mode chosen in SetupWidgets takes over: MoveMap starts the
		// map slide and MapIn starts the now-stage "Go" animation.
		case SceneDivergenceRoadMap.EffectMode.WaitUnlock:
			if (this.finishedFadeIn)
			{
				this.waitUnlockCount -= Time.deltaTime;
				if (this.waitUnlockCount <= 0f)
				{
					this.PlayUnlockEffect();
					this.effectMode = this.nextEffectMode;
					switch (this.effectMode)
					{
					case SceneDivergenceRoadMap.EffectMode.MoveMap:
						this.SetupPrevMatch();
						break;
					case SceneDivergenceRoadMap.EffectMode.MapIn:
						this.paramsTop.nowStageAnim.PlayGo();
						break;
					}
				}
			}
			break;
		// Waits for the now-stage animation to end, then auto-selects a single stage and goes
		// idle.
		case SceneDivergenceRoadMap.EffectMode.MoveMap:
			if (this.paramsTop.nowStageAnim.IsEndAnimation)
			{
				if (this.isSeletableOne)
				{
					this.PlayEffectMapSelect(this.stageList[0].config, 0);
				}
				this.effectMode = SceneDivergenceRoadMap.EffectMode.Nop;
			}
			break;
		// Idle once the selected route arrow's animation has ended.
		case SceneDivergenceRoadMap.EffectMode.MapSelect:
			if (this.selectMyRoad.IsEndAnimation)
			{
				this.effectMode = SceneDivergenceRoadMap.EffectMode.Nop;
			}
			break;
		// Same as MoveMap: when the intro animation ends, a single stage is auto-selected and the
		// effect goes idle.
		case SceneDivergenceRoadMap.EffectMode.MapIn:
			if (this.paramsTop.nowStageAnim.IsEndAnimation)
			{
				if (this.isSeletableOne)
				{
					this.PlayEffectMapSelect(this.stageList[0].config, 0);
				}
				this.effectMode = SceneDivergenceRoadMap.EffectMode.Nop;
			}
			break;
		// The manager dialog waits until no effect is running, and the flag ensures it opens only
		// once.
		case SceneDivergenceRoadMap.EffectMode.Nop:
			if (this.bShowUnlockedManagerDialog)
			{
				this.ShowUnlockedKadaiManagers(this.unlockedKadaiManagers);
				this.bShowUnlockedManagerDialog = false;
			}
			break;
		}
		switch (this.mode)
		{
		case SceneDivergenceRoadMap.Mode.Init:
			break;
		case SceneDivergenceRoadMap.Mode.SelectStage:
			break;
		case SceneDivergenceRoadMap.Mode.StartMatch:
			break;
		case SceneDivergenceRoadMap.Mode.End:
			break;
		}
		return this.isFinish;
	}

	protected override void FinishScene()
	{
		SingletonMono<SceneManager>.instance.ChangeScene(this.nextSceneName, true);
	}

	/// <summary>
	/// Tells each built plate that the fade-in has finished, passing whether it was just unlocked.
	/// Routes marked during SetupRoute lose their rock overlay and turn white.
	/// </summary>
	private void PlayUnlockEffect()
	{
		if (this.stageList != null)
		{
			for (int i = 0; i < this.stageList.Count; i++)
			{
				if (this.stageList[i].plateWidget != null)
				{
					this.stageList[i].plateWidget.FinishedFadeIn(this.stageList[i].nowUnlocked);
				}
				if (this.stageList[i].routeUnlockEffect)
				{
					this.stageList[i].routeRockTop.gameObject.SetActive(false);
					this.SetColorRoute(this.stageList[i].routeIndex, Color.white);
					this.routeInfoTbl[i].unlocked = true;
				}
			}
		}
	}

	/// <summary>
	/// Unblocks the WaitUnlock countdown in UpdateScene.
	/// </summary>
	protected override void FinishedFadeInScene()
	{
		this.finishedFadeIn = true;
	}

	/// <summary>
	/// Initialization counts as complete once the banners are ready and SetupWidgets has run.
	/// </summary>
	protected override bool IsFinishInitScene()
	{
		return this.bPrepEnd;
	}

	/// <summary>
	/// Sets the wrapped text, then applies a font size parsed from size. If the result is below 5,
	/// the label's previous size is restored. Example: a result of 3 reverts to the old size.
	/// </summary>
	private void SetTitleText(UILabel uiLabel, string text, string size)
	{
		uiLabel.SetLineEndWrapText(text);
		int fontSize = uiLabel.fontSize;
		int num = CommonUtils.SetUILabelFontSizeFromString(uiLabel, size);
		if (num < 5)
		{
			uiLabel.fontSize = fontSize;
		}
	}

	/// <summary>
	/// Local positions that the previous map slides to, indexed by the slot number returned from
	/// PlayPrevEndEffectMapSelect.
	/// </summary>
	public Vector3[] roadMapDist = new Vector3[]
	{
		new Vector3(-145f, 192f, 0f),
		new Vector3(-145f, 280f, 0f),
		new Vector3(-145f, 368f, 0f)
	};

	/// <summary>
	/// Seconds the previous map takes to slide.
	/// </summary>
	private const float MapMoveSec = 2f;

	/// <summary>
	/// Seconds for each of the fade-out and fade-in between the maps.
	/// </summary>
	private const float MapAlphaFadeSec = 0.3f;

	private bool bPrepEnd;

	private SceneDivergenceRoadMap.Mode mode;

	private GameObject ui;

	private ParamsDivergenceRoadMap paramsTop;

	private WidgetCommonFooter footer;

	/// <summary>
	/// True when the replay plate is appended to the list; set in SetupPlates.
	/// </summary>
	private bool bDispReplay;

	/// <summary>
	/// Scroll item number of the replay plate, or -1 when there is none.
	/// </summary>
	private int replayIndex;

	/// <summary>
	/// Current stage number from the proxy; -1 and -2 select blank or endless labels.
	/// </summary>
	private int nowStageNo;

	/// <summary>
	/// True when exactly one stage exists and no replay plate is shown, so the stage is chosen
	/// without the list.
	/// </summary>
	private bool isSeletableOne;

	private bool bShowUnlockedManagerDialog;

	private List<int> unlockedKadaiManagers;

	/// <summary>
	/// Stages of the current tier, sorted by widgetId and stageId; the indexes are shared by plates
	/// and map slots.
	/// </summary>
	private List<SceneDivergenceRoadMap.StageData> stageList;

	/// <summary>
	/// Stages drawn on the previous map during the slide transition.
	/// </summary>
	private List<SceneDivergenceRoadMap.StageData> prevStageList;

	private SceneDivergenceRoadMap.EffectMode _effectMode;

	/// <summary>
	/// Effect mode to enter once the unlock wait ends.
	/// </summary>
	private SceneDivergenceRoadMap.EffectMode nextEffectMode;

	private const float WAIT_UNLOCK_SEC = 1f;

	/// <summary>
	/// Seconds left before the unlock effect plays; counted down only after the fade-in.
	/// </summary>
	private float waitUnlockCount = SceneDivergenceRoadMap.WAIT_UNLOCK_SEC;

	private bool finishedFadeIn;

	private bool bBackButtonPressed;

	private bool bQuitPressed;

	/// <summary>
	/// Lock and selection state per current-map slot, parallel to roadmapMatchStageConfigList.
	/// </summary>
	private SceneDivergenceRoadMap.RouteInfo[] routeInfoTbl;

	/// <summary>
	/// Stage config shown in each current-map slot; null marks a hidden slot.
	/// </summary>
	private DivergenceMatchStageConfig[] roadmapMatchStageConfigList;

	/// <summary>
	/// Stage config shown in each previous-map slot; null marks a hidden slot.
	/// </summary>
	private DivergenceMatchStageConfig[] prevRoadmapMatchStageConfigList;

	/// <summary>
	/// Guard against handling a second plate tap before ChangeNextMatch finishes.
	/// </summary>
	private bool bCheckedWidget;

	/// <summary>
	/// Route arrow animation currently chosen.
	/// </summary>
	private UIAnimDivergenceMyRoad selectMyRoad;

	/// <summary>
	/// Centre tint used while a route is selected.
	/// </summary>
	private Color MAP_CENTER_COLOR_YELLOW = new Color(0.91764706f, 0.91764706f, 0f, 1f);

	/// <summary>
	/// Most unlock conditions listed in the match panel.
	/// </summary>
	private const int MAX_COND_NUM = 2;

	/// <summary>
	/// Every assignment also drives the menu collision mask: input is blocked in any mode but Nop
	/// and released on Nop.
	/// </summary>
	private SceneDivergenceRoadMap.EffectMode effectMode
	{
		get
		{
			return this._effectMode;
		}
		set
		{
			SceneDivergenceRoadMap.EffectMode effectMode = value;
			if (effectMode != SceneDivergenceRoadMap.EffectMode.Nop)
			{
				SingletonMono<MenuCollisionMask>.instance.On();
			}
			else
			{
				SingletonMono<MenuCollisionMask>.instance.Off();
			}
			this._effectMode = value;
		}
	}

	/// <summary>
	/// Only SelectStage and StartMatch change what the back button does.
	/// </summary>
	private enum Mode
	{
		Init,
		SelectStage,
		StartMatch,
		End
	}

	/// <summary>
	/// Nop is idle. WaitUnlock delays the unlock effect. MapIn, MoveMap and MapSelect each wait for
	/// their animation to end.
	/// </summary>
	private enum EffectMode
	{
		Init,
		Nop,
		WaitUnlock,
		MapIn,
		MoveMap,
		MapSelect
	}

	/// <summary>
	/// nowUnlocked and the route fields drive the unlock effect; unlocked is filled only for
	/// prevStageList entries.
	/// </summary>
	private class StageData
	{
		public StageData(DivergenceMatchStageConfig config)
		{
			this.config = config;
		}

		public DivergenceMatchStageConfig config;

		public bool nowUnlocked;

		public WidgetRoadMapPlate plateWidget;

		public bool routeUnlockEffect;

		public Transform routeRockTop;

		public int routeIndex;

		public bool unlocked;
	}

	/// <summary>
	/// unlocked sets the color a slot returns to in ResetRoadMap; selected tracks the highlighted
	/// route.
	/// </summary>
	private class RouteInfo
	{
		public RouteInfo()
		{
		}

		public bool unlocked;

		public bool selected;
	}
}
