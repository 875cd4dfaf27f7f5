/*
 * Runs the adventure league select screen. On init it fetches adventure status from
 * AdventureProxy, sometimes fetching again at the top difficulty, then builds the footer and one
 * plate widget per league slot. After fade-in it blocks input and steps through a chain of result
 * effects from the previous match (division, league and all-league clear, unlocked head coaches,
 * new kadai), one effect at a time, with UpdateScene polling for each one to finish. When the
 * chain ends it clears the stored match result and unblocks input. Button handlers share the
 * isFinish and bButtonPressed guards, set nextSceneName, and FinishScene performs the transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using Menu;

/// <summary>
/// SceneAdventureLeagueSelectの管理クラス
/// </summary>
public class SceneAdventureLeagueSelect : SceneTop<SceneAdventureLeagueSelect>
{
    // =========================================================================
    // 内部的に利用する変数など
    // =========================================================================

    // 内部で持っているモード
    private enum Mode
    {
        /// <summary>
        /// UpdateScene acts only on Init (moves to Wait) and EffectPlay (polls effects);
        /// WaitLeagueStatus and End have no case and just report isFinish.
        /// </summary>
        Nop = 0,
        Init,
        Wait,
        EffectPlay,
        Normal,         // 通常
        WaitLeagueStatus,
        End,
    }

    GameObject ui;
    /// <summary>
    /// Scene parameters taken from the current scene UI in InitScene; every later setup step reads
    /// its objects from here.
    /// </summary>
    ParamsAdventureSelect paramsTop;

    /// <summary>
    /// チュートリアルハイライト切り替えに必要なWidgeT
    /// </summary>
    private UIWidget tutorialHighlightArea;
    /// <summary>
    /// Created once and reused, because SetupLeagues runs again after each difficulty change.
    /// </summary>
    private SimpleButtonBase buttonDifficulty = null;
    private SimpleButtonBase buttonInformation = null;
    /// <summary>
    /// Plates from the last SetupLeagues call, kept so the next call can destroy them before
    /// building new ones.
    /// </summary>
    private WidgetAdventureLeagueSelectPlate[] widgetTbl = null;
    /// <summary>
    /// Plate prefab, loaded on the first SetupLeagues call and cached for later rebuilds.
    /// </summary>
    private GameObject widgetPrf = null;

    /// <summary>
    /// Set only when the status request (and any second request) succeeds; IsFinishInitScene waits
    /// on it.
    /// </summary>
    bool bPrepEnd = false;
    /// <summary>
    /// Shared lock for every button handler, so only one action runs at a time. It is released only
    /// by the difficulty request success and the info dialog close; other actions end the scene.
    /// </summary>
    bool bButtonPressed = false;
    Mode mode = Mode.Nop;
    /// <summary>
    /// Current link in the effect chain; CalcNextEffect moves forward from this value.
    /// </summary>
    AdventureProxy.EffectType nowEffectType = AdventureProxy.EffectType.None;
    /// <summary>
    /// Set by the effect completion callbacks and polled by UpdateEffect each frame.
    /// </summary>
    bool bEffectPlayeEnd = false;

    public GameObject debugMenuObj = null;

    /// <summary>
    /// Filled by CalcNextEffect when it checks for unlocked head coaches, then passed to
    /// PlayEffect.
    /// </summary>
    private List<int> unlockHeadCoachList = null;
    /// <summary>
    /// Filled by CalcNextEffect when it checks for new kadai, then passed to PlayEffect.
    /// </summary>
    private List<KadaiProxy.PlayerKadai> newPlayerKadaiList = null;
    /// <summary>
    /// Read only when buttonInformation is first created, so later SetupLeagues calls keep the
    /// first URL.
    /// </summary>
    private string infoUrl;
    private InfoWebViewDialog infoWebViewDialog = null;

    // =========================================================================
    //
    // オーバーライド
    //
    // =========================================================================

    protected override void InitScene()
    {
        mode = Mode.Nop;

        ui = SceneManager.instance.GetNowSceneUI ();

        paramsTop = ui.GetComponent<ParamsAdventureSelect> ();

        Header.MenuHeader.ShowInGameObject(ui, false );

        // 背景表示
        MenuBG.instance.ShowBackground( "Init/SingleFiles/BG/BG_Common05.png", true );

        // The title text comes from a localization key; the sprite name comes from the params
        // object.
        paramsTop.widgetCommonTitleBar.Init(paramsTop.titleSpriteName, LocalizationProxy.instance.GetKey ("Adventure.LeaugeSelect.TitleName"));

        // 進行中のカタマネ残り本数
        int numKadai = KadaiProxy.instance.GetRemainKadaiNumFromCurrentKadaiManager ();
        // Shows the remaining count for the current kadai manager.
        paramsTop.kadaiRemainLabel.text = numKadai.ToString ();


        KadaiManagerItem.Options  kadaiManagerOptions;
        kadaiManagerOptions = new KadaiManagerItem.Options();

        kadaiManagerOptions.configKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById( KadaiProxy.instance.currentKadaiManagerId );
        kadaiManagerOptions.faceType = KadaiManagerItem.FaceType.Normal;
        kadaiManagerOptions.scale = Vector2.one;

        // 配置
        UIWidget widget = paramsTop.headCoachObj.GetComponent<UIWidget>();
        if (widget != null)
        {
            // Reuses the depth of the placeholder widget so the created face draws in the same
            // layer.
            kadaiManagerOptions.depth = widget.depth; //呼出し元のDepthをそのまま利用する
        }
        KadaiManagerItem.Create(paramsTop.headCoachObj, kadaiManagerOptions);


        // 冒険状態の取得
        AdventureProxy.instance.RequestGetAdventureStatus (
            (commond, baseDto) => // success
        {
            // After the previous match cleared every league, the selection jumps to the highest
            // unlocked difficulty. That needs a second status request for the new difficulty
            // before the screen is built.
            bool reRequestFlag = false;
            //前回対戦でオール一致が完了していた場合は一つ上のLvを選択状態にする。
            if( AdventureProxy.instance.IsClearAllLeagueForPrevMatch() &&
                AdventureProxy.instance.NowDifficulty != AdventureProxy.instance.NowGetAdventureStatus.maxDifficulty)
            {
                // For example, NowDifficulty NORMAL with maxDifficulty HARD becomes HARD, and the
                // league data is requested again.
                AdventureProxy.instance.NowDifficulty = AdventureProxy.instance.NowGetAdventureStatus.maxDifficulty;
                reRequestFlag = true;
            }

            if (reRequestFlag) {
                AdventureProxy.instance.RequestGetAdventureStatus(
                    (_commond2, _baseDto2) => // success
                    {
                        SetupVisual ();
                        // Init moves to Wait on the next UpdateScene; effects start only after
                        // fade-in.
                        mode = Mode.Init;
                        bPrepEnd = true;
                    },
                    (_param2) => // failed
                    {
                        FailedCallbackForPrep(_param2);
                    }
                );
            } else {
                SetupVisual ();
                mode = Mode.Init;
                bPrepEnd = true;
            }
        },
            (param) => // failed
        {
            // A failure shows an error dialog that leaves for the event list, so bPrepEnd stays
            // false and init never finishes here.
            FailedCallbackForPrep( param );
        }
        );
    }

    protected override bool IsFinishInitScene()
    {
        // Keeps the scene in its init phase until the asynchronous status request has built the
        // screen.
        if (!bPrepEnd)
        {
            return false;
        }

        return true;
    }

    protected override void FinishedFadeInScene()
    {
        // 操作を止める
        MenuCollisionMask.instance.On ();

        // 演出内容の計算
        nowEffectType = CalcNextEffect(nowEffectType);

        // The mask switched on above stays on through every effect; it is switched off only by
        // EffectEndProc or by an effect's exit callback.
        if (nowEffectType != AdventureProxy.EffectType.None)
        {
            // 演出再生
            bEffectPlayeEnd = false;
            // The effect signals completion through bEffectPlayeEnd, which UpdateEffect polls.
            PlayEffect(nowEffectType);

            // モード切替
            mode = Mode.EffectPlay;
        }
        else
        {
            // エフェクト終了時の後処理
            EffectEndProc();

            // モード切替
            mode = Mode.Normal;
        }

        // Both tutorial helpers use the highlight area of the second plate, which SetupLeagues
        // stores.
        TutorialHelper.instance.ProgressTutorialIfTutorialMode(tutorialHighlightArea, null);
        TutorialHelper.instance.ProgressMatchLeagueTutorialIfInTutorialMode(tutorialHighlightArea, null);
    }

    protected override bool UpdateScene()
    {
        // The scene ends when a handler or effect callback sets isFinish, so every case returns
        // it.
        switch (mode)
        {
            case Mode.Nop:
                return isFinish;

            case Mode.Init:
                mode = Mode.Wait;
                return isFinish;

            case Mode.Wait:
                return isFinish;

            case Mode.EffectPlay:
                // Runs each frame while effects play, moving to the next effect once the current
                // one reports done.
                UpdateEffect();
                return isFinish;
            
            case Mode.Normal:
                return isFinish;
        }

        return isFinish;
    }

    protected override void FinishScene()
    {

        // Removes this scene's debug page, if one was set, before leaving.
        if (debugMenuObj)
        {
            DebugScrollMenu.instance.DelPage(debugMenuObj);
        }


        // 遷移する
        SceneManager.instance.ChangeScene( nextSceneName, true );
    }
    // =========================================================================
    //
    // ユーティリティ
    // (staticにして他のクラスからもよびだしやすいようにするのもアリ)
    //
    // =========================================================================
    public void FailedCallbackForPrep( System.Object param ) {
        // The failure parameter is assumed to be an HttpResponseError; its message becomes the
        // dialog body.
        HttpResponseError httpResponseError = (HttpResponseError)param;

        DialogOk.InitParam initParam =
            DialogOk.InitParam.Create(
                DialogBase.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "Common.ErrorTitle" ),
                httpResponseError.message,
                (_param2) => {  //OKButton Pressed
                // Any preparation or status failure leads back to the event list once OK is
                // pressed.
                nextSceneName = SceneManager.SceneName.EventList;
                isFinish = true;
                DialogBase.currentDialog.Close();
                }
            );
        DialogOk.Create(gameObject, initParam);
    }


    void SetupVisual ()
    {
        WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
        // Back and middle buttons go through the same isFinish and bButtonPressed guards as the
        // other handlers.
        footerOptions.backButtonPressed = OnBackButtonPressed;
        footerOptions.middleButtonPressed = OnMiddleButtonPressed;
        footerOptions.middleButtonLabel = LocalizationProxy.instance.GetKey("Match.Challenge.CategorySelect.KadaiManager");

        WidgetCommonFooter widgetFooder = WidgetCommonFooter.Create(ui, footerOptions);

        // The middle button stays visible but is disabled while the manager is tutorial-locked.
        if (TutorialProxy.IsManagerLocked ())
        {
            widgetFooder.DisableMiddleButton ();
        }

        // Also called after each difficulty change, so everything it builds must be safe to
        // rebuild.
        SetupLeagues();
    }

    void SetupLeagues ()
    {
        // The info button is shown only when an adventure info URL exists; its handler is attached
        // just once.
        if (paramsTop.infoButtonObj != null)
        {
            if (HomeProxy.instance.InfoURLExists (HomeProxy.INFO_TYPE.ADVENTURE))
            {
                paramsTop.infoButtonObj.SetActive (true);
                if (buttonInformation == null)
                {
                    infoUrl = HomeProxy.instance.GetInfoURL (HomeProxy.INFO_TYPE.ADVENTURE);
                    buttonInformation = SimpleButtonUtility.GetOrCreate <SimpleSpriteButton>(paramsTop.infoButtonObj, OnPressInformationButton);
                }
            }
            else
            {
                paramsTop.infoButtonObj.SetActive (false);
            }
        }

        // Label and toggle follow the difficulty that was just fetched.
        paramsTop.difficultyButtonLabel.text = AdventureProxy.instance.GetDifficultyName( AdventureProxy.instance.NowDifficulty );
        int numDifficulty = AdventureProxy.instance.GetNumDifficulty();
        // The difficulty toggle is hidden when there is only one difficulty.
        if (numDifficulty > 1)
        {
            // Lv切り替えボタン
            paramsTop.difficultyButtonObj.SetActive(true);
            if (buttonDifficulty == null)
            {
                buttonDifficulty = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(paramsTop.difficultyButtonObj, OnPressDifficulty, null);
            }
        }
        else
        {
            // Lv切り替えボタン
            paramsTop.difficultyButtonObj.SetActive(false);
        }

        if (widgetPrf == null)
        {
            widgetPrf = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneAdventureLeagueSelect/WidgetAdventureLeagueSelectPlate.prefab");
        }

        // 前に生成したエンブレムを削除
        if (widgetTbl != null)
        {
            // Destroys the old plates so that a rebuild after a difficulty change does not stack
            // new plates on top of them.
            for (int i = 0; i < widgetTbl.Length; ++i)
            {
                UnityEngine.Object.Destroy(widgetTbl[i].gameObject);
                widgetTbl[i] = null;
            }
            widgetTbl = null;
        }

        // リーグ
        List<FOX3api.AdventureLeague> leagues = AdventureProxy.instance.NowGetAdventureStatus.leagues;

        // 表示
        widgetTbl = new WidgetAdventureLeagueSelectPlate[ paramsTop.leagueButtonObjs.Length ];
        // One plate per button slot; slot i shows leagues[i] from the latest status.
        for (int i = 0; i < paramsTop.leagueButtonObjs.Length; ++i)
        {
            // 生成
            GameObject widgetObj = NGUITools.AddChild(paramsTop.leagueButtonObjs[i], widgetPrf);
            WidgetAdventureLeagueSelectPlate widget = widgetObj.GetComponent<WidgetAdventureLeagueSelectPlate>();

            // セットアップ
            WidgetAdventureLeagueSelectPlate.Options options = new WidgetAdventureLeagueSelectPlate.Options();
            options.id = leagues[i].id;
            options.leagueEmblemId = leagues[i].leagueId;
            options.difficulty = AdventureProxy.instance.NowDifficulty;
            options.wins = leagues[i].wins;
            options.achievement = leagues[i].achievements;
            // Setup stores options on the plate; OnPressWidget later reads the league ids from
            // them.
            widget.Setup( options );
            widgetTbl[i] = widget;

            // ボタン
            if (i == 1 || (! TutorialProxy.instance.IsInTutorial))
            {
                // During the tutorial only the second plate (index 1) gets a press handler; the
                // others ignore input.
                SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(widget.buttonObj, OnPressWidget, widget);
            }

            // The second plate's highlight area drives the tutorial steps after fade-in.
            if (i == 1)
            {
                tutorialHighlightArea = widget.tutorialHighlightArea;
            }
        }
    }

    /// <summary>
    /// 難易度の変更
    /// </summary>
    /// <param name="param"></param>
    void OnPressDifficulty(object param)
    {
        // Ignores presses once the scene is leaving or while another action is running.
        if (isFinish)
        {
            return;
        }
        else if (bButtonPressed)
        {
            return;
        }
        bButtonPressed = true;

        // Cycles difficulty. NORMAL goes to HARD. HARD goes to VERY_HARD, or back to NORMAL when
        // HARD is the highest unlocked. VERY_HARD goes back to NORMAL.
        switch (AdventureProxy.instance.NowDifficulty)
        {
            case FOX3api.AdventureDifficulty.NORMAL:
                AdventureProxy.instance.NowDifficulty = FOX3api.AdventureDifficulty.HARD;
                break;
            case FOX3api.AdventureDifficulty.HARD:
                if(AdventureProxy.instance.NowGetAdventureStatus.maxDifficulty == FOX3api.AdventureDifficulty.HARD)
                {
                    AdventureProxy.instance.NowDifficulty = FOX3api.AdventureDifficulty.NORMAL;
                }else
                {
                    AdventureProxy.instance.NowDifficulty = FOX3api.AdventureDifficulty.VERY_HARD;
                }
                break;
            case FOX3api.AdventureDifficulty.VERY_HARD:
                AdventureProxy.instance.NowDifficulty = FOX3api.AdventureDifficulty.NORMAL;
                break;
        }

        // Input is blocked while the new difficulty's status loads; success rebuilds the plates
        // and releases the mask and the button lock.
        MenuCollisionMask.instance.On();
        AdventureProxy.instance.RequestGetAdventureStatus (
            (commond2, baseDto2) => // success
        {
            SetupLeagues();
            MenuCollisionMask.instance.Off();
            bButtonPressed = false;
        },
            (param2) => // failed
        {
            // On failure the lock is not released; the error dialog takes the scene elsewhere.
            FailedCallbackForPrep( param2 );
        }
        );
    }

    /// <summary>
    /// ウィジェット押下
    /// </summary>
    /// <param name="param"></param>
    void OnPressWidget(object param)
    {
        if (isFinish)
        {
            return;
        }
        else if (bButtonPressed)
        {
            return;
        }
        bButtonPressed = true;

        // The parameter is the plate registered as the button's extra argument in SetupLeagues.
        WidgetAdventureLeagueSelectPlate plate = (WidgetAdventureLeagueSelectPlate)param;

        // The chosen league and emblem are stored on the proxy for the next scene to read.
        AdventureProxy.instance.NowLeagueId = plate.options.id;
        AdventureProxy.instance.NowLeagueEmblemId = plate.options.leagueEmblemId;

        nextSceneName = SceneManager.SceneName.AdventureTeamSelect;

        mode = Mode.End;
        isFinish = true;
    }

    /// <summary>
    /// 戻るボタン押下
    /// </summary>
    /// <param name="param"></param>
    void OnBackButtonPressed(object param)
    {
        if (isFinish)
        {
            return;
        }
        else if (bButtonPressed)
        {
            return;
        }
        bButtonPressed = true;

        // Back leads to the home scene.
        nextSceneName = SceneManager.SceneName.Home;

        isFinish = true;
    }

    void OnMiddleButtonPressed(object param)
    {
        if (isFinish)
        {
            return;
        }
        else if (bButtonPressed)
        {
            return;
        }
        bButtonPressed = true;

        // The middle footer button opens the kadai head coach scene.
        nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
      

        isFinish = true;
    }

    /// <summary>
    /// Finds the next effect to play after _effectType by walking the fixed order DivisionClear,
    /// LeagueClear, AllLeagueClear, UnlockedHeadCoach, NewKadai, skipping each one whose
    /// previous-match condition is false. Starting from None with only a league clear, it checks
    /// DivisionClear (false), then returns LeagueClear. The next call, from LeagueClear, continues
    /// with AllLeagueClear, and so on.
    /// </summary>
    AdventureProxy.EffectType CalcNextEffect (AdventureProxy.EffectType _effectType)
    {
        AdventureProxy.EffectType next_effect = _effectType;
        // Six steps are enough to get from None through every case to the NewKadai case, which
        // always returns None.
        for (int i = 0; i < 6; ++i)
        {
            switch (next_effect)
            {
                case AdventureProxy.EffectType.None:
                    next_effect = AdventureProxy.EffectType.DivisionClear;
                    if (AdventureProxy.instance.IsClearDivisionForPrevMatch())
                    {
                        return next_effect;
                    }
                    break;

                case AdventureProxy.EffectType.DivisionClear:
                    next_effect = AdventureProxy.EffectType.LeagueClear;
                    if (AdventureProxy.instance.IsClearLeagueForPrevMatch())
                    {
                        return next_effect;
                    }
                    break;

                case AdventureProxy.EffectType.LeagueClear:
                    next_effect = AdventureProxy.EffectType.AllLeagueClear;
                    if (AdventureProxy.instance.IsClearAllLeagueForPrevMatch())
                    {
                        return next_effect;
                    }
                    break;

                case AdventureProxy.EffectType.AllLeagueClear:
                    next_effect = AdventureProxy.EffectType.UnlockedHeadCoach;
                    // Also stores the list for PlayEffect; an empty or null list skips the effect.
                    unlockHeadCoachList = AdventureProxy.instance.GetNewUnlockHeadCoachForPrevMatch();

                    if (unlockHeadCoachList != null && unlockHeadCoachList.Count > 0)
                    {
                        return next_effect;
                    }
                    break;

                case AdventureProxy.EffectType.UnlockedHeadCoach:
                    next_effect = AdventureProxy.EffectType.NewKadai;
                    // Also stores the list for PlayEffect; an empty or null list skips the effect.
                    newPlayerKadaiList = AdventureProxy.instance.GetNewKadaiFromPrevMatch();
                    if (newPlayerKadaiList != null && newPlayerKadaiList.Count > 0)
                    {
                        return next_effect;
                    }
                    break;
                // NewKadai is the last link, so the chain ends here.
                case AdventureProxy.EffectType.NewKadai:
                    next_effect = AdventureProxy.EffectType.None;
                    return next_effect;
            }
        }
        return AdventureProxy.EffectType.None;
    }

    /// <summary>
    /// エフェクト更新
    /// </summary>
    private void UpdateEffect()
    {
        // Does nothing until the current effect's callback reports completion.
        if (bEffectPlayeEnd)
        {
            nowEffectType = CalcNextEffect(nowEffectType);

            if (nowEffectType != AdventureProxy.EffectType.None)
            {
                // 次のエフェクトの再生
                bEffectPlayeEnd = false;
                PlayEffect(nowEffectType);
            }
            else
            {
                // エフェクト再生の終了処理
                EffectEndProc();

                // モード切替
                mode = Mode.Normal;
            }
        }
    }


    /// <summary>
    /// 演出終了時の処理
    /// </summary>
    private void EffectEndProc()
    {
        // Discards the stored end-of-match result once every pending effect has run.
        AdventureProxy.instance.ClearEndMatch();

        MenuCollisionMask.instance.Off ();
    }

    /// <summary>
    /// 演出を再生
    /// </summary>
    /// <param name="effectType"></param>
    private void PlayEffect(AdventureProxy.EffectType effectType)
    {
        AdventureProxy proxy = AdventureProxy.instance;
        // The end-of-match result supplies the difficulty and division that each clear animation
        // shows.
        FOX3api.EndAdventureMatchOutDto endMatch = proxy.GetEndMatch();

        switch (effectType)
        {
            case AdventureProxy.EffectType.DivisionClear:
                // Each clear animation shows the reward items and players for its tier, then sets
                // bEffectPlayeEnd so the chain can move on.
                FOX3api.PlayersAndItemsReward division_clear_rewards = SingletonMono<AdventureProxy>.instance.GetClearRewards(FOX3api.Tier.DIVISION);
                AdventureCleardAnimationManager adventure_cleard_devision = AdventureCleardAnimationManager.Create(
                    SceneManager.instance.GetNowSceneUI(),
                    AdventureClearedAnimationTypes.Division,
                    endMatch.difficulty,
                    proxy.NowLeagueEmblemId,
                    endMatch.division);
                
                adventure_cleard_devision.Play(
                    division_clear_rewards.items,
                    division_clear_rewards.configPlayerIds,
                    () =>
                    {
                        bEffectPlayeEnd = true;
                    });
                break;

            case AdventureProxy.EffectType.LeagueClear:
                FOX3api.PlayersAndItemsReward league_clear_rewards = SingletonMono<AdventureProxy>.instance.GetClearRewards(FOX3api.Tier.LEAGUE);
                AdventureCleardAnimationManager adventure_cleard_league = AdventureCleardAnimationManager.Create(
                    SceneManager.instance.GetNowSceneUI(),
                    AdventureClearedAnimationTypes.League,
                    endMatch.difficulty,
                    proxy.NowLeagueEmblemId,
                    endMatch.division);
                
                adventure_cleard_league.Play(
                    league_clear_rewards.items,
                    league_clear_rewards.configPlayerIds,
                    () =>
                    {
                        bEffectPlayeEnd = true;
                    });
                break;

            case AdventureProxy.EffectType.AllLeagueClear:
                FOX3api.PlayersAndItemsReward difficulty_clear_rewards = SingletonMono<AdventureProxy>.instance.GetClearRewards(FOX3api.Tier.DIFFICULTY);
                AdventureCleardAnimationManager adventure_cleard_difficulty = AdventureCleardAnimationManager.Create(
                    SceneManager.instance.GetNowSceneUI(),
                    AdventureClearedAnimationTypes.Difficulty,
                    endMatch.difficulty,
                    proxy.NowLeagueEmblemId,
                    endMatch.division);

                adventure_cleard_difficulty.Play(
                    difficulty_clear_rewards.items,
                    difficulty_clear_rewards.configPlayerIds,
                    () =>
                    {
                        bEffectPlayeEnd = true;
                    });
                break;

            case AdventureProxy.EffectType.UnlockedHeadCoach:
                // The first callback continues the chain. The second leaves for the head coach
                // scene, skipping any remaining effects, so it clears the match result and the
                // mask itself.
                AdventureProxy.instance.MakeUnlockHeadCoach(
                    this.gameObject,
                    unlockHeadCoachList,
                    () => {
                        bEffectPlayeEnd = true;
                    },
                    () => {
                        AdventureProxy.instance.ClearEndMatch();
                        MenuCollisionMask.instance.Off();
                        mode = Mode.End;
                        nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
                        isFinish = true;
                    }
                );
                break;

            case AdventureProxy.EffectType.NewKadai:
                // Advance continues the chain. Close skips the remaining steps and goes to the
                // match challenge top in exhibition mode, clearing the match result and mask
                // itself.
                AdventureProxy.instance.MakeNewKadaiDialog(
                    this.gameObject,
                    newPlayerKadaiList,
                    () => { // Advance
                        bEffectPlayeEnd = true;
                    },
                   () => { // CloseButtonPressed
                       TutorialHelper.instance.ProgressMatchLeagueTutorialIfInTutorialMode();
                      MatchProxy.instance.matchType = MatchProxy.MatchTypes.Exhibition;
                      AdventureProxy.instance.ClearEndMatch ();
                      MenuCollisionMask.instance.Off ();
                      mode = Mode.End;
                      nextSceneName = SceneManager.SceneName.MatchChallengeTop;
                      isFinish = true;
                    }
                );
                break;

        }
    }

    // =========================================================================
    //
    // ユーティリティ
    // (staticにして他のクラスからもよびだしやすいようにするのもアリ)
    //
    // =========================================================================

    void OnPressInformationButton(object param)
    {
        // Uses the same guards as the other handlers and does nothing when no info URL was stored.
        if (isFinish)
            return;
        if (bButtonPressed)
            return;
        if (string.IsNullOrEmpty (infoUrl))
            return;

        DebugUtils.Log ("INFO:URL=" + infoUrl, DebugUtils.Hockey.SEND_NEVER);
                
        // Locked until the dialog's close callback releases it.
        bButtonPressed = true;

        InfoWebViewDialog.InitParam initParams;

        initParams = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("Adventure.Dialog.Info.Title"),
            LocalizationProxy.instance.GetKey ("Common.Close"),
            (info_param1) =>
            {
                // Closing drops the dialog reference and releases the button lock so other buttons
                // work again.
                infoWebViewDialog.Close ();
                infoWebViewDialog = null;
                bButtonPressed = false;
            },
            infoUrl, true, "Normal");

        infoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject (), initParams);
    }
}
