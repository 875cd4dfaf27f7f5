/*
 * Pre-match team setup scene. InitScene finds the MatchQuestLeagueSetting page, prepares it,
 * starts the loading animation and rebuilds the player model cache. Init finishes once the page's
 * team deck widget has loaded. ChangeScene stores the next scene and sets isFinish, which
 * UpdateScene reports and FinishScene acts on.
 */
using UnityEngine;
using Torravan;

// 試合前の確認(試合開始前の編成確認シーン)
public class SceneMatchSetting : SceneTop<SceneMatchSetting>
{
    private enum Step
    {
        Init,
        Update,
        End
    };

    private Step step = Step.Init;
    private GameHome.MatchQuestLeagueSetting matchQuestLeagueSettingScript;

    public override void Start()
    {
        base.Start();
    }
    
    public override void Update()
    {
        base.Update();
    }

    // シーン初期化
    protected override void InitScene()
    {
        GameObject ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

        matchQuestLeagueSettingScript = ui.transform.FindChild ("MatchQuestLeagueSetting").GetComponent<GameHome.MatchQuestLeagueSetting>();
        matchQuestLeagueSettingScript.PreparePageIn ();
        SingletonMono<TransitionManager>.instance.PlayLoadingAnimation ();

        // 試合に使用するユニフォームモデル作成
        JuegoMatch.PlayerModeCacheManager modelManager = SingletonMono<JuegoMatch.PlayerModeCacheManager>.instance;
        // The cache is cleared before creation starts so models are rebuilt for this match.
        modelManager.ClearCache();
        modelManager.StartCreateModel();
    }

    // シーンのフェードイン終了時の処理
    protected override void FinishedFadeInScene()
    {
    	matchQuestLeagueSettingScript.FinishedFadeInScene ();
    }
    
    protected override bool IsFinishInitScene()
    {
    	bool isFinished = false;
    	
    	// Scene init waits until the team deck widget reports it has loaded.
    	if (matchQuestLeagueSettingScript.widgetTeamDeck.IsWidgetLoaded == true)
    	{
    		isFinished = true;
    	}
    	
    	return isFinished;
    }

    // シーンの更新
    protected override bool UpdateScene()
    {
        switch ( step )
        {
        case Step.Init:
            break;

        case Step.Update:
            break;

        case Step.End:
            break;
        }

        // The scene ends only after ChangeScene has set isFinish.
        return isFinish;
    }

    // 終了
    protected override void FinishScene()
    {
        SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName);
    }
    
    /// <summary>
    /// Stores the target and sets isFinish; FinishScene later passes the target to SceneManager.
    /// </summary>
    public void ChangeScene( SceneManager.SceneName next )
    {
        nextSceneName = next;
        isFinish = true;
    }
}
