/*
 * Runs the match scene for the scene framework. Initialization starts a coroutine that downloads
 * the required scene bundles, does one-time preloading, warms shaders and sets up the UI,
 * transitions and the match manager. It then raises the init flag that IsFinishInitScene reports.
 * Each update forwards to the match manager and returns its finish flag. Finishing removes the
 * debug menu pages, clears effects and switches to the match result scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FOX3api;
using Menu;
using JuegoMatch;
using PathologicalGames;
using UnityEngine;
using Torravan;
using Random = UnityEngine.Random;

/// <summary>
/// 試合
/// </summary>
public class SceneJuegoMatch : SceneTop<SceneJuegoMatch>
{
    enum Step
    {
    	Init,
    	Update,
    	End,
    }
    
    Step step = Step.Init;
    
	public JuegoMatch.DebugPlayListMenu debugPlayListMenu;
	public JuegoMatch.DebugQualityMenu debugQualityMenu;
	
    /// <summary>
    /// てすと
    /// </summary>
    void Overwrite()
    {
		// てすと
        string path = "startmatch.json";
        using (System.IO.StreamReader sr = new System.IO.StreamReader(FileUtils.CacheDir + path)) {
			StartMatchOutDto dto;
			string json = sr.ReadToEnd();
            dto = JsonParser.Deserialize<StartMatchOutDto>(json);
	        SingletonMono<MatchProxy>.instance.StartMatchOutDto = dto;
            sr.Close();
        }
    }

    /// <summary>
    /// Static, so preloading and prefab-manager creation run only for the first match scene in the
    /// process; later scene instances skip ahead to waiting on the download.
    /// </summary>
    private static bool m_firstInit = true;
    private IEnumerator InitSceneCoroutine()
    {
	    StartMatchOutDto smod = (StartMatchOutDto)SingletonMono<MatchProxy>.instance.StartMatchOutDto;
		
		// Download Bundle.
		JuegoSceneDownloader downloader = new JuegoSceneDownloader();
		// The download starts before the one-time preload so both progress together; the later
		// yield on this coroutine waits for it to finish.
		Coroutine downloadCoroutine = StartCoroutine(downloader.DownloadRequiredScene(smod.scenarios, true));
	
		// Load Metadata.
		if (m_firstInit)
		{
			// Preload Resources
			JuegoAssetBundlePreloader.Preload();
			// Master
			SingletonMono<JuegoPrefabManager>.instance.StartCreate();
			while(!SingletonMono<JuegoPrefabManager>.instance.isInit) yield return null;
		
			m_firstInit = false;
		}
	
	    yield return downloadCoroutine;
	
		// Shaderのウォームアップ
		// イシュー : Runtime にて Shader.Find を使用した時に、該当する Shader を発見できないときがある。
		// 多少の負荷はかかるが、全Shaderの情報を取得する。
		ProfilerUtility.BeginSample("SceneJuegoMatch::InitSceneCoroutine(). WarmupAllShaders");
		Shader.WarmupAllShaders();
		ProfilerUtility.EndSample();
		
		SpawnPool spawnPool = GetComponent<SpawnPool>();
		
		TurnSummary.Create(gameObject, gameObject, null);
	    yield return null;
	
		MatchUIManager matchUIManager = GetComponent<MatchUIManager>();
		// Init may complete over several frames, so the loop below waits on IsInit before
		// transitions are set up.
		matchUIManager.Init();
		while (!matchUIManager.IsInit) yield return null;
	
		Transform transition2dParent = SceneManager.instance.GetNowSceneUI().transform;
		Transform transition3dParent = this.transform.FindChild("Transition");
		// Transitions get a 2D parent from the current scene UI and a 3D parent from the child
		// named Transition, and share the scene's spawn pool.
		this.gameObject.GetComponent<MatchTransitionManager>().Init(transition2dParent, transition3dParent, spawnPool);
	    yield return null;
	   
		// ここで MatchManger.Create を実行しないと実行したフレームでのUpdateSceneで、JuegoGame.DoUpdateProcess() が実行されてしまい
		// 子が未作成の親を参照してしまい爆発する
		MatchManager.Create(this.gameObject);
		while (!JuegoSceneManager.instance.isInit) yield return null;
		while (!MatchSceneManager.instance.isFirstPlay) yield return null;
		// Set only once both manager flags above are true, so IsFinishInitScene keeps returning
		// false until then.
		isInit = true;
    }
    
    /// <summary>
    /// S:初期化
    /// </summary>
    protected override void InitScene()
    {
	    SingletonMono<MenuBG>.instance.Hide(false);
		SingletonMono<PlayerModeCacheManager>.instance.StopAllCreateModel();
	    // The frame-rate lock is released for the match and restored in FinishScene.
	    CommonUtils.LockFrameRate(false);
	    TransitionManager.instance.PlayLoadingAnimation();
        // InitScene returns at once; completion is signalled only through isInit, which the
        // coroutine sets at its end.
        StartCoroutine(InitSceneCoroutine());
    }

	private bool isInit;
    protected override bool IsFinishInitScene()
    {
	    return isInit;
    }
    
    /// <summary>
    /// S:更新
    /// </summary>
    protected override bool UpdateScene()
    {
	    switch (step) {
	    case Step.Init:
	        break;
	    case Step.Update:
	        break;
	    case Step.End:
	        break;
	    }
		
	    MatchManager.instance.UpdateScene();
    	// The value handed back is the match manager's finish flag, read after this frame's
    	// update.
    	return MatchManager.instance.isFinish;
    }
    
    /// <summary>
    /// S:終了
    /// </summary>
    protected override void FinishScene()
    {
	    // Unity's bool conversion is false for unassigned or destroyed menus, so only live pages
	    // are removed.
	    if( debugPlayListMenu ) DebugScrollMenu.instance.DelPage(debugPlayListMenu.gameObject);
	    if( debugQualityMenu ) DebugScrollMenu.instance.DelPage(debugQualityMenu.gameObject);
	    ChallengeEffectManager.instance.DestroyAllEffect();
	    
		nextSceneName = SceneManager.SceneName.MatchResult;
	    MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Black.png", false);
	    CommonUtils.LockFrameRate(true);
	    SceneManager.instance.ChangeScene(nextSceneName, true);
    }
}
