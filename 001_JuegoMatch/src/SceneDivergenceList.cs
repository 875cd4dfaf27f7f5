/*
 * Shows the list of difficulties, or of leagues within one chosen difficulty, for the currently
 * selected divergence event, along with the event's remaining time and point total. InitScene
 * wires the footer and labels, then SetupHistory refreshes the saved divergence history, picks the
 * list mode, and downloads any banner images before SetupWidgets builds the scroll view. The
 * bPrepEnd flag gates scene completion, the info button and the countdown label, and it stays
 * false while banners download. Entries unlocked since the last visit switch the scene into a wait
 * mode, which plays an unlock effect one second after fade-in. Choosing a plate either reloads
 * this scene in league mode or requests the selection and moves on to the road map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using FOX3api;

public class SceneDivergenceList : Torravan.SceneTop<SceneDivergenceList>
{
	/// <summary>
	/// Delay in seconds, counted only after the scene fade-in has finished, before newly unlocked
	/// plates play their effect.
	/// </summary>
	private const float WAIT_UNLOCK_SEC = 1.0f;
	/// <summary>
	/// When the event end is this many whole days or more away, the end-time label is left blank
	/// instead of showing a count.
	/// </summary>
	private const int NODISP_DAYS = 31;

	/// <summary>
	/// Init and WaitUnlock keep the menu collision mask on, and Nop turns it off (see the mode
	/// setter).
	/// </summary>
	private enum Mode
	{
		Init,
		Nop,
		WaitUnlock,
	}

	private GameObject ui;
	private ParamsDivergenceList paramsTop;
	private bool bPrepEnd;
	private List<DifficultyData> difficultyList;
	private List<LeagueData> leagueTbl;
	private ClientDivergentMatchEvent divergentMatchEvent;
	private DivergenceMatchDifficultyConfig selectedDifficultyMatchConfig;
	private DateTime enddate;

	/// <summary>
	/// Pairs one difficulty config with whether it became unlocked on this visit and with the plate
	/// created for it, once the scroll view has loaded that row.
	/// </summary>
	private class DifficultyData
	{
		public DivergenceMatchDifficultyConfig config;
		public bool nowUnlocked;
		public WidgetDivergenceListPlate plateWidget;

		public DifficultyData(DivergenceMatchDifficultyConfig config)
		{
			this.config = config;
		}
	}

	/// <summary>
	/// League counterpart of DifficultyData, with the same three roles.
	/// </summary>
	private class LeagueData
	{
		public DivergenceMatchLeagueConfig config;
		public bool nowUnlocked;
		public WidgetDivergenceListPlate plateWidget;

		public LeagueData(DivergenceMatchLeagueConfig config)
		{
			this.config = config;
		}
	}

	private Mode _mode;
	/// <summary>
	/// Setting the mode also switches the shared menu collision mask, so always assign through this
	/// property rather than _mode. The mask is on during Init and WaitUnlock and off once in Nop.
	/// </summary>
	private Mode mode
	{
		get
		{
			return this._mode;
		}
		set
		{
			switch(value)
			{
				case Mode.Init:
					// falls through
				case Mode.WaitUnlock:
					Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();
					break;

				case Mode.Nop:
					Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
					break;
			}

			this._mode = value;
		}
	}

	protected override void InitScene()
	{
		mode = Mode.Init;
		waitUnlockCount = WAIT_UNLOCK_SEC;
		// The scene UI object must already carry ParamsDivergenceList, because every label and
		// container below is reached through paramsTop.
		ui = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
		this.paramsTop = this.ui.GetComponent<ParamsDivergenceList>();

		Header.MenuHeader.ShowInGameObject(ui, false);
		
		// The event is looked up by the event id in the proxy's current selection, and its
		// eventMeta later supplies both the end time and the difficulty-mode info page.
		this.divergentMatchEvent = Torravan.SingletonMono<EventProxy>.instance.GetDivergentMatchEventById(Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId);
		
		{
			WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
			footerOptions.backButtonPressed = OnBackButtonPressed;

			// The footer only gets a middle button when a point exchange event exists for the
			// proxy's point event id, so OnPointExchangeButtonPressed cannot be reached otherwise.
			if ( Torravan.SingletonMono<EventProxy>.instance.PointExchangeEventExists( Torravan.SingletonMono<DivergenceProxy>.instance.GetPointEventId() ) )
			{
				footerOptions.middleButtonPressed = OnPointExchangeButtonPressed;
				footerOptions.middleButtonLabel = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "GlobalMenu.4.2" ); 
			}
			
			WidgetCommonFooter.Create( this.ui , footerOptions ); 
		}
		
		this.paramsTop.eventEndTimeLabel.text = string.Empty;
		// The event end time is converted once here and then compared against the current time
		// every frame by CalcEndTime.
		enddate = HttpSendRequest.ConvertLongToDateTime( divergentMatchEvent.eventMeta.end );
		// On a fresh instance bPrepEnd is still false at this point, so this call returns at once
		// and the label keeps the empty text set above until UpdateScene calls it again after
		// preparation.
		CalcEndTime();

		{
			int pt = Torravan.SingletonMono<DivergenceProxy>.instance.GetNowEventPoint();
			paramsTop.eventPointLabel.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.EventPointValue", pt.ToString()); 
		}

		Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(paramsTop.infoButtonObj, OnPressInformationButton, null);
		// bPrepEnd is set true before SetupHistory, which may set it false again while banners
		// download and then back to true once the widgets exist.
		this.bPrepEnd = true;

		if ( this.bPrepEnd )
		{
			SetupHistory();
		}
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1803:AvoidCostlyCallsWherePossible", MessageId="Torravan.DebugUtils.Hockey")]
	private void OnInfoWebViewButton(object param)
	{
		// Closing and clearing the reference lets OnPressInformationButton open the dialog again,
		// because it refuses while infoWebViewDialog is non-null.
		infoWebViewDialog.Close();
		infoWebViewDialog = null;
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1803:AvoidCostlyCallsWherePossible", MessageId="Torravan.DebugUtils.Hockey")]
	private void OnPressInformationButton(object param)
	{
		// Presses are ignored until preparation has finished and while a dialog is already open,
		// so only one info dialog exists at a time.
		if (!this.bPrepEnd)
		{
			return;
		}
			
		if (this.infoWebViewDialog != null)
		{
			return;
		}

		string webview = "";
		// Difficulty mode, and any other value, shows the event's own info page. League mode shows
		// the page of the difficulty chosen in SetupHistory, so selectedDifficultyMatchConfig must
		// have been set by then.
		switch (Torravan.SingletonMono<DivergenceProxy>.instance.listMode)
		{
			case DivergenceProxy.ListMode.Difficulty:
			default:		webview = this.divergentMatchEvent.eventMeta.webview; break;
			case DivergenceProxy.ListMode.Leagues:		webview = this.selectedDifficultyMatchConfig.webview; break;
		}

		Torravan.DebugUtils.LogInfo ("InfoWebView:" + webview , Torravan.DebugUtils.Hockey.SEND_NEVER ); 
		
		InfoWebViewDialog.InitParam initParam =InfoWebViewDialog.InitParam.Create( InfoWebViewDialog.InitParam.defaultSize
		                                         , Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.News")			//dialogTitle = 
		                                         , Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close")					//button1 = 
		                                         , this.OnInfoWebViewButton																//button1Callback = 
		                                         , webview																	//webview = 
		                                         , true																		//useHeadBorder = 
		                                         , "Normal");																//align
		
		this.infoWebViewDialog = InfoWebViewDialog.Create( Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneGameObject(), initParam, 0f );
	}
	
	/// <summary>
	/// Runs every frame from UpdateScene and does nothing while preparation is pending. After the
	/// end time the label is cleared. For example, 2 days 5 hours left gives the Over24Hours text
	/// with "2", and 5 hours 7 minutes left gives Within24Hours with "5" and "07".
	/// </summary>
	private void CalcEndTime()
	{
		if (!this.bPrepEnd)
		{
			return;
		}
		
		DateTime currentTime = HttpSendRequest.GetCurrentDateTime();
		if (this.enddate < currentTime)
		{
			this.paramsTop.eventEndTimeLabel.text = string.Empty;
		}
		else
		{
			TimeSpan rest = this.enddate - currentTime;
			
			{
				// Days is the whole-day part, so 30 days 23 hours still shows a count, while
				// exactly 31 days hides it.
				if (rest.Days >= NODISP_DAYS)
				{
					this.paramsTop.eventEndTimeLabel.text = string.Empty;
					return;
				}
			}
			
			// TotalHours is used so that exactly 24 hours or more falls into the day-count branch.
			if (rest.TotalHours < 24)
			{
				string hour = string.Format("{0}", rest.Hours);
				string min = string.Format("{0:00}", rest.Minutes);

				this.paramsTop.eventEndTimeLabel.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.Within24Hours"
					, hour, min);
			}
			else
			{
				string days = string.Format("{0}", rest.Days);
				this.paramsTop.eventEndTimeLabel.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.Over24Hours", days);
			}
		}
	}
	
	/// <summary>
	/// Marks the scene unprepared and asks the server for divergence status. On success it rebuilds
	/// through SetupHistory, and on failure it shows the error dialog.
	/// </summary>
	private void PrepRequest()
	{
		this.bPrepEnd = false;

		Torravan.SingletonMono<DivergenceProxy>.instance.RequestGetDivergenceStatus( 
			(HttpCommand commond, object baseDto) => 
			{
				SetupHistory();
			},
			(HttpResponseError param) =>
			{
				FailedCallbackForDivergence(param);
			}
		);
	}
	
	/// <summary>
	/// The parameter must be an HttpResponseError because it is cast directly. Pressing OK sends
	/// the player back to the event list and closes the current dialog.
	/// </summary>
	public void FailedCallbackForDivergence(object param)
	{
		HttpResponseError error = (HttpResponseError)param;
		
		DialogOk.InitParam initParam = DialogOk.InitParam.Create( DialogBase.InitParam.defaultSize
				, Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle")		//dialogTitle = 
		        , error.message	  																	//message = 
		        , delegate(object _param2)															//okButtonCallback = 
		          {
					this.nextSceneName = Torravan.SceneManager.SceneName.EventList;
					this.isFinish = true;

					DialogBase.currentDialog.Close();			    
		          }
		        , null
		        , "Normal"																			//align = 
		        , null);

		DialogOk.Create( gameObject , initParam ); 
	}
	
	/// <summary>
	/// Initialization counts as finished only once bPrepEnd is true, which happens after
	/// SetupWidgets has built the list, either directly or in the banner download callback.
	/// </summary>
	protected override bool IsFinishInitScene() {
		if (this.bPrepEnd)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Loads or creates the saved divergence history and refreshes it for the current event. It
	/// chooses the background, title bar and banner URLs for the list mode, and saves the history
	/// if anything changed. It then builds the widgets, waiting for the banner downloads first when
	/// there are any.
	/// </summary>
	private void SetupHistory()
	{
		bool bHistoryUpdate = false;
		DivergenceHistory divergenceHistory = Torravan.SingletonMono<UserData>.instance.divergenceHistory;
		
		// A missing history is created here and always saved below, even when RefreshData reports
		// no change.
		if (divergenceHistory == null)
		{
			divergenceHistory = new DivergenceHistory();
			bHistoryUpdate = true;
		}
		
		//BannerList
		if (divergenceHistory.RefreshData(Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId))
		{
			bHistoryUpdate = true;
		}

		// Leaguesのリーグ数が1ならDifficultyに戻る.
		if (Torravan.SingletonMono<DivergenceProxy>.instance.listMode == DivergenceProxy.ListMode.Leagues)
		{
			int num = Torravan.SingletonMono<DivergenceProxy>.instance.GetLeagueNum(Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId);
			if (num <= 1)
			{
				Torravan.SingletonMono<DivergenceProxy>.instance.listMode = DivergenceProxy.ListMode.Difficulty;
			}
		}

		List<string> urlList = null;
		
		// In league mode the selected difficulty config is cached here, because SetupWidgets reads
		// its leaguesMap and the info button reads its webview.
		switch (Torravan.SingletonMono<DivergenceProxy>.instance.listMode)
		{
			case DivergenceProxy.ListMode.Difficulty:
			{
				Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_LoginBonus.png", true);
				WidgetCommonTitleBar.Create(ui, "Icons_Divergence", Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.Difficulty.Header"));
				urlList = divergenceHistory.GetBannerListOfDifficlutyByEventId(Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId);
			}
			break;
			
			case DivergenceProxy.ListMode.Leagues:
			{
				Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", true);
				WidgetCommonTitleBar.Create(ui, "Icons_Divergence", Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.League.Header"));
				this.selectedDifficultyMatchConfig = Torravan.SingletonMono<DivergenceProxy>.instance.GetDifficlutyConfigById(Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId);
				urlList = divergenceHistory.GetBannerListOfLeagueByDifficultyId(Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId, Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId);
			}
			break;
		}
		
		if (bHistoryUpdate)
		{
			Torravan.SingletonMono<UserData>.instance.divergenceHistory = divergenceHistory;
			
			Torravan.SingletonMono<UserData>.instance.ForceSave();
		}
		
		// While banners download, bPrepEnd stays false, so IsFinishInitScene, CalcEndTime and the
		// info button all wait. SetupWidgets runs in the download callback, before bPrepEnd
		// becomes true again.
		if ((urlList != null) && (urlList.Count > 0))
		{
			this.bPrepEnd = false;
			Torravan.SingletonMono<Torravan.ImagePool>.instance.PrepareDownload(urlList.ToArray());
			Torravan.SingletonMono<Torravan.ImagePool>.instance.StartDownload
				(
					delegate() 
					{
						SetupWidgets();
						this.bPrepEnd = true;
					},
					true
				);
		}
		else
		{
			SetupWidgets();
			this.bPrepEnd = true;
		}
	}
	
	/// <summary>
	/// Builds one data entry per difficulty or per league for the current mode. It asks the history
	/// whether each entry became unlocked now, which also updates the history, sorts the entries,
	/// and creates the scroll view. It then saves the history if needed and picks WaitUnlock or
	/// Nop.
	/// </summary>
	private void SetupWidgets()
	{
		bool bNewUnlock = false;
		bool bHistoryUpdate = false;
		DivergenceHistory divergenceHistory = Torravan.SingletonMono<UserData>.instance.divergenceHistory;
		
		WidgetCommonScrollView.Options options;
		options = new WidgetCommonScrollView.Options();
		
		int unlockedIndex = 0;
		
		switch (Torravan.SingletonMono<DivergenceProxy>.instance.listMode)
		{
			case DivergenceProxy.ListMode.Difficulty:
			{
				options.NumItems = Torravan.SingletonMono<DivergenceProxy>.instance.GetDifficlutyNum();
				
				difficultyList = new List<DifficultyData>();
				for (int i = 0; i < options.NumItems; i++)
				{
					DivergenceMatchDifficultyConfig config = Torravan.SingletonMono<DivergenceProxy>.instance.GetDifficlutyConfigByIndex(i);
					DifficultyData data = new DifficultyData(config);
					
					// Because the call both checks and updates the history, an entry reports
					// nowUnlocked only on the visit where it first unlocks, and the history is
					// saved below so later visits see it as already unlocked.
					data.nowUnlocked = divergenceHistory.IsUnlockedNowDifficultyAndUpdate(config);
					if (data.nowUnlocked)
					{
						bNewUnlock = true;
						bHistoryUpdate = true;
						// Records the position at which this entry was added. The last newly
						// unlocked entry wins, and the scroll view is positioned at this index
						// after creation.
						unlockedIndex = difficultyList.Count;
					}
					
					difficultyList.Add(data);
				}
				difficultyList.Sort(CompareByWidgetIdAtDifficluty);
				
				options.OnLoadItem = this.OnLoadItemDifficulty;
				options.viewArea = 100000;
			}
			break;
			
			case DivergenceProxy.ListMode.Leagues:
			{
				// The league count comes from the cached difficulty's leaguesMap, so SetupHistory
				// must have run its league branch first.
				options.NumItems = this.selectedDifficultyMatchConfig.leaguesMap.Count;

				leagueTbl = new List<LeagueData>();
				foreach (KeyValuePair<int, DivergenceMatchLeagueConfig> pair in this.selectedDifficultyMatchConfig.leaguesMap)
				{
					DivergenceMatchLeagueConfig config = pair.Value;
					LeagueData data = new LeagueData(config);
					
					data.nowUnlocked = divergenceHistory.IsUnlockedNowLeagueAndUpdate(config);
					if (data.nowUnlocked)
					{
						bNewUnlock = true;
						bHistoryUpdate = true;
						unlockedIndex = leagueTbl.Count;
					}
					
					leagueTbl.Add(data);
				}
				leagueTbl.Sort(CompareByWidgetIdAtLeague);
				
				options.OnLoadItem = this.OnLoadItemLeagues;
				options.viewArea = 100000;
			}
			break;
		}
		
		WidgetCommonScrollView commonScrollView = WidgetCommonScrollView.Create(paramsTop.scrollListObj.GetComponent<WidgetCommonScrollViewHelper>(), options);
		commonScrollView.GetInfinitScrollView().SetCurrentScrollPosition(unlockedIndex, 0);
		
		if (bHistoryUpdate)
		{
			Torravan.SingletonMono<UserData>.instance.divergenceHistory = divergenceHistory;		
			Torravan.SingletonMono<UserData>.instance.ForceSave();
		}
		
		if (bNewUnlock)
		{
			// With a new unlock, the scene waits for fade-in plus WAIT_UNLOCK_SEC before
			// PlayUnlockEffect runs. Otherwise it goes straight to Nop and releases the collision
			// mask.
			mode = Mode.WaitUnlock;
		}
		else
		{
			mode = Mode.Nop;
		}
	}
	
	/// <summary>
	/// Orders by widgetId and then by id. For example, widgetIds 2 and 5 give -3, so a comes first.
	/// Equal widgetIds 3 and 3 with ids 10 and 7 give 3, so b comes first.
	/// </summary>
	private int CompareByWidgetIdAtDifficluty(DifficultyData a, DifficultyData b)
	{
		int result = a.config.difficulty.widgetId - b.config.difficulty.widgetId;
		if (result == 0)
		{
			result = a.config.difficulty.id - b.config.difficulty.id;
		}
		return result;
	}
	
	private int CompareByWidgetIdAtLeague(LeagueData a, LeagueData b)
	{
		int result = a.config.league.widgetId - b.config.league.widgetId;
		if (result == 0)
		{
			result = a.config.league.id - b.config.league.id;
		}
		return result;
	}
	
	/// <summary>
	/// Called by the scroll view for each row it loads. itemNumber indexes the sorted leagueTbl,
	/// and the created plate is stored back on its entry so PlayUnlockEffect can reach it.
	/// </summary>
	private void OnLoadItemLeagues(GameObject parent, int itemNumber)
	{
		GameObject prefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneDivergenceList/WidgetDivergenceListPlate.prefab");
		GameObject obj = NGUITools.AddChild(parent, prefab);
		obj.AddComponent<InfiniteItemData>().index = itemNumber;
		
		int dataNumber = (itemNumber);
		LeagueData data = leagueTbl[dataNumber];
		
		WidgetDivergenceListPlate plateWidget = obj.GetComponent<WidgetDivergenceListPlate>();
		WidgetDivergenceListPlate.Options options = new WidgetDivergenceListPlate.Options();
		options.callbackFunc = this.OnCheckedWidgetLeagues;
		// The league config is passed as the callback parameter, and OnCheckedWidgetLeagues casts
		// it back.
		options.callbackParam = data.config;
		options.leagueMatchConfig = data.config;
		options.id = data.config.league.id;
		options.nowUnlocked = data.nowUnlocked;
		plateWidget.Setup(options);	
		
		data.plateWidget = plateWidget;
	}
	
	/// <summary>
	/// Difficulty counterpart of OnLoadItemLeagues, indexing the sorted difficultyList and wiring
	/// OnCheckedWidgetDifficulty.
	/// </summary>
	private void OnLoadItemDifficulty(GameObject parent, int itemNumber)
	{
		GameObject prefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneDivergenceList/WidgetDivergenceListPlate.prefab");
		GameObject obj = NGUITools.AddChild(parent, prefab);
		obj.AddComponent<InfiniteItemData>().index = itemNumber;
		
		int dataNumber = (itemNumber);
		DifficultyData data = difficultyList[dataNumber];
		
		WidgetDivergenceListPlate plateWidget = obj.GetComponent<WidgetDivergenceListPlate>();
		WidgetDivergenceListPlate.Options options = new WidgetDivergenceListPlate.Options();
		options.callbackFunc = this.OnCheckedWidgetDifficulty;
		options.callbackParam = data.config;
		options.difficultyMatchConfig = data.config;
		options.id = data.config.difficulty.id;
		options.nowUnlocked = data.nowUnlocked;
		plateWidget.Setup(options);	
		
		data.plateWidget = plateWidget;
	}

	private void OnPointExchangeButtonPressed(object param)
	{
		// The shop mode and target event are set on the shop proxy before the scene finishes, so
		// they are already in place when the ShopCoin scene is entered.
		Torravan.SingletonMono<ShopProxy>.instance.mode = ShopProxy.Mode.PointExchange;
		Torravan.SingletonMono<ShopProxy>.instance.pointExchangeTargetEventId =  Torravan.SingletonMono<DivergenceProxy>.instance.GetPointEventId();
		
		this.nextSceneName = Torravan.SceneManager.SceneName.ShopCoin;
		this.isFinish = true;
	}
	
	private void OnBackButtonPressed(object param)
	{
		// From league mode, back switches the proxy to difficulty mode and reloads this same
		// scene. From difficulty mode it leaves for the event list.
		switch (Torravan.SingletonMono<DivergenceProxy>.instance.listMode)
		{
			case DivergenceProxy.ListMode.Difficulty:
				this.nextSceneName = Torravan.SceneManager.SceneName.EventList;
				break;
				
			case DivergenceProxy.ListMode.Leagues:
			{
				Torravan.SingletonMono<DivergenceProxy>.instance.listMode =  DivergenceProxy.ListMode.Difficulty;
				this.nextSceneName = Torravan.SceneManager.SceneName.DivergenceList;
				break;
			}
		}
		this.isFinish = true;
	}
	
	/// <summary>
	/// Blocks repeated plate presses once one is being handled. It is cleared only when the road
	/// map request fails, because every other path finishes the scene.
	/// </summary>
	private bool bWidgetPressed;
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1803:AvoidCostlyCallsWherePossible", MessageId="Torravan.DebugUtils.Hockey")]
	private void OnCheckedWidgetLeagues(object param)
	{
		if (this.bWidgetPressed)
		{
			return;
		}
		
		this.bWidgetPressed = true;

		DivergenceMatchLeagueConfig config = (DivergenceMatchLeagueConfig)param;
		Torravan.SingletonMono<DivergenceProxy>.instance.selectedMatchLeagueConfig = config;
		
		// The league id is stored in the shared selection before the request is sent from
		// GotoRoadMap.
		Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId = config.league.id;		
		GotoRoadMap();
	}

	/// <summary>
	/// Sends the difficulty selection request. Success moves to the road map, and failure
	/// re-enables plate presses by clearing bWidgetPressed.
	/// </summary>
	private void GotoRoadMap()
	{
		Torravan.SingletonMono<DivergenceProxy>.instance.RequestSelectDivergenceDifficulty
			( (HttpCommand commond, object baseDto) =>
					{
						this.nextSceneName = Torravan.SceneManager.SceneName.DivergenceRoadMap;
						this.isFinish = true;
					}
			
			  , (HttpResponseError _param) =>
					{
						this.bWidgetPressed = false;
					}
			);
	}
	
	
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1803:AvoidCostlyCallsWherePossible", MessageId="Torravan.DebugUtils.Hockey")]
	private void OnCheckedWidgetDifficulty(object param)
	{
		if (this.bWidgetPressed)
		{
			return;
		}
		
		this.bWidgetPressed = true;

		DivergenceMatchDifficultyConfig config = (DivergenceMatchDifficultyConfig)param;
		Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId = config.difficulty.id;
		
		// The league count for the chosen difficulty decides whether the league list is skipped. A
		// count of 0 or 1 goes straight to the road map, and more than 1 reloads this scene in
		// league mode.
		int num = Torravan.SingletonMono<DivergenceProxy>.instance.GetLeagueNum(Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId);
		
		if (num <= 1)
		{
			// リグが1つなのでLeagueをスキップして進む
			DivergenceMatchLeagueConfig league = Torravan.SingletonMono<DivergenceProxy>.instance.GetOneDivergenceMatchLeagueConfig(config);
			
			Torravan.SingletonMono<DivergenceProxy>.instance.selectedMatchLeagueConfig = league;

			// Like the league path, the shared selection receives the league id before GotoRoadMap
			// sends its request.
			Torravan.SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId = league.league.id;
			
			GotoRoadMap();
		}
		else
		{
			Torravan.SingletonMono<DivergenceProxy>.instance.listMode = DivergenceProxy.ListMode.Leagues;
			this.nextSceneName = Torravan.SceneManager.SceneName.DivergenceList;
			this.isFinish = true;
		}
	}
	
	/// <summary>
	/// Countdown for the unlock effect, reset to WAIT_UNLOCK_SEC in InitScene.
	/// </summary>
	private float waitUnlockCount = WAIT_UNLOCK_SEC;
	protected override bool UpdateScene()
	{
		// The end-time label is recalculated every frame, so it changes as the remaining time
		// crosses a threshold while the scene is open.
		CalcEndTime();
		switch (mode)
		{
			case Mode.Init:
				break;
				
			case Mode.WaitUnlock:
				if (finishedFadeIn)
				{
					// The countdown only runs after FinishedFadeInScene has set finishedFadeIn. At
					// 60 frames per second, one second takes about 60 frames before the effect
					// plays.
					waitUnlockCount -= Time.deltaTime;
					if (waitUnlockCount <= 0.0f)
					{
						PlayUnlockEffect();
						mode = Mode.Nop;
					}
				}
				break;
				
			case Mode.Nop:
				break;
		}
		
		// Returning isFinish lets any callback that set nextSceneName and isFinish end the scene,
		// after which FinishScene changes to that scene.
		return isFinish;
	}
	
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1803:AvoidCostlyCallsWherePossible", MessageId="Torravan.DebugUtils.Hockey")]
	protected override void FinishScene()
	{
		Torravan.SingletonMono<Torravan.SceneManager>.instance.ChangeScene(this.nextSceneName, true);
	}
	
	/// <summary>
	/// Plays the effect on each plate that the scroll view has already created, passing whether it
	/// is newly unlocked, and skips rows not yet loaded. SetupWidgets fills only the list for the
	/// current mode, so the other list is normally null.
	/// </summary>
	private void PlayUnlockEffect()
	{
		if (difficultyList != null)
		{
			for (int i = 0; i != difficultyList.Count; i++)
			{
				if (difficultyList[i].plateWidget != null)
				{
					difficultyList[i].plateWidget.FinishedFadeIn(difficultyList[i].nowUnlocked);
				}
			}
		}
		
		if (leagueTbl != null)
		{
			for (int i = 0; i != leagueTbl.Count; i++)
			{
				if (leagueTbl[i].plateWidget != null)
				{
					leagueTbl[i].plateWidget.FinishedFadeIn(leagueTbl[i].nowUnlocked);
				}
			}
		}
	}
	
	private bool finishedFadeIn = false;
	/// <summary>
	/// Marks the end of the fade-in, which starts the WaitUnlock countdown in UpdateScene.
	/// </summary>
	protected override void FinishedFadeInScene()
	{
		finishedFadeIn = true;
	}
	
	private InfoWebViewDialog infoWebViewDialog;
}
