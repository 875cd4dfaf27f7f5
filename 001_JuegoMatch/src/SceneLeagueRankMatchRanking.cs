/*
 * Drives the league rank match ranking screen: InitScene caches the ranking the proxy already
 * holds and builds the footer, the optional info button, the category filter and the scroll list,
 * then sets bPrepEnd so IsFinishInitScene lets the scene proceed. After fade-in, a previous-season
 * view plays the division change animation, the navi and the reward dialogs once. Filter presses
 * re-read the ranking from the PvpLeagueProxy cache or the server and rebuild the list. Every
 * navigation goes through GoToNextScene, which sets isFinish and nextSceneName, and FinishScene
 * then changes scene, clearing the ranking cache unless the target is the record or friend deck
 * screen.
 */
using UnityEngine;

public class SceneLeagueRankMatchRanking : Torravan.SceneTop<SceneLeagueRankMatchRanking>
{
	/// <summary>
	/// Set only at the end of InitScene; IsFinishInitScene reports it.
	/// </summary>
	private bool bPrepEnd = false;
	//	ボタンを押下されたか
	private bool bButtonPressed = false;
	//	ゲームモード
	private enum Mode
	{
		Nop,
		Init,		// 初期化待ち
		Normal,		// 通常
	}

	/// <summary>
	/// Set to Init in InitScene and to Normal once the fade-in has ended.
	/// </summary>
	private Mode mode = Mode.Nop;
	private GameObject ui = null;
	private ParamsLeagueRankMatchRanking paramsTop = null;
	private Torravan.SimpleButtonBase buttonInformation = null;
	private GameObject itemPrefab = null;
	private WidgetCommonScrollView scrollView = null;
	/// <summary>
	/// Read when the info button is first created and checked again before the web view opens.
	/// </summary>
	private string infoUrl = null;
	// インフォメーションダイアログ
	private InfoWebViewDialog infoWebViewDialog = null;
	private WidgetCommonFilter widgetCommonFilter = null;
	/// <summary>
	/// Created in SetupFilter; ModifyRanking enables or disables it, so SetupFilter has to run
	/// before ModifyRanking.
	/// </summary>
	private Torravan.SimpleSpriteButton rankingToggleButton = null;

	protected override void InitScene()
	{
		//	コントロール初期化
		mode = Mode.Init;

		//	ＵＩオブジェクト取得
		ui = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
		// ParamsLeagueRankMatchRanking on the scene UI supplies every widget reference used by
		// this scene.
		paramsTop = ui.GetComponent<ParamsLeagueRankMatchRanking>();

		//	メニューヘッダーを非表示にする
		Header.MenuHeader.ShowInGameObject(ui, false);

		//	背景初期化
		Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		// The info type depends on whether a past season is shown, and the button is hidden when
		// no URL exists for that type.
		if (paramsTop.infoButtonObj != null)
		{
			var infoType = IsPreviousRankingScene() ? HomeProxy.INFO_TYPE.LEAGUE_RANK_MATCH_LAST_REWARDS : HomeProxy.INFO_TYPE.LEAGUE_RANK_MATCH_CURRENT_REWARDS ;
			if (Torravan.SingletonMono<HomeProxy>.instance.InfoURLExists(infoType))
			{
				// バナー情報があれば表示

				paramsTop.infoButtonObj.SetActive(true);

				// The button handler and its URL are set up only the first time a URL is found.
				if (buttonInformation == null)
				{
					infoUrl = Torravan.SingletonMono<HomeProxy>.instance.GetInfoURL(infoType);
					buttonInformation = Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(
						paramsTop.infoButtonObj,
						OnPressInformationButton
					);
				}
			}
			else
			{
				// 無効化

				paramsTop.infoButtonObj.SetActive(false);
			}
		}

		// フッター
		InitFooter();

		// The proxy's current RankingDto is stored under the selected ranking type before the list
		// is built, so ModifyRanking can find it in the cache instead of asking the server.
		var rankingType = Torravan.SingletonMono<PvpLeagueProxy>.instance.GetCurrentSelectedRankingType();
		Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.SetRanking(rankingType, Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingDto);

		// Loaded once here; OnLoadItemPlate instantiates it for each list row.
		itemPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchRanking/WidgetLeagueRankMatchRanking.prefab");

		var pvpRanking = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.GetSelectedRanking();

		SetupVisual(rankingType, pvpRanking);

		// Set after SetupVisual returns, even if a ranking request started there is still pending.
		bPrepEnd = true;
	}

	/// <summary>
	/// In a past-season view, back goes home and next heads to LeagueRankOpening through
	/// OnNextButtonPressed. In the current week's view, back returns to the previous scene with the
	/// footer's default label.
	/// </summary>
	private void InitFooter()
	{
		var options = new WidgetCommonFooter.Options();
		options.backType = WidgetCommonFooter.BackType.Middle;
		if (IsPreviousRankingScene())
		{
			// 前回ランキング
			options.backButtonLabel = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Home.Footer.Home");	// Home.Footer.Home='ホーム'
			options.backButtonPressed = OnHomeButtonPressed;
			options.nextButtonLabel = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("GlobalMenu.1.2");
			options.nextButtonPressed = OnNextButtonPressed;
		}
		else
		{
			// 今週ランキング
			options.backButtonPressed = OnBackButtonPressed;
		}
		WidgetCommonFooter.Create(ui, options);
	}

	/// <summary>
	/// Returns isFinish, which only GoToNextScene and the error dialog set.
	/// </summary>
	protected override bool UpdateScene()
	{
		switch (mode)
		{
		case Mode.Nop:			//	何もしない(無効値)

			break;

		case Mode.Init:			//	初期化中

			break;

		case Mode.Normal:
			break;
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		// The record and friend deck screens return here, so the ranking cache and saved scroll
		// position are kept for them; any other destination discards both.
		if (nextSceneName != Torravan.SceneManager.SceneName.LeagueRankMatchRecord &&
			nextSceneName != Torravan.SceneManager.SceneName.FriendDeck)
		{
			Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.Clear();
			Torravan.SingletonMono<PvpLeagueProxy>.instance.ResetRankingScrollPosition();
		}
		Torravan.SingletonMono<Torravan.SceneManager>.instance.ChangeScene(nextSceneName, true);
	}

	//	初期化が終わったか
	protected override bool IsFinishInitScene()
	{
		if (bPrepEnd)
		{
			return true;
		}
		return false;
	}

	//	フェードインが終わってから走る処理
	protected override void FinishedFadeInScene()
	{
		// The previous-season animation plays only while IsFinishedRankingAnimation is false. It
		// is set right after the animation starts and cleared only by the home and next buttons.
		mode = Mode.Normal;
		if (IsPreviousRankingScene())
		{
			var status = Torravan.SingletonMono<PvpLeagueProxy>.instance.StatusDto;
			if (status.previousSeasonResult != null && !Torravan.SingletonMono<PvpLeagueProxy>.instance.IsFinishedRankingAnimation)
			{
				PlayRankingAnimation(status.previousSeasonResult, status.userData);
				Torravan.SingletonMono<PvpLeagueProxy>.instance.IsFinishedRankingAnimation = true;
			}
		}
	}

	private bool IsPreviousRankingScene()
	{
		// True when the ranking being shown belongs to a season other than the current one.
		return Torravan.SingletonMono<PvpLeagueProxy>.instance.CurrentSeasonId != Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingSeasonId;
	}

	/// <summary>
	/// Each step starts from the previous step's completion callback: the division change
	/// animation, then the navi, then the league reward dialog, then the global reward dialog.
	/// leagueId must index both previousSeasonResult.resultPerLeague and seasonData.leaguesData.
	/// </summary>
	private void PlayRankingAnimation(FOX3api.PvpPreviousSeasonResult previousSeasonResult,
									  FOX3api.PvpSeasonData seasonData)
	{
		var leagueId = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingLeagueId;
		var leagueResult = previousSeasonResult.resultPerLeague[leagueId];

		// 前回リーグ名
		var previousLeagueDefinition = Torravan.SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDefinition(leagueId);
		var previousLeagueName = previousLeagueDefinition.leagueName;

		// 前回シーズン名
		var previousSeasonName = PvpLeagueProxy.ToSeasonName(previousSeasonResult.seasonNumber);

		// 今回リーグ名
		var currentDivisionId = seasonData.leaguesData[leagueId].division;
		var currentDivisionDefinition = Torravan.SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDivision(currentDivisionId);
		var currentLeagueName = currentDivisionDefinition.leagueName;

		// 前回のランキングと昇級/降級
		var previousDivisionId = leagueResult.division;
		// The animation receives the current division id as its evaluation value.
		var currentEvaluation = currentDivisionId;

		// Stored on the proxy before the animation starts.
		Torravan.SingletonMono<PvpLeagueProxy>.instance.PreviousSeasonResult = leagueResult.result;

		// ディビジョンアニメ
		var animation = LeagueRankDivisionChangeAnimation.Create(ui);
		animation.PlayAnimation(leagueResult.result, previousLeagueName, previousSeasonName, currentLeagueName, previousDivisionId, currentEvaluation, () =>
		{
			ShowNavi(() =>
			{
				// The animation object is kept until the navi is dismissed.
				GameObject.Destroy(animation.gameObject);
				// Division rewards appear under the league reward title first. League rewards
				// under the global title follow when that dialog closes, and either dialog is
				// skipped when it is empty.
				ShowRewardDialog("PvP.Dialog.LeagueRewardTitle", leagueResult.divisionRewards, () =>
				{
					ShowRewardDialog("PvP.Dialog.GlobalRewardTitle", leagueResult.leagueRewards);
				});
			});
		});
	}

	// ナビ表示
	private void ShowNavi(System.Action callback)
	{
		var options = new Menu.MenuNavi.Options();
		options.useCollisionMask = true;
		options.tapProgress = true;

		var menuNavi = Menu.MenuNavi.Create(ui, options, Menu.MenuNavi.Mode.Common); // ナビモードを通常に変える / This changes the Navi mode to normal.
		// On finish the navi closes and hides its character before callback runs, so the next
		// dialog opens with the navi already closed.
		menuNavi.SetFinishCallback(() => 
		{
			menuNavi.Close();
			menuNavi.SetCharaVisible(false);
			if(callback != null)
			{
				callback();
			}
		});
		menuNavi.UpdateFromPvP(FOX3api.ConfigScreenType.HOME, true);
		menuNavi.SetCharaVisible (true);
		menuNavi.Open ();
	}

	// 何か受取物があればなら真
	private bool HasReward(FOX3api.PlayersAndItemsReward rewards)
	{
		// Because && binds tighter than ||, this returns false for a null reward or when both
		// lists are null or empty; for example, zero items with one configPlayerIds entry still
		// returns true.
		if (rewards == null ||
			(rewards.items == null || rewards.items.Count == 0) &&
			(rewards.configPlayerIds == null || rewards.configPlayerIds.Count == 0))
		{
			return false;
		}
		return true;
	}

	// 受け取り画面を開く
	private void ShowRewardDialog(string titleKey, FOX3api.PlayersAndItemsReward reward, System.Action onCloseCallback = null)
	{
		// When there is nothing to show, the close callback runs at once so a chained dialog still
		// appears.
		if (HasReward(reward))
		{
			var rewardDialog = LeagueRankRewardDialog.Create(ui);
			rewardDialog.Show(titleKey, reward, onCloseCallback);
		}
		else if (onCloseCallback != null)
		{
			onCloseCallback();
		}
	}

	public void FailedCallbackForPrep(object param)
	{
		// param is expected to be an HttpResponseError; its message becomes the dialog body.
		var error = param as HttpResponseError;

		DialogOk.InitParam dialogParam = DialogOk.InitParam.Create(DialogOk.InitParam.defaultSize,
																   Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle"),
																   error.message,
																   o =>
			{
				// Closing the error dialog sends the player to the event list.
				nextSceneName = Torravan.SceneManager.SceneName.EventList;
				isFinish = true;
				DialogOk.currentDialog.Close();
			},
																   null, "Normal", null);
		DialogOk.Create(gameObject, dialogParam);
	}

	/// <summary>
	/// Every tap handler uses the same two guards: ignore input once a scene change is queued, and
	/// ignore it while bButtonPressed marks another action in progress.
	/// </summary>
	private void OnBackButtonPressed(object param)
	{
		if (isFinish)
		{
			return;
		}

		// 連打対策
		if (bButtonPressed)
		{
			return;
		}

		this.bButtonPressed = true;
		// PeekLastScene gives the scene to return to, and bButtonPressed stays set because the
		// scene is ending.
		GoToNextScene(Torravan.SingletonMono<Torravan.SceneManager>.instance.PeekLastScene());
	}

	private void OnHomeButtonPressed(object param)
	{
		if (isFinish)
		{
			return;
		}

		// 連打対策
		if (bButtonPressed)
		{
			return;
		}

		this.bButtonPressed = true;

		// ホーム画面に戻った際に、遷移していた画面への遷移を防ぐため
		Torravan.SingletonMono<PvpLeagueProxy>.instance.IsFinishedRankingAnimation = false;
		GoToNextScene(Torravan.SceneManager.SceneName.Home);
	}

	/// <summary>
	/// Status is refreshed before moving to LeagueRankOpening. On failure the flag is cleared so
	/// the button can be tapped again.
	/// </summary>
	private void OnNextButtonPressed(object param)
	{
		if (isFinish)
		{
			return;
		}

		// 連打対策
		if (bButtonPressed)
		{
			return;
		}

		this.bButtonPressed = true;

		// ローディング開始
		Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(true);

		Torravan.SingletonMono<PvpLeagueProxy>.instance.GetStatus(
			dto =>
			{
				// ローディング終了
				Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(false);
				Torravan.SingletonMono<PvpLeagueProxy>.instance.IsFinishedRankingAnimation = false;	// ホーム画面に戻った際に、遷移していた画面への遷移を防ぐため
				Torravan.SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Pvp;
				GoToNextScene(Torravan.SceneManager.SceneName.LeagueRankOpening);
			},
			() =>
			{
				// ローディング終了
				Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(false);
				this.bButtonPressed = false;
			}
		);
	}

	// インフォメーションボタンを押下
	private void OnPressInformationButton(object param)
	{
		if (isFinish)
		{
			return;
		}

		// 連打対策
		if (bButtonPressed)
		{
			return;
		}

		// With no URL the tap is ignored and bButtonPressed is not set.
		if (string.IsNullOrEmpty(infoUrl))
		{
			return;
		}

		Torravan.DebugUtils.Log("INFO:URL=" + this.infoUrl, Torravan.DebugUtils.Hockey.SEND_NEVER);

		// The flag stays set while the web view is open, which blocks the other handlers until the
		// close callback clears it.
		this.bButtonPressed = true;

		InfoWebViewDialog.InitParam param2 =
			InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize,
											   Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("PvP.WebView.Reward.Title"),
											   Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
											   o =>
			{
				// バナーを閉じる
				infoWebViewDialog.Close();
				infoWebViewDialog = null;
				this.bButtonPressed = false;
			},
											   infoUrl,
											   true,
											   "Normal"
			);
		infoWebViewDialog = InfoWebViewDialog.Create(Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneGameObject(), param2, 0);
	}

	/// <summary>
	/// Rebuilds the list from scratch: old rows are destroyed, then a new scroll view is created
	/// whose numItems rows OnLoadItem fills on demand. A null or empty ranking shows the
	/// noneRanking panel instead and leaves scrollView null.
	/// </summary>
	private void RefreshScrollView(FOX3api.PvpRanking pvpRanking)
	{
		if (scrollView != null)
		{
			// リストコンテンツを削除
			Torravan.GameObjectHelper.DestroyAllChildren(paramsTop.scrollViewHelper.transform);
			scrollView = null;
		}

		int numItems = (pvpRanking == null || pvpRanking.rankList == null) ? 0 : pvpRanking.rankList.Count;
		if(numItems == 0)
		{
			paramsTop.noneRanking.gameObject.SetActive(true);
			return;
		}

		paramsTop.noneRanking.gameObject.SetActive(false);

		var options = new WidgetCommonScrollView.Options
		{
			NumItems = numItems,
			OnLoadItem = (parent, itemNumber) =>
			{
				// itemNumber indexes rankList directly, so it runs from 0 to numItems - 1. The
				// row's user type and friend status are looked up from friendStatus by clientId.
				var rankingData = pvpRanking.rankList[itemNumber];
				var userType = PvpLeagueProxy.ToUserType(pvpRanking.friendStatus, rankingData.clientId);
				var friendStatus = PvpLeagueProxy.GetFriendStatus(pvpRanking.friendStatus, rankingData.clientId);
				OnLoadItemPlate(parent, itemNumber, rankingData, userType, friendStatus);
			},
			viewArea = 100000.0f,
		};

		scrollView = WidgetCommonScrollView.Create(paramsTop.scrollViewHelper, options);

		// The saved scroll position is adjusted against the new rankList and the row height before
		// it is applied.
		var currentScrollPosition = Torravan.SingletonMono<PvpLeagueProxy>.instance.AdjustScrollPosition(pvpRanking.rankList, paramsTop.scrollViewHelper.widgetHeight);
		scrollView.SetCurrentScrollPosition(currentScrollPosition);
	}

	//	ボタンパネルが読み込まれた際に走る処理
	void OnLoadItemPlate(GameObject parent, int itemNumber, FOX3api.DetailedRankingData rankingData, LeagueRankUserTypes userType, FOX3api.FriendStatus friendStatus)
	{
		// InfiniteItemData records the row index on the new instance.
		GameObject obj = NGUITools.AddChild(parent, itemPrefab);
		obj.AddComponent<InfiniteItemData>().index = itemNumber;
		var widget = obj.GetComponent<WidgetLeagueRankMatchRanking>();
		// Each row captures its own rankingData and friendStatus, so a tap acts on that row's
		// player.
		widget.Setup(userType, rankingData, () =>
		{
			// クリック
			OnClickItem(userType, rankingData, friendStatus);
		});
	}

	// フィルタ作成
	private void SetupFilter()
	{
		// 初期化
		WidgetCommonFilter.Options options = new WidgetCommonFilter.Options
		{
			filterButtonPressed = OnCategoryFilterButtonPressed,
			ascendantButtonPressed = null,
			sortButtonPressed = OnPositionFilterButtonPressed,
			sortProperties = new string[0],
			filterTitleKey = "LeagueRankMatchRanking.Sort.Open.Title",
			labelLinePath = "Init/Prefabs/SceneUI/SceneLeagueRankMatchRanking/LeagueRankMatchFilterLabelLine.prefab",
		};

		// フィルタ
		widgetCommonFilter = WidgetCommonFilter.Create(paramsTop.filterTopObj, options);
		// The category index stored on the proxy preselects the matching filter button.
		var selectedIndex = Torravan.SingletonMono<PvpLeagueProxy>.instance.SelectedRankingCategoryIndex;
		widgetCommonFilter.InitLeagueRankMatchRankingFilterButtons(WidgetCommonFilter.leagueRankMatchRankingCategoryKeys, selectedIndex);

		// 順位トグルボタンの登録
		rankingToggleButton = Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(
				paramsTop.rankingToggleButton.gameObject,
				OnPositionFilterButtonPressed
			);
	}

	/// <summary>
	/// The scroll position is saved before the category changes. The ranking type derived from the
	/// new index then selects which ranking is shown.
	/// </summary>
	private void OnCategoryFilterButtonPressed(WidgetCommonFilter.ButtonInfo buttonInfo)
	{
		// 直前の表示位置を保存
		Torravan.SingletonMono<PvpLeagueProxy>.instance.SaveScrollPosition(scrollView);

		Torravan.SingletonMono<PvpLeagueProxy>.instance.SelectedRankingCategoryIndex = buttonInfo.filterIndex;
		var rankingType = Torravan.SingletonMono<PvpLeagueProxy>.instance.GetCurrentSelectedRankingType();
		var pvpRanking = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.GetSelectedRanking();

		ModifyRanking(rankingType, pvpRanking);
	}

	private void OnPositionFilterButtonPressed(object param)
	{
		// 直前の表示位置を保存
		Torravan.SingletonMono<PvpLeagueProxy>.instance.SaveScrollPosition(scrollView);

		// Toggles IsSelectedRankingPositionTop, then re-reads the selected ranking type and
		// ranking before redrawing.
		Torravan.SingletonMono<PvpLeagueProxy>.instance.IsSelectedRankingPositionTop = !Torravan.SingletonMono<PvpLeagueProxy>.instance.IsSelectedRankingPositionTop;
		var rankingType = Torravan.SingletonMono<PvpLeagueProxy>.instance.GetCurrentSelectedRankingType();
		var pvpRanking = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.GetSelectedRanking();

		ModifyRanking(rankingType, pvpRanking);
	}

	/// <summary>
	/// Updates the header labels and the toggle button, then shows the ranking. If IsCachedRanking
	/// is true the cached copy is used; otherwise GetRanking stores the server result in the cache
	/// and it is read back with GetSelectedRanking. The pvpRanking argument is used only in the
	/// cached branch.
	/// </summary>
	private void ModifyRanking(FOX3api.RankingType rankingType, FOX3api.PvpRanking pvpRanking)
	{
		int rankingCategoryIndex = Torravan.SingletonMono<PvpLeagueProxy>.instance.SelectedRankingCategoryIndex; // カテゴリのインデックス
		bool isPositionTop = Torravan.SingletonMono<PvpLeagueProxy>.instance.IsSelectedRankingPositionTop; // 順位昇順

		// コントロール設定
		paramsTop.rankingPosition.text = PvpLeagueProxy.ToRankingPositionText(isPositionTop);
		paramsTop.headLabel.text = PvpLeagueProxy.GetRankingHeaderText(rankingCategoryIndex, isPositionTop);
		rankingToggleButton.SetEnable(rankingType != FOX3api.RankingType.FRIEND_RANKING); // フレンドの場合ボタンは押下できない

		if(Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.IsCachedRanking(rankingType))
		{
			// ランキングがキャッシュされているので、再利用

			// 自分のランキングを更新
			ModifyMyRank(pvpRanking.userRank);

			// スクロールビュー更新
			RefreshScrollView(pvpRanking);
		}
		else 
		{
			// キャッシュされていないので、サーバーからランキングを取得
			Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp (true);

			var seasonId = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingSeasonId;
			var leagueId = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingLeagueId;

			// On failure only the loading mark is hidden, and the list already built stays on
			// screen.
			Torravan.SingletonMono<PvpLeagueProxy>.instance.GetRanking(seasonId, leagueId, rankingType, (dto) =>
			{
                // ローディング終了
                Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp (false);

				// キャッシュする
				Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.SetRanking(rankingType, dto);
				var rankingResult = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingCacheManager.GetSelectedRanking();

				// 自分のランキングを更新
				ModifyMyRank(rankingResult.userRank);

				// スクロールビュー更新
				RefreshScrollView(rankingResult);
			}, () => Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp (false));
		}
	}

	private void ModifyMyRank(FOX3api.DetailedRankingData userRank)
	{
		paramsTop.myRankingWidget.Modify(userRank);
	}

	// アイテムをクリック
	private void OnClickItem(LeagueRankUserTypes userType, FOX3api.DetailedRankingData rankingData, FOX3api.FriendStatus friendStatus)
	{
		if(isFinish)
		{
			return;
		}

		// 連打対策
		if(bButtonPressed)
		{
			return;
		}
		
		bButtonPressed = true;

		// The scroll position is saved before leaving so it can be restored on return.
		Torravan.SingletonMono<PvpLeagueProxy>.instance.SaveScrollPosition(scrollView);

		// Tapping the user's own row opens the match record screen once GetHistory succeeds. Any
		// other row loads that player's public profile for the friend deck screen.
		if(userType == LeagueRankUserTypes.User)
		{
			// ローディング開始
			Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(true);

			// バトル履歴があればだせる
			var leagueId = Torravan.SingletonMono<PvpLeagueProxy>.instance.RankingLeagueId;
			Torravan.SingletonMono<PvpLeagueProxy>.instance.GetHistory(leagueId,
				(dto) => {
					// ローディング終了
					Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(false);
					GoToNextScene(Torravan.SceneManager.SceneName.LeagueRankMatchRecord);
				},
				delegate {
					// ローディング終了
					Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(false);
					bButtonPressed = false;
				});
		}
		else
		{
			// Friends get Remove; other players get Approve, Request or Sent from friendStatus,
			// and any other status leaves friendDeckMode as it was.
			switch (userType)
			{
				case LeagueRankUserTypes.Friend:
					Torravan.SingletonMono<FriendProxy>.instance.friendDeckMode = FriendProxy.FriendDeckMode.Remove;
					break;
				default:
					switch (friendStatus)
					{
						case FOX3api.FriendStatus.REQUEST_RECEIVED:
							Torravan.SingletonMono<FriendProxy>.instance.friendDeckMode = FriendProxy.FriendDeckMode.Approve;
							break;
						case FOX3api.FriendStatus.NONE:
							Torravan.SingletonMono<FriendProxy>.instance.friendDeckMode = FriendProxy.FriendDeckMode.Request;
							break;
						case FOX3api.FriendStatus.REQUEST_SENT:
							Torravan.SingletonMono<FriendProxy>.instance.friendDeckMode = FriendProxy.FriendDeckMode.Sent;
							break;
					}
					break;
			}

            // ローディング開始
			Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp (true);

			// Callbacks are registered on FriendProxy before SendSearch, so the response reaches
			// CallbackSearch and a failure clears the tap guard.
			Torravan.SingletonMono<FriendProxy>.instance.SetCompleteCallback (this.CallbackSearch);
			Torravan.SingletonMono<FriendProxy>.instance.SetFailedCallback (delegate {
				// ローディング終了
				Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(false);
				bButtonPressed = false;
			});
			Torravan.SingletonMono<FriendProxy>.instance.SendSearch (rankingData.clientId);
		}
	}

	/// <summary>
	/// Copies the name, id, players and division from the fetched public profile into FriendProxy's
	/// selected fields before the friend deck scene opens.
	/// </summary>
	private void CallbackSearch (HttpCommand command, object result)
	{
        // ローディング終了
        Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(false);

		Torravan.SingletonMono<FriendProxy>.instance.selectedName = Torravan.SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.name;
		Torravan.SingletonMono<FriendProxy>.instance.selectedId = Torravan.SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.clientId;
		Torravan.SingletonMono<FriendProxy>.instance.selectedPlayers = Torravan.SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.players;
		Torravan.SingletonMono<FriendProxy>.instance.selectedDivisionId = Torravan.SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.divisionId;

        GoToNextScene(Torravan.SceneManager.SceneName.FriendDeck);
	}

	/// <summary>
	/// SetupFilter must run before ModifyRanking, which uses the rankingToggleButton that
	/// SetupFilter creates.
	/// </summary>
	private void SetupVisual(FOX3api.RankingType rankingType, FOX3api.PvpRanking pvpRanking)
	{
		SetupMyRank(pvpRanking.userRank);
		SetupFilter();
		ModifyRanking(rankingType, pvpRanking);
	}

	private void SetupMyRank(FOX3api.DetailedRankingData userRank)
	{
		var userType = LeagueRankUserTypes.User;
		var friendStatus = FOX3api.FriendStatus.NONE;
		// The user's own widget always uses the User type, so a tap on it takes the match record
		// path in OnClickItem.
		paramsTop.myRankingWidget.Setup(userType, userRank, () => {
			OnClickItem(userType, userRank, friendStatus);
		});
	}

	/// <summary>
	/// Only queues the change: UpdateScene returns isFinish, and FinishScene passes nextSceneName
	/// to ChangeScene. Handlers do not clear bButtonPressed after calling this.
	/// </summary>
	private void GoToNextScene(Torravan.SceneManager.SceneName sceneName)
	{
		this.isFinish = true;
		this.nextSceneName = sceneName;
	}
}
