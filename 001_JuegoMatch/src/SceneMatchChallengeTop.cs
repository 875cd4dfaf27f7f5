/*
 * Loads the player's challenge status from the server, then decides what to show before the
 * challenge category page becomes usable. The first possible dialog is a head-coach expiry dialog.
 * The second is a "kadai inactive" dialog. The third is an offer to continue or delete a challenge
 * that is already in progress. InitScene starts the status request and sets initMode to
 * WaitChallengeStatus. The ChallengeProxy completion callback moves it to ReadyDatas.
 * IsFinishInitScene then picks the dialog, sets up the page and reports completion one frame
 * later. Button and dialog handlers pick nextSceneName and set isFinish. UpdateScene returns that
 * flag and FinishScene changes to the chosen scene. Tutorial steps are dispatched from Update only
 * after fade-in and page setup.
 */
using TReporter = FOX3api.ChallengeStatusReport;
using TConfig = FOX3api.ConfigChallengeStory;

using UnityEngine;
using System;

using GameHome;
using Torravan;
using Header;

public class SceneMatchChallengeTop : SceneTop<SceneMatchChallengeTop>
{
	public GameObject pageObjTbl;
	public MenuHeader myMenuHeader;

	/// <summary>
	/// Counts Update calls; IsFinishInitScene compares it with initPreLocalFrame so that init ends
	/// at least one Update after the dialogs and page were created.
	/// </summary>
	int localFrame = 0;

	// Objects
	GameObject ui;

	// Flags
	bool isFinishedFadeIn = false;

	/// <summary>
	/// Set when the expiry dialog is created, so IsHeadCoachExpire with once=true returns false
	/// afterwards and a second dialog is not built.
	/// </summary>
	private bool bHeadCoachExpire = false;
	/// <summary>
	/// Ensures the tutorial step switch in Update runs only once, even when the current step
	/// matches neither case.
	/// </summary>
	private bool isTutorialLoaded = false;

	/// <summary>
	/// Fetched from pageObjTbl during ReadyDatas; Update waits for it to be non-null, which means
	/// the data-ready stage has run.
	/// </summary>
	private MatchChallengeCategorySelect matchChallengeCategorySelect = null;

	private InitMode            initMode;
	private int                 initPreLocalFrame;		// 初期化が終わったフレーム
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start();		
	}

	public override void Awake()
	{
		base.Awake();
	}

	// initScene を終了するかどうかを判定する
	protected override bool IsFinishInitScene()
	{
		bool ret = false;

		// WaitChallengeStatus returns false until the callback registered in InitVisuals switches
		// initMode to ReadyDatas.
		switch (initMode)
		{
		case InitMode.WaitChallengeStatus:
			break;
		case InitMode.ReadyDatas:
			// Only one dialog is created, and head-coach expiry takes priority over the others;
			// the page setup below runs in every case.
			if (IsHeadCoachExpire())
			{
				CallHeadCoachChange();
			}
			else if (IsKadaiNoActive())
			{
				CallKadaiNoActive();
			}
			else
			{
				MakeContinueDialog();
			}
			if (pageObjTbl != null)
			{
				matchChallengeCategorySelect = pageObjTbl.GetComponent<MatchChallengeCategorySelect>();
				if (matchChallengeCategorySelect != null)
				{
					matchChallengeCategorySelect.storyNowPage = 0;
					matchChallengeCategorySelect.Setup();
				}
			}
			initMode = InitMode.End;
			// Recording the frame makes the End case return true only once localFrame has moved
			// on, so completion is reported no earlier than the next Update.
			initPreLocalFrame = localFrame;
			break;
		case InitMode.End:
			if (initPreLocalFrame != localFrame)
			{
				ret = true;
			}
			break;
		}

		return ret;
    }

	// Visuals
	private void InitVisuals()
	{
		this.ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

		// Only the challenge_status completion advances initMode; other commands are ignored.
		// DiscontinueChallenge later replaces this callback with its own.
		SingletonMono<ChallengeProxy>.instance.SetCompleteCallback((cmd,result) => 
		{
			if (cmd == HttpCommand.challenge_status)
			{
				this.initMode = InitMode.ReadyDatas;
			}
		});

		SingletonMono<ChallengeProxy>.instance.RequestChallengeStatus();
		this.initMode = InitMode.WaitChallengeStatus;

		var panel = this.ui.transform.FindChild("Panel");
		// A QuestLeague match is treated as the tutorial, and in that case the category page is
		// hidden.
		bool isTutorial = (SingletonMono<MatchProxy>.instance.matchType == MatchProxy.MatchTypes.QuestLeague);

		var pageTbl = panel.FindChild("MatchChallengeCategorySelect");
		if (pageTbl != null)
		{
			this.pageObjTbl = pageTbl.gameObject;
			this.pageObjTbl.SetActive(!isTutorial); // チュートリアル時は、画面を表示しない

		}

		WidgetCommonFooter.Options options = new WidgetCommonFooter.Options(){
			backType = WidgetCommonFooter.BackType.Middle,
			backButtonPressed = OnClickBack
		};
		var footer = WidgetCommonFooter.Create(this.ui, options);

		myMenuHeader = MenuHeader.ShowInGameObject(SingletonMono<SceneManager>.instance.GetNowSceneUI());


		SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_ChallengeTop.png");

		SingletonMono<ChallengeProxy>.instance.prevSpecialButtonBoostActiveTypeList = null;
	}


	// チュートリアル進行時のコールバック
	private void TutorialDelegate(TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE currentStep)
	{
		switch(currentStep)
		{
		// 報酬受け取り後、チュートリアル終了
		case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_REWARD_1:
			SingletonMono<TutorialHelper>.instance.CompleteTutorial(FOX3api.ConfigTutorialType.MATCH_LEAGUE, ()=>{
				// チュートリアルを次のステップへ進める
				SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial();
			});
			break;
		}
	}

	// Button delegates
	public void OnClickBack(object param)
	{
		// Each transition handler checks isFinish first, so only the first scene choice in a frame
		// is kept.
		if (isFinish == true)
			return;

		nextSceneName = SceneManager.SceneName.Home;
		isFinish = true;
	}

	public void OnSelectChallenge(TConfig story)
	{
		if (isFinish == true)
			return;

		// どのチャレンジを選んだか情報そのまま失わないように保持する
		SingletonMono<MatchProxy>.instance.selectedChallengeStory = story;

		this.nextSceneName = SceneManager.SceneName.ChallengeKadaiSelect;
		isFinish = true;
	}

	public void OnClickMiddle(object param)
	{
		if (isFinish == true)
			return;

		this.nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
		isFinish = true;
	}

	public void OnClickSubmit(object param)
	{
		// Submitting requires completedQuestStatus; the current button is disabled before leaving
		// so it cannot be pressed again.
		if (isFinish == false && SingletonMono<MatchProxy>.instance.completedQuestStatus)
		{
			SimpleButtonBase.current.SetEnable(false, false, false);
			this.nextSceneName = SceneManager.SceneName.MatchSetting;
			isFinish = true;
		}
		else {
			DebugUtils.Log("Now Loading QuestStatus... Can't submit");
		}
	}

	public void GotoChangeManager()
	{
		this.nextSceneName = SceneManager.SceneName.HeadCoachList;
		isFinish = true;
	}

	public void RestartScene()
	{
		// The target scene comes from MatchProxy, so it depends on matchType;
		// CallbackKadaiNoActive sets matchType to QuestLeague before calling this.
		this.nextSceneName = SingletonMono<MatchProxy>.instance.GetMatchTopSceneName();
		isFinish = true;
	}

	// Update is called once per frame
	public override void Update ()
	{
		base.Update();
		localFrame++;

		// チュートリアルコールバック呼び出し（フレーム経過でシーンが初期化された後にしかコールバックを呼んではいけない）
		if(!isTutorialLoaded && this.matchChallengeCategorySelect != null && this.isFinishedFadeIn)
		{
			// CHALLENGE_START_1 passes the page's highlight area to the helper, while
			// FINISH_REWARD_1 registers TutorialDelegate so the tutorial completes after the
			// reward.
			switch(SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep)
			{
			// ハイライト位置を面倒見ている
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_START_1:
				SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial(this.matchChallengeCategorySelect.tutorialHighlightArea);
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_REWARD_1:
				SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial(null, this.TutorialDelegate);
				break;
			}
			isTutorialLoaded = true;
		}
	}

	// fadeInが完了したときの処理
	protected override void FinishedFadeInScene()
	{
		isFinishedFadeIn = true;
	}

	// initSceneで作成したいものを実装
	protected override void InitScene()
	{
		InitVisuals();
	}

	// 監督の契約が切れているか
	public bool IsHeadCoachExpire(bool once = true)
	{
		// With the default once=true, a true result is given only until CallHeadCoachChange has
		// run; pass false to query the proxy regardless.
		if (once && bHeadCoachExpire)
		{
			return false;
		}
		return SingletonMono<KadaiProxy>.instance.IsExpireCurrentHeadCoach();
	}

	// 監督の契約切れダイアログを作成
	public void CallHeadCoachChange()
	{
		bHeadCoachExpire = true;
		HeadCoachChange.InitParam initParam = new HeadCoachChange.InitParam();
		initParam.callback = CallbackHeadCoachChange;

		HeadCoachChange.Create(gameObject, initParam);
	}
	
	// 監督の契約切れ時のダイアログの返答
	private void CallbackHeadCoachChange(HeadCoachChange.ResultType resultType)
	{
		switch (resultType)
		{
		// Any result other than SelectedDefaultHeadCoach leads to HeadCoachList; choosing the
		// default coach reloads the match top scene.
		case HeadCoachChange.ResultType.GotoSelectHeadCoach:
		default:
			GotoChangeManager();
			break;
		case HeadCoachChange.ResultType.SelectedDefaultHeadCoach:
			RestartScene();
			break;
		}
	}

	// 課題が無効か
	public bool IsKadaiNoActive(bool once = true)
	{
		bool isKadaiNoActive = false;

		return isKadaiNoActive;
	}
	
	// 課題無効ダイアログを作成
	public void CallKadaiNoActive()
	{
		KadaiNoActive.InitParam initParam = new KadaiNoActive.InitParam();
		initParam.callback = CallbackKadaiNoActive;
		
		KadaiNoActive.Create(gameObject, initParam);
	}
	
	private void CallbackKadaiNoActive(KadaiNoActive.ResultType resultType)
	{
		switch (resultType)
		{
		// Any result other than SelectNo switches to QuestLeague and restarts; SelectNo goes Home
		// through OnClickBack.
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

	// 結果が返って来るまで待つ
	protected override bool UpdateScene()
	{
		return isFinish;
	}
	
	// changeSceneを実行（シーンを、破棄するかを決める）
	protected override void FinishScene()
	{
		SingletonMono<SceneManager>.instance.ChangeScene (nextSceneName);
	}

    private bool bContinueDialog = false;

    public void MakeContinueDialog()
    {
		// bContinueDialog is set even when no challenge is in progress, so only the first call
		// does anything until RemakeContinueDialog clears it.
		if (bContinueDialog)
		{
			return;
		}

        TReporter report = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
		// A report with challengeId above 0 counts as a challenge still in progress; without one,
		// no dialog appears.
		if (report != null && report.challengeId > 0)
		{
			if (!SingletonMono<TutorialProxy>.instance.IsMatchLeagueTutorialFinished)
			{
				// チュートリアル中は続けるダイアログを表示せず中断する
				DiscontinueChallenge();
			}
			else
			{
				DialogYesNo.InitParam dialogPrm = DialogYesNo.InitParam.Create(
					DialogBase.InitParam.defaultSize,
					SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Dialog.ContinueTitle"),
					SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Dialog.ContinueMessage"),
					new SimpleButtonBase.buttonCallBack(OnClickContinueDialog),
					new SimpleButtonBase.buttonCallBack(OnClickContinueDialog));
					
				var diagYes = DialogYesNo.Create(this.gameObject, dialogPrm);
				// Disabling the left button leaves only the right (continue) choice while the
				// match league tutorial is running.
				if (SingletonMono<TutorialProxy>.instance.IsInMatchLeagueTutorial)
				{
					diagYes.SetEnabled(DialogBase.ButtonPosition.Left, false);
				}
			}
		}
		bContinueDialog = true;
    }

    public void MakeDeleteDialog()
    {
        TReporter report = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
		if (report != null && report.challengeId > 0)
		{
			DialogYesNo.InitParam dialogPrm = DialogYesNo.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Dialog.DeleteTitle"),
				SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Dialog.DeleteMessage"),
				new SimpleButtonBase.buttonCallBack(OnClickDeleteDialog),
				new SimpleButtonBase.buttonCallBack(OnClickDeleteDialog));
			DialogYesNo.Create(this.gameObject, dialogPrm);
		}
    }

	public void FailedChallengeDiscontinue(object param)
	{
		SingletonMono<CommMarkPanel>.instance.SetDisp(false);
	}

	/// <summary>
	/// Clearing challengeStatusOutDto on success and hiding the comm mark ends the wait shown by
	/// the delete dialog's right button.
	/// </summary>
	public void RequestCompletedForChallengeDiscontinue(HttpCommand command, object result)
	{
		if (command == HttpCommand.discontinue_challenge)
		{
			SingletonMono<CommMarkPanel>.instance.SetDisp(false);
			SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto = null;
		}
	}

	/// <summary>
	/// Overrides both proxy callbacks, so later completions are routed here instead of to the
	/// callback from InitVisuals.
	/// </summary>
	private void DiscontinueChallenge()
	{
		SingletonMono<ChallengeProxy>.instance.SetCompleteCallback(RequestCompletedForChallengeDiscontinue);
		SingletonMono<ChallengeProxy>.instance.SetFailedCallback(FailedChallengeDiscontinue);
		SingletonMono<ChallengeProxy>.instance.RequestDiscontinueChallenge();
	}

	// 削除
	private void OnClickDeleteDialog(object param)
	{
		// The boxed param holds the button position as an int, so it is unboxed to int before the
		// cast to the enum.
		DialogBase.ButtonPosition buttonPos = (DialogBase.ButtonPosition)(int)param;

		switch (buttonPos)
		{
			// Right confirms deletion; the comm mark stays visible until the discontinue request
			// completes or fails.
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				SingletonMono<CommMarkPanel>.instance.SetDisp(true);
				DiscontinueChallenge();
				break;
			case DialogBase.ButtonPosition.Left:
			case DialogBase.ButtonPosition.Center:
			default:
				// Other buttons close the dialog and go Home when the close finishes.
				DialogBase.currentDialog.Close(NoContinueGotoHome);
				break;
		}
	}

	private void NoContinueGotoHome(object param)
	{
		if (isFinish == true)
			return;

		nextSceneName = SceneManager.SceneName.Home;
		isFinish = true;
	}

	private void RemakeContinueDialog(object param)
	{
		bContinueDialog = false;
		MakeContinueDialog();
	}

	// 続ける
	private void OnClickContinueDialog(object param)
	{
		// The right button continues the challenge; all other buttons fall through to the delete
		// confirmation.
		DialogBase.ButtonPosition buttonPos = (DialogBase.ButtonPosition)(int)param;
		switch (buttonPos)
		{
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				TReporter report = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
				SingletonMono<ChallengeProxy>.instance.ResumePlayerKadai(report);
				// Challengeの状態を確認
				if (ChallengeUtil.IsOverLastTurn(report) || report.pseudoKadaiXpCompleted)
				{
					nextSceneName = SceneManager.SceneName.ChallengeTrainingFinish;
				}
				else
				{
					nextSceneName = SceneManager.SceneName.ChallengeTrainingSelect;
				}
				isFinish = true;
				break;
			case DialogBase.ButtonPosition.Left:
			case DialogBase.ButtonPosition.Center:
			default:
				MakeDeleteDialog();
				DialogBase.CurrentClose();
				break;
		}
	}

	/// <summary>
	/// Steps of the init sequence in IsFinishInitScene, advanced in declaration order.
	/// </summary>
	private enum InitMode
	{
		WaitChallengeStatus = 0,
		ReadyDatas,
		End
	}

	private enum Step
	{
		Init = 0,
		Update,
		End
	}
}
