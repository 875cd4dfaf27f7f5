/*
 * Scene controller for the league match top screen. InitScene builds the UI: it requests quest
 * status, shows the MatchLeague page only in quest-league mode, and adds footer, header and
 * background. IsFinishInitScene then waits for quest status, runs MatchLeague.Setup, and reports
 * done one frame later, using localFrame from Update. Button and popup handlers choose
 * nextSceneName and set isFinish. UpdateScene reports that flag, and FinishScene changes to the
 * chosen scene. Back, middle and submit are refused while quest status is still loading.
 */
using UnityEngine;
using Torravan;
using Menu;
using Header;
using FOX3api;

public class SceneMatchLeagueTop : SceneTop<SceneMatchLeagueTop>
{
    private enum InitMode
    {
        /// <summary>
        /// Init advances in this order, one step per call: waiting for quest status, running page
        /// setup, then a one-frame wait.
        /// </summary>
        WaitQuestStatus, ReadyDatas,
        End,
    };

    /// <summary>
    /// Incremented once per Update. The End step compares against it to be sure a frame has passed
    /// after Setup.
    /// </summary>
    private int localFrame = 0;
    private GameObject ui;

#pragma warning disable 0649
    public GameObject pageObjTbl;
#pragma warning restore 0649

    public Header.MenuHeader myMenuHeader;
	
	/// <summary>
	/// Set once the head-coach change popup has been opened, so IsHeadCoachExpire(once: true) stops
	/// reporting expiry after that.
	/// </summary>
	private bool bHeadCoachExpire;
	
	private GameHome.MatchLeague matchLeague;
    private InitMode initMode;
    private int initPreLocalFrame;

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
        bool flag = false;

        switch (initMode)
        {
            case InitMode.WaitQuestStatus:
                // Stays in this step until MatchProxy reports the quest status as loaded.
                if (SingletonMono<MatchProxy>.instance.completedQuestStatus)
                {
                    initMode = InitMode.ReadyDatas;
                }
                break;
            case InitMode.ReadyDatas:
                // With no MatchLeague page, Setup is skipped but init still moves on to End.
                if (pageObjTbl != null)
                {
                    matchLeague = pageObjTbl.GetComponent<GameHome.MatchLeague>();
                    if (matchLeague != null)
                    {
                        matchLeague.Setup();
                    }
                }
                initMode = InitMode.End;
                // For example, if Setup runs on frame 10, End returns true only once Update has
                // moved localFrame to 11.
                initPreLocalFrame = localFrame;
                break;
            case InitMode.End:
                if (initPreLocalFrame != localFrame)
                {
                    flag = true;
                    // Called on the call that reports init as finished.
                    SingletonMono<SocialProxy>.instance.CheckRateMyApp();
                }
                break;
        }

        return flag;
    }

    private void InitVisuals()
    {
        ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
        // Reset here so each scene init waits for quest status again.
        initMode = InitMode.WaitQuestStatus;

        SingletonMono<MatchProxy>.instance.RequestQuestStatusIfNoneAvailable();

        Transform trParentPanel = ui.transform.FindChild("Panel");

        // MatchProxy's current match type decides whether the league page is shown.
        bool isQuestMode = SingletonMono<MatchProxy>.instance.matchType == MatchProxy.MatchTypes.QuestLeague;
        
        //
        // Prefab対応部分
        //
        Transform trMatchLeague = trParentPanel.FindChild("MatchLeague");
        if (trMatchLeague != null)
        {
            pageObjTbl = trMatchLeague.gameObject;
            // Shown only in quest-league mode; otherwise the page stays inactive.
            pageObjTbl.SetActive(isQuestMode);
        }

        //フッター生成
        WidgetCommonFooter.Options options = new WidgetCommonFooter.Options() 
        { 
            backType = WidgetCommonFooter.BackType.Middle,
             backButtonPressed = this.OnClickBack 
        };
        // The footer back button is routed to OnClickBack, so the same quest-status rule applies.
        WidgetCommonFooter.Create(ui, options);

        //ヘッダースクリプトの生成処理
        myMenuHeader = MenuHeader.ShowInGameObject(Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI(), false);
        SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common05.png");
    }

    public void OnClickBack(object param)
    {
        // Leaving is refused until quest status has loaded; otherwise only a log line is written.
        if (SingletonMono<MatchProxy>.instance.completedQuestStatus)
        {
            nextSceneName = SceneManager.SceneName.Home;
            isFinish = true;
        }
        else
        {
            DebugUtils.Log("Now Loading QuestStatus... Can't back");
        }
    }

    public void OnClickMiddle(object param)
    {
        if (SingletonMono<MatchProxy>.instance.completedQuestStatus)
        {
            // Both status flags are cleared before moving to KadaiHeadCoach, so the quest status
            // is no longer treated as loaded.
            SingletonMono<MatchProxy>.instance.completedQuestStatus = false;
            SingletonMono<MatchProxy>.instance.isRequestQuestStatus = false;
            nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
            isFinish = true;
        }
        else
        {
            DebugUtils.Log("Now Loading QuestStatus... Can't middle");
        }
    }

    public void OnClickSubmit(object param)
    {//次へ
        // The !isFinish check ignores a second submit after a transition has been chosen.
        if (!isFinish && SingletonMono<MatchProxy>.instance.completedQuestStatus)
        {
            //表示状態を保持させる為、Top遷移時は押下無効対策としてMatchボタンが押されないよう非活性にする
            SimpleButtonBase.current.SetEnable(false);

            nextSceneName = SceneManager.SceneName.MatchSetting;
            isFinish = true;
        }
        else
        {
            DebugUtils.Log("Now Loading QuestStatus... Can't submit");
        }
    }

	public void GotoChangeManager()
	{
		this.nextSceneName = Torravan.SceneManager.SceneName.HeadCoachList;
		isFinish = true;
	}
	
	public void RestartScene()
	{
		// The restart target comes from MatchProxy, so it follows the current matchType.
		this.nextSceneName = SingletonMono<MatchProxy>.instance.GetMatchTopSceneName();
		isFinish = true;
	}
	
    public override void Update()
    {
        base.Update();

        localFrame++;
    }

    protected override void InitScene()
    {
        InitVisuals();
    }
	
	///////////////////////////////////////////
	//活動の課題：更新が必要かどうかのチェック
	public bool IsHeadCoachExpire(bool once = true)
	{
	    // With once set, returns false after CallHeadCoachChange has run; otherwise it asks
	    // KadaiProxy.
	    if (once && bHeadCoachExpire == true)
		{
			return false;
		}
	
		return SingletonMono<KadaiProxy>.instance.IsExpireCurrentHeadCoach();
	}
	
	public void CallHeadCoachChange()
	{
	    // The flag is set before the popup is created, so IsHeadCoachExpire stops reporting expiry
	    // while it is open.
	    this.bHeadCoachExpire = true;

        GameHome.HeadCoachChange.InitParam param = new GameHome.HeadCoachChange.InitParam();
		param.callback = CallbackHeadCoachChange;
		GameHome.HeadCoachChange.Create(this.gameObject, param);
	}
	
	private void CallbackHeadCoachChange (GameHome.HeadCoachChange.ResultType resultType)
	{
		// Any result except SelectedDefaultHeadCoach, including unknown ones, goes to the
		// head-coach list.
		switch (resultType)
		{
		case GameHome.HeadCoachChange.ResultType.SelectedDefaultHeadCoach:
		    RestartScene();
			break;
		case GameHome.HeadCoachChange.ResultType.GotoSelectHeadCoach:
		default:
		    GotoChangeManager();
		    break;
		}
	}
	
	///////////////////////////////////////////
	//活動の課題：課題Noの更新が必要かどうかのチェック
	public bool IsKadaiNoActive(bool once = true)
	{

	    return false;
	}

	
	public void CallKadaiNoActive()
	{
	    GameHome.KadaiNoActive.InitParam param = new GameHome.KadaiNoActive.InitParam();
		param.callback = CallbackKadaiNoActive;
		GameHome.KadaiNoActive.Create(this.gameObject, param);
	}
	
	private void CallbackKadaiNoActive (GameHome.KadaiNoActive.ResultType resultType)
	{
		// SelectLeague and any unknown result switch to quest-league mode and restart. SelectNo
		// acts like back, which only leaves once quest status has loaded.
		switch (resultType)
		{
		case GameHome.KadaiNoActive.ResultType.SelectLeague:
		default:
            SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.QuestLeague;
            RestartScene();
			break;
		case GameHome.KadaiNoActive.ResultType.SelectNo:
		    OnClickBack(null);
		    break;
		}
	}
	
	private enum Step
    {
        Init,
        Update,
        End
    };

    // シーンの更新
    protected override bool UpdateScene()
    {
        // Reports isFinish, the flag every transition handler sets alongside nextSceneName.
        return isFinish;
    }

    // 終了
    protected override void FinishScene()
    {
        // Goes to whichever scene the last handler stored in nextSceneName.
        SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName);
    }
}
