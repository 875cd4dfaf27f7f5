/*
 * Runs the match top menu, which has two swipeable pages: league play at index 0 and challenge
 * category selection at index 1. InitScene builds the pages, header and swipe footer.
 * IsFinishInitScene is a state machine advanced on each call: it waits for mounted data and quest
 * status, requests challenge status, then sets up the pages and tutorial highlights, and for
 * exhibition raises a head coach or continue-challenge dialog. Handlers pick the next scene by
 * setting nextSceneName and isFinish; UpdateScene returns isFinish and FinishScene performs the
 * change. MatchProxy.matchType picks the starting page and is rewritten whenever the shown page
 * changes.
 */
using UnityEngine;
using GameHome;
using FOX3api;
using Torravan;

public class SceneMatchTop : Torravan.SceneTop<SceneMatchTop> {

	/// <summary>
	/// Page count. pageObjTbl and the plate path table are sized from it, and the rest of the class
	/// indexes slot 0 as the league page and slot 1 as the challenge page directly.
	/// </summary>
	private int QUEST_OBJECT_NUM = 2;

	/// <summary>
	/// Incremented by Update; IsFinishInitScene compares it with initPreLocalFrame to hold back the
	/// final init step until Update has run again.
	/// </summary>
	private int localFrame;
	private SwipeFooter swipeFooter;
	private GameObject ui;
	public GameObject[] pageObjTbl;
	public Header.MenuHeader myMenuHeader = null;

	/// <summary>
	/// Set once the head coach dialog has opened; after that IsHeadCoachExpire with its default
	/// argument reports false, so the dialog is not offered twice.
	/// </summary>
	private bool bHeadCoachExpire = false;
	private bool isTutorialLoaded;
	MatchLeague matchLeague;
	MatchChallengeCategorySelect matchChallengeCategorySelect;
	private int DISP_PLATE_NUM = 2;

	/// <summary>
	/// Init goes WaitQuestStatus, WaitChallengeStatus, ReadyDatas, End. The move out of
	/// WaitChallengeStatus happens in the challenge status callback, not in the switch.
	/// </summary>
	enum InitMode
	{
		WaitQuestStatus,				// クエストの情報待ち
		WaitChallengeStatus,			// チャレンジの情報待ち
		ReadyDatas,				// クエストの情報更新
		End,
	}
	InitMode initMode;
	int initPreLocalFrame;

	enum Step
	{
		Init,
		Update,
		End,
	}
	/// <summary>
	/// Guards MakeContinueDialog so its body runs once; the flag is also set when no challenge is
	/// in progress.
	/// </summary>
	bool bContinueDialog = false;

    //--------------------------------------------------------------------
	#region SceneTop<SceneMatchTop>
	//--------------------------------------------------------------------
    public override void Start()
    {
	    base.Start();
    }

    public override void Awake()
    {
	    base.Awake();
    }

    protected override bool IsFinishInitScene()
    {
        // Nothing advances until the Juego scene data is mounted.
        if(SceneDownload.IsMountFinishedForJuegoScenes == false) {
            return false;
        }

		bool bResult = false;
		switch( initMode ) {
			case InitMode.WaitQuestStatus:
				if( SingletonMono<MatchProxy>.instance.completedQuestStatus == true ) {
					// Registered before the request is sent. Only a challenge_status completion
					// moves init to ReadyDatas; any other command reaching this callback changes
					// nothing.
					SingletonMono<ChallengeProxy>.instance.SetCompleteCallback( (command, result) =>
					{
						if( command == HttpCommand.challenge_status ) {
							// 受け取ったら次へ
							initMode = InitMode.ReadyDatas;
						}
					} );
					SingletonMono<ChallengeProxy>.instance.RequestChallengeStatus();
					initMode = InitMode.WaitChallengeStatus;
				}
				break;
			// Nothing to do; the callback registered above switches to ReadyDatas.
			case InitMode.WaitChallengeStatus:
				break;
			// All of ReadyDatas runs within one call, in this order: an optional exhibition
			// dialog, page setup, footer plates, the tutorial step, then End.
			case InitMode.ReadyDatas:
				// 非公式試合ならチャレンジ中かの確認を行う
				if( SingletonMono<MatchProxy>.instance.matchType == MatchProxy.MatchTypes.Exhibition ) {
					// ヘッドコーチの再選択
					if( IsHeadCoachExpire() ) {
						// Only one prompt is raised, and an expired head coach takes precedence
						// over the continue-challenge dialog.
						CallHeadCoachChange();
					}
					// 監督方針変更の選択
					else if( IsKadaiNoActive() ) {
						CallKadaiNoActive();
					}
					// チャレンジを続けますか？
					else {
						MakeContinueDialog();
					}
				}
				// A slot stays null when InitVisuals found no such child under Panel, so each page
				// is set up only if present.
				if(pageObjTbl != null)
				{
					if(pageObjTbl[0] != null)
					{
						matchLeague = pageObjTbl[0].GetComponent<MatchLeague>();
						if(matchLeague != null)
						{
							matchLeague.Setup();
						}
					}

					if(pageObjTbl[1] != null)
					{
						matchChallengeCategorySelect = pageObjTbl[1].GetComponent<MatchChallengeCategorySelect>();
						if(matchChallengeCategorySelect != null)
						{
							// The challenge page is reset to its first story page before Setup.
							matchChallengeCategorySelect.storyNowPage = 0;
							matchChallengeCategorySelect.Setup();
						}
					}
				}
				swipeFooter.CallSetupAllPlate();
				// Tutorial progression runs once per scene instance. Each recognised step names
				// the widgets to highlight; GRADE_UP_1 does nothing; any other step logs a warning
				// and falls back to the league Go button.
				if (!isTutorialLoaded)
				{
					switch (SingletonMono<TutorialProxy>.instance.CurrentStep)
					{
					case TutorialProxy.TUTORIAL_STEP.V15_MATCH_TOP_1:
						SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(matchLeague.GetGoButtonIcon(), null, myMenuHeader.GetTicketArea());
						break;
					case TutorialProxy.TUTORIAL_STEP.MATCH_RESULT_MATCH_TOP_1:
						SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(swipeFooter.widgetCommonFooter.GetBackButtonWidget(), null, matchLeague.GetFirstWidgetGradeIcon());
						break;
					case TutorialProxy.TUTORIAL_STEP.CHALLENGE_1:
					{
						SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(matchChallengeCategorySelect.tutorialHighlightArea, null, null);
						break;
					}
					case TutorialProxy.TUTORIAL_STEP.GRADE_UP_1:
						break;
					default:
						DebugUtils.LogWarning(SingletonMono<TutorialProxy>.instance.CurrentStep + " is not a supported step in match top tutorial");
						SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(matchLeague.GetGoButtonIcon(), null, null);
						break;
					}
					isTutorialLoaded = true;
				}
				// Recording the frame here makes End return true only on a call after Update has
				// incremented localFrame again.
				initMode = InitMode.End;
				initPreLocalFrame = localFrame;
				break;
			case InitMode.End:
				if( initPreLocalFrame != localFrame ) {
					bResult = true;
				}
				break;
		}

		return bResult;
    }

	/// <summary>
	/// Builds the scene UI. It requests quest status if none is held and collects the two page
	/// objects under Panel, which start inactive. It then spawns the footer on the page matching
	/// matchType, shows the header and background, and disables the footer while the tutorial is
	/// unfinished.
	/// </summary>
	private void InitVisuals()
	{
		SingletonMono<MatchProxy>.instance.RequestQuestStatusIfNoneAvailable();

		// UIの生成 
		ui = SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
		Transform panelTransform = ui.transform.FindChild("Panel");

		// フッターの初期化 
		SwipeFooter.Options footerOptions = new SwipeFooter.Options();
		footerOptions.backButtonPressed = OnClickBack;

		// ページオブジェクトの登録 
		int pageNum = QUEST_OBJECT_NUM;
		pageObjTbl = new GameObject[pageNum];

		// ページ１ 
		Transform pageTran1 = panelTransform.FindChild("MatchLeague");
		if(pageTran1 != null)
		{
			pageObjTbl[0] = pageTran1.gameObject;
			pageObjTbl[0].SetActive(false);
		}

		// ページ２ 
		Transform pageTran2 = panelTransform.FindChild("MatchChallengeCategorySelect");
		if(pageTran2 != null)
		{
			pageObjTbl[1] = pageTran2.gameObject;
			pageObjTbl[1].SetActive(false);
		}

		// 基本設定 
		footerOptions.dispPlateNum = DISP_PLATE_NUM;
		footerOptions.pageTable = pageObjTbl;

		switch(SingletonMono<MatchProxy>.instance.matchType)
		{
		case MatchProxy.MatchTypes.QuestLeague:
		default:
			// Exhibition starts on page 1; QuestLeague and any other type start on page 0. These
			// are the same indices CallbackChange maps back to match types.
			footerOptions.startNo = 0;
			break;
		case MatchProxy.MatchTypes.Exhibition:
			footerOptions.startNo = 1;
			break;
		}

		// プレート 
		footerOptions.platePathTable = new string[pageNum];
		// Every page gets the same plate prefab; CallbackSetupPlate then gives each plate its own
		// title and icon.
		for(int loopCounter = 0; loopCounter < footerOptions.pageTable.Length; ++loopCounter)
		{
			footerOptions.platePathTable[loopCounter] = "Prefabs/SceneUI/SceneMatchTop/QuestSwipeFooterPlate";
		}

		footerOptions.callbackChange = CallbackChange;
		footerOptions.callbackSetupPlate = CallbackSetupPlate;

		// 位置関連 
		footerOptions.centerPosition = new Vector3(0.0f, -10.00f, 0.0f);
		footerOptions.circleScale = new Vector2(0.8f, 1.0f);
		footerOptions.loop = true;

		// 生成 
		swipeFooter = SwipeFooter.Spawn(ui.transform, footerOptions);

		// The next button is hidden for exhibition, as CallbackChange also does when page 1 is
		// shown.
		switch(SingletonMono<MatchProxy>.instance.matchType)
		{
		case MatchProxy.MatchTypes.QuestLeague:
		default:
			swipeFooter.SetDispNextButton(true);
			break;
		case MatchProxy.MatchTypes.Exhibition:
			swipeFooter.SetDispNextButton(false);
			break;
		}

		// ヘッダー
		myMenuHeader = Header.MenuHeader.ShowInGameObject(SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI());

		// 背景
		switch(SingletonMono<MatchProxy>.instance.matchType)
		{
		case MatchProxy.MatchTypes.QuestLeague:
		default:
			SingletonMono<Menu.MenuBG>.instance.ShowBackground( "Init/SingleFiles/BG/BG_Common01.png" );
			break;
		case MatchProxy.MatchTypes.Exhibition:
			SingletonMono<Menu.MenuBG>.instance.ShowBackground( "Init/SingleFiles/BG/BG_Common01.png" );
			break;
		}

		if(!SingletonMono<TutorialProxy>.instance.IsTutorialFinished)
		{
			swipeFooter.SetEnabled(false);
		}
	}

	// プレート切り替え時のコールバック 
	void CallbackChange(int now, int pre, GameObject nowObj, GameObject prevObj)
	{
		if(this.swipeFooter == null)
		{
			return;
		}

		switch(now)
		{
		case 0:	// リーグ戦 
		default:
			SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.QuestLeague;
			swipeFooter.SetDispNextButton(true);
			matchLeague.OnSelect();
			break;
		case 1:	// 非公式試合 
			SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
			swipeFooter.SetDispNextButton(false);
			matchChallengeCategorySelect.OnSelect();
			break;
		}
	}

	// プレートの初期化のセットアップ 
	void CallbackSetupPlate(int no, GameObject obj)
	{
		// Index 1 gets the challenge title key and icon; every other index gets the league ones.
		// The plate prefab must have TitleLabel and Icon children.
		UILabel uiLabelTitle = obj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
		UISprite uiSpriteIcon = obj.transform.FindChild("Icon").GetComponent<UISprite>();

		switch(no)
		{
		case 0:	// リーグ戦 
		default:
			uiLabelTitle.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Quest.League.PlateName");
			uiSpriteIcon.spriteName = "Icons_OfficialMatch";
			break;
		case 1:	//非公式試合 
			uiLabelTitle.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.CategorySelect.PlateNameNoMatch");
			uiSpriteIcon.spriteName = "Icons_Challenge";
			break;
		}
	}

	// ホームへ戻る 
	public void OnClickBack(object param) {
		// Leaves for Home only once quest status has completed; until then the click just logs and
		// the scene stays.
		if(SingletonMono<MatchProxy>.instance.completedQuestStatus)
		{
			nextSceneName = Torravan.SceneManager.SceneName.Home;
			isFinish = true;
		}
		else
		{
			DebugUtils.Log("Now Loading QuestStatus... Can't back");
		}
	}
	// クエスト選択チャレンジ選択へ行く 
	public void OnSelectChallenge( ConfigChallengeStory story ) {
		SingletonMono<MatchProxy>.instance.selectedChallengeStory = story;
		nextSceneName = Torravan.SceneManager.SceneName.ChallengeKadaiSelect;
		isFinish = true;
	}
	// ヘッドコーチ管理へ 
	public void OnClickMiddle(object param) {
		// Both quest-status flags are cleared before moving to the head coach scene, so MatchProxy
		// no longer reports the status as completed or requested.
		if(SingletonMono<MatchProxy>.instance.completedQuestStatus)
		{
			SingletonMono<MatchProxy>.instance.completedQuestStatus = false;
			SingletonMono<MatchProxy>.instance.isRequestQuestStatus = false;
			nextSceneName = Torravan.SceneManager.SceneName.KadaiHeadCoach;
			isFinish = true;
		}
		else
		{
			DebugUtils.Log("Now Loading QuestStatus... Can't middle");
		}
	}

	// 決定 → 試合へ行く 
	public void OnClickSubmit(object param) {
		// The !isFinish check stops a second submit from restarting opponent model creation once a
		// scene change is pending. The opponent cache is cleared before new models are started,
		// and the pressed button is disabled.
		if(!isFinish && SingletonMono<MatchProxy>.instance.completedQuestStatus)
		{
			SingletonMono<JuegoMatch.PlayerModeCacheManager>.instance.ClearCache( JuegoMatch.MatchDef.TeamSide.Opponent );
			SingletonMono<JuegoMatch.PlayerModeCacheManager>.instance.StartCreateModel( JuegoMatch.MatchDef.TeamSide.Opponent );
			SimpleButtonBase.current.SetEnable(false);

			nextSceneName = Torravan.SceneManager.SceneName.MatchSetting;
			isFinish = true;
		}
		else
		{
			DebugUtils.Log("Now Loading QuestStatus... Can't submit");
		}
	}

	public void GotoChangeManager() {
		nextSceneName = Torravan.SceneManager.SceneName.HeadCoachList;
		isFinish = true;
	}

	public void RestartScene() {
		nextSceneName = Torravan.SceneManager.SceneName.MatchTop;
		isFinish = true;
	}

    /// <summary>
    /// 毎フレーム呼ばれます。
    /// </summary>
    public override void Update()
    {
		base.Update();

		++localFrame;
	}

    //--------------------------------------------------------------------
    /// <summary>
    /// シーン内の初期化処理。（派生クラスで必要に応じてoverrideしてください）
    /// </summary>
    //--------------------------------------------------------------------
    protected override void InitScene()
    {
		InitVisuals();
	}
	#endregion SceneTop<SceneMatchTop>

	//--------------------------------------------------------------------
	// ヘッドコーチが任期切れかどうか
	public bool IsHeadCoachExpire( bool once = true )
	{
		// With once true (the default) this returns false after CallHeadCoachChange has run; with
		// once false it always asks KadaiProxy.
		if( once && bHeadCoachExpire ) {
			return false;
		}
		return SingletonMono<KadaiProxy>.instance.IsExpireCurrentHeadCoach();
	}

	// ヘッドコーチの変更
	public void CallHeadCoachChange()
	{
		bHeadCoachExpire = true;

		HeadCoachChange.InitParam initParam = new HeadCoachChange.InitParam();
		// 決定
		initParam.callback = CallbackHeadCoachChange;
		HeadCoachChange.Create( gameObject, initParam );
	}

	void CallbackHeadCoachChange( HeadCoachChange.ResultType resultType )
	{
		// Any result other than SelectedDefaultHeadCoach goes to the head coach list; choosing the
		// default coach reloads this scene.
		switch (resultType) {
			case HeadCoachChange.ResultType.GotoSelectHeadCoach:
			default:
				GotoChangeManager();
				break;
			case HeadCoachChange.ResultType.SelectedDefaultHeadCoach:
				RestartScene();
				break;
		}
	}

	//--------------------------------------------------------------------
	// 監督方針が無くなってるかの確認
	public bool IsKadaiNoActive( bool once = true )
	{
		return false;	// ここできない仕様に
	}
	
	// 監督方針ないとき
	public void CallKadaiNoActive()
	{
		KadaiNoActive.InitParam initParam = new KadaiNoActive.InitParam();
		// 決定
		initParam.callback = CallbackKadaiNoActive;
		KadaiNoActive.Create( gameObject, initParam );
	}
	
	void CallbackKadaiNoActive( KadaiNoActive.ResultType resultType )
	{
		// League selection, and any unknown result, switches matchType to the league and reloads
		// this scene. SelectNo goes through OnClickBack, so it leaves only once quest status has
		// completed.
		switch (resultType) {
			case KadaiNoActive.ResultType.SelectLeague:
			default:
				SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.QuestLeague;
				RestartScene();
				break;
			case KadaiNoActive.ResultType.SelectNo:
				OnClickBack(null);
				break;
		}
	}

    //--------------------------------------------------------------------
    /// <summary>
    /// シーン内の終了処理。
    /// nextSceneName にセットされたシーンへ遷移します。
    /// </summary>
    //--------------------------------------------------------------------
    protected override void FinishScene()
    {
		// The menu background is hidden only when returning Home.
		if(nextSceneName == Torravan.SceneManager.SceneName.Home) {
			SingletonMono<Menu.MenuBG>.instance.Hide();
		}
	
		SingletonMono<Torravan.SceneManager>.instance.ChangeScene(nextSceneName);
	}

    //--------------------------------------------------------------------
    /// <summary>
    /// UI処理を継続するか判断。（派生クラスで必要に応じてoverrideしてください）
    /// </summary>
    /// <returns>シーン終了のフラグ。</returns>
    //--------------------------------------------------------------------
    protected override bool UpdateScene()
    {
		if(SingletonMono<MatchProxy>.instance != null && SingletonMono<MatchProxy>.instance.completedQuestStatus)
		{
		}
		return isFinish;
    }


	// チャレンジを続けますか？
	public void MakeContinueDialog()
	{
		if( bContinueDialog ) {	// 2回目ブロック
			return;
		}

		// A dialog appears only when the stored report has a challengeId above 0, and during the
		// tutorial the challenge is discontinued without asking. Both dialog buttons call
		// OnClickContinueDialog, which tells them apart by the button position it receives.
		ChallengeStatusReport reportOut = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
		if( reportOut != null && reportOut.challengeId > 0 ) {
			// チュートリアル中は、この選択無しで中断する
			if( !SingletonMono<TutorialProxy>.instance.IsTutorialFinished ) {
				DiscontinueChallenge();
			} else {
				DialogYesNo.InitParam param = DialogYesNo.InitParam.Create
					( DialogYesNo.InitParam.defaultSize
					, SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.Dialog.ContinueTitle" )
					, SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.Dialog.ContinueMessage" )
					, OnClickContinueDialog, OnClickContinueDialog, null, null, "Normal", null );
				DialogYesNo.Create( gameObject, param );
			}
		}

		// Set on every call that passes the guard, even with no challenge, so later calls do
		// nothing.
		bContinueDialog = true;
	}

	public void MakeDeleteDialog()
	{
		// Same challenge check as MakeContinueDialog but with no once-guard; both buttons route to
		// OnClickDeleteDialog.
		ChallengeStatusReport reportOut = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
		if( reportOut == null || reportOut.challengeId <= 0 ) {
			return;
		}

		{
			DialogYesNo.InitParam param = DialogYesNo.InitParam.Create
				( DialogYesNo.InitParam.defaultSize
				, SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.Dialog.DeleteTitle" )
				, SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.Dialog.DeleteMessage" )
				, OnClickDeleteDialog, OnClickDeleteDialog, null, null, "Normal", null );
			DialogYesNo.Create( gameObject, param );
		}
	}

	// チャレンジ中断のリストが取れなかった
	public void FailedChallengeDiscontinue(object param)
	{
		// とりあえず閉じるための処理を行う
		SingletonMono<CommMarkPanel>.instance.SetDisp( false );
	}

	// チャレンジ中断のリストが返ってきた
	public void RequestCompletedForChallengeDiscontinue(HttpCommand command, object result)
	{
		// Only the discontinue response is handled: the communication mark panel is hidden and the
		// cached challenge status is dropped.
		if( command == HttpCommand.discontinue_challenge ) {
			SingletonMono<CommMarkPanel>.instance.SetDisp( false );
			SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto = null;
		}
	}

	private void DiscontinueChallenge()
	{
		// Both callbacks are set before the request is sent, so success and failure each hide the
		// communication mark panel.
		SingletonMono<ChallengeProxy>.instance.SetCompleteCallback( RequestCompletedForChallengeDiscontinue );
		SingletonMono<ChallengeProxy>.instance.SetFailedCallback( FailedChallengeDiscontinue );
		SingletonMono<ChallengeProxy>.instance.RequestDiscontinueChallenge();
	}

	private void OnClickDeleteDialog( object param )
	{
		// The dialog must pass a DialogBase.ButtonPosition, because param is cast to it directly.
		DialogBase.ButtonPosition buttonPosition = (DialogBase.ButtonPosition)param;
		switch( buttonPosition ) {
			// Right confirms: the dialog closes, the communication mark shows and the discontinue
			// request is sent. Any other button closes the dialog and then goes Home through
			// NoContinueGotoHome.
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				SingletonMono<CommMarkPanel>.instance.SetDisp( true );
				DiscontinueChallenge();
				break;
			case DialogBase.ButtonPosition.Left:
			case DialogBase.ButtonPosition.Center:
			default:
				DialogBase.currentDialog.Close( NoContinueGotoHome );
				break;
		}
	}

	private void NoContinueGotoHome( object param )
	{
		// Does not overwrite a scene change that is already pending.
		if( isFinish ) {
			return;
		}
		nextSceneName = Torravan.SceneManager.SceneName.Home;
		isFinish = true;
	}

	private void RemakeContinueDialog( object param )
	{
		bContinueDialog = false;
		MakeContinueDialog();
	}

	private void OnClickContinueDialog( object param )
	{
		DialogBase.ButtonPosition buttonPosition = ( DialogBase.ButtonPosition )param;
		switch( buttonPosition ) {
			// Right continues the challenge by applying the saved report to the player. It then
			// goes to ChallengeTrainingFinish when ChallengeUtil.IsOverLastTurn holds or
			// pseudoKadaiXpCompleted is set, and to ChallengeTrainingSelect otherwise.
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				// 進行情報をプレイヤーの情報に反映する
				ChallengeStatusReport reportOutDto = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
				SingletonMono<ChallengeProxy>.instance.ResumePlayerKadai( reportOutDto );
				// 最終開放到達・進捗最終が完了してたら卒業
				if( ChallengeUtil.IsOverLastTurn( reportOutDto ) || reportOutDto.pseudoKadaiXpCompleted ) {
					nextSceneName = Torravan.SceneManager.SceneName.ChallengeTrainingFinish;
				} else {
					nextSceneName = Torravan.SceneManager.SceneName.ChallengeTrainingSelect;
				}
				isFinish = true;
				break;
			// Any other button opens the delete confirmation, then closes the current dialog.
			case DialogBase.ButtonPosition.Left:
			case DialogBase.ButtonPosition.Center:
			default:
				MakeDeleteDialog();
				DialogBase.CurrentClose();
				break;
		}
	}
}
