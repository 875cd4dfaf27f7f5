/*
 * Scene listing the available head coach cards in a scroll view, with a NEW mark on cards the user
 * has never been shown. InitCoachList fetches the managers from KadaiProxy, reverses their order
 * and, if any exist, records them in the history saved in UserData before building the scroll
 * view. OnLoadCoachItem then builds each card from the same index into configKadaiManagers and
 * isNewList. A tap or the back button sets nextSceneName and isFinish, which UpdateScene reports,
 * and FinishScene changes to that scene. During tutorials, scrolling is disabled and the first
 * card loaded at the coach list step is handed to the tutorial helper.
 */
using UnityEngine;
using Menu;
using Torravan;
using System.Collections.Generic;
using FOX3api;

public class SceneHeadCoachList : SceneTop<SceneHeadCoachList>
{
	/// <summary>
	/// Kept in display order, so an item number from the scroll view indexes both this list and
	/// isNewList.
	/// </summary>
	private List<ConfigKadaiManager>	configKadaiManagers;
	private GameObject					ui;
	/// <summary>
	/// Holds the background of the first card loaded during the league tutorial step;
	/// FinishedFadeInScene passes it to the tutorial helper.
	/// </summary>
	private UIWidget					firstHeadCoachStatus;
	/// <summary>
	/// ヘッドコーチ一覧の演出済み表示履歴.
	/// </summary>
	private HeadCoachListHistory		history;
	/// <summary>
	/// 一覧表示時にNEWの表示を行うかのリスト.
	/// </summary>
	private List<bool> 					isNewList;

	protected override void InitScene()
	{
		ui = SceneManager.instance.GetNowSceneUI();
		Header.MenuHeader.ShowInGameObject( ui, false );

		var footerOptions = new WidgetCommonFooter.Options();
		footerOptions.backButtonPressed = OnBackButtonPressed;
		WidgetCommonFooter.Create( ui, footerOptions );

		WidgetCommonTitleBar.Create( ui, "Icons_Coach", SingletonMono<LocalizationProxy>.instance.GetKey( "KadaiCoachList.BannerTitle" ) );

		SingletonMono<MenuBG>.instance.ShowBackground( "Init/SingleFiles/BG/BG_Common03.png", true );

		InitCoachList();
	}

	private void OnLoadCoachItem( GameObject parent, int itemNumber )
	{
		var prefab = BundleResource.Load<GameObject>( "Init/Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetKadaiHeadCoachStatus.prefab" );
		var go			= NGUITools.AddChild( parent, prefab );
		var container	= go.AddComponent<InfiniteItemData>();
		container.index = itemNumber;

		var configKadaiManager = configKadaiManagers[ itemNumber ];
		var options		 = new WidgetKadaiHeadCoachStatus.Options();
		options.configKadaiManager	= configKadaiManager;
		options.callbackFunc		= OnClickButton;
		options.callbackParam		= itemNumber;
		// Reads isNewList by the same item number, so SetupHeadCoachListHistory has to build that
		// list before the scroll view is created.
		options.dispNewIcon			= isNewList [itemNumber];

		WidgetKadaiHeadCoachStatus status = go.GetComponent<WidgetKadaiHeadCoachStatus>();
		status.Init( options );

		// チュートリアル中はスクロールを禁止する
		if ( SingletonMono<TutorialProxy>.instance.IsInTutorial )
		{
			status.SetDragScrollViewEnabled( false );
		}

		// リーグマッチチュートリアルで非ロック状態のカードをいよいよ押す
		if ( firstHeadCoachStatus == null
			&& SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.V15_HEAD_COACH_LIST_1 )
		{
			firstHeadCoachStatus = status.background;
		}
	}

	protected override void FinishedFadeInScene()
	{
		// リーグマッチチュートリアルのコーチ説明
		if ( SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.V15_HEAD_COACH_LIST_1 )
		{
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial( firstHeadCoachStatus, TutorialDelegate );
		}
	}

	/// <summary>
	/// リーグマッチチュートリアルの枠を一番目にしたときのデリゲート
	/// </summary>
	/// <param name="currentStep"></param>
	private void TutorialDelegate( TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE currentStep )
	{
	}

	private void OnClickButton( object param )
	{
		// The item number was boxed as callbackParam in OnLoadCoachItem and is unboxed here.
		OnTapItem( base.gameObject, (int)param );
	}

	private void OnTapItem( GameObject go, int itemNumber )
	{
		SingletonMono<KadaiProxy>.instance.SelectedManagerId = configKadaiManagers[ itemNumber ].id;
		// Only the coach that is already current opens its detail scene, and not at the
		// HEAD_COACH_COMPARE_1 tutorial step; any other coach, or that step, opens the compare
		// scene.
		if( SingletonMono<KadaiProxy>.instance.SelectedManagerId == SingletonMono<KadaiProxy>.instance.currentKadaiManagerId
			&& SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep != TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_1) 
		{
			nextSceneName =	SceneManager.SceneName.KadaiHeadCoach;
		}
		else
		{
			nextSceneName = SceneManager.SceneName.KadaiHeadCoachCompare;
		}
		// Set after nextSceneName so that FinishScene sees the chosen scene.
		isFinish = true;
	}


	/// <summary>
	/// ヘッドコーチリスト通知演出済み表示履歴 を設定する
	/// </summary>
	private void SetupHeadCoachListHistory()
	{
		bool isHistoryChanged = false;
		history = SingletonMono<UserData>.instance.headCoachListHistory;

		//初期化
		if (history == null) {
			history = new HeadCoachListHistory();
			isHistoryChanged = true;
		}

		//表示するデータのリストを作成する
		isNewList	= new List<bool>();
		for( int num = 0 ; num < configKadaiManagers.Count ; num++ ){
			bool newFlg = false;
			// A coach is NEW only the first time its id is seen and is registered at once; for
			// example, with history {1} and ids [3, 1], isNewList becomes [true, false] and the
			// history becomes {1, 3}.
			if (history.IsExist (configKadaiManagers [num].id) == true) {
				newFlg = false;
			}else{
				history.RegisterId (configKadaiManagers [num].id);
				newFlg = true;
				isHistoryChanged = true;
			}
			isNewList.Add (newFlg);
		}

		//履歴を更新する
		if (isHistoryChanged == true) {
			SingletonMono<UserData>.instance.headCoachListHistory = history;
			SingletonMono<UserData>.instance.ForceSave ();
		}
	}

	public void InitCoachList()
	{
		// リーグマッチチュートリアル中はロックされているカードを表示しない
		bool shouldIgnoreLocked = ( SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep != TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.V15_HEAD_COACH_LIST_1 );

		var managers = SingletonMono<KadaiProxy>.instance.GetAvailableKadaiManagers( shouldIgnoreLocked );

		// リーグマッチチュートリアル中で全てロックされていたら
		if ( shouldIgnoreLocked == false && managers.Count == 0 )
		{
			// At that tutorial step, if the list including locked cards is empty, it asks again
			// with locked cards ignored.
			managers = SingletonMono<KadaiProxy>.instance.GetAvailableKadaiManagers( true );
		}

		configKadaiManagers = new List<ConfigKadaiManager>();
		// リスト表示の順序を逆にする
		if ( managers != null && managers.Count > 0 )
		{
			// Reverses the order, so managers [A, B, C] are shown as C, B, A.
			for( int idx = managers.Count-1; idx >= 0; --idx )
			{
				configKadaiManagers.Add( managers[ idx ] );
			}
		}

		var no_kadai		= ( configKadaiManagers == null || configKadaiManagers.Count == 0 );
		var noKadaiObject	= ui.transform.FindChild( "NoKadai" );
		noKadaiObject.gameObject.SetActive( no_kadai );

		// Returning here also skips the history update and the scroll view, so no card is ever
		// loaded.
		if ( no_kadai )
		{
			// カードが無い時はなにもしない
			return;
		}

		//履歴の設定
		SetupHeadCoachListHistory();

		var scrollView		= ui.transform.FindChild( "KadaiPanel" ).gameObject;

		var scrollOptions   = new WidgetCommonScrollView.Options();
		scrollOptions.NumItems    = configKadaiManagers.Count;
		scrollOptions.OnLoadItem  = OnLoadCoachItem;
		scrollOptions.viewArea    = 100000; // widgetCommonScrollView.widthはスクロールさせる分も合っている為、広く設定
		WidgetCommonScrollView scrollCoach = WidgetCommonScrollView.Create( scrollView.GetComponent<WidgetCommonScrollViewHelper>(), scrollOptions );

		// チュートリアル中はスクロールを禁止する
		if ( SingletonMono<TutorialProxy>.instance.IsInTutorial )
		{
			scrollCoach.SetEnabledScroll( false );
			scrollCoach.SetDragScrollViewEnabled( false );
		}
	}

	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene( nextSceneName, true );
	}

	private void OnBackButtonPressed( object param )
	{
		isFinish = true;
		// ガチャからの遷移なら
		if ( SingletonMono<SceneManager>.instance.PeekLastScene() == SceneManager.SceneName.DivergenceResult )
		{
			nextSceneName = SceneManager.SceneName.DivergenceList;
		}
		else
		{
			nextSceneName = SingletonMono<SceneManager>.instance.PeekLastScene();
		}
	}
}
