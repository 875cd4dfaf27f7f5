/*
 * Runs a match scene as a step machine, advanced once per frame. It alternates between playing a
 * focus scene through JuegoSceneManager and showing the match summary through MatchSummaryManager,
 * and a MatchTransitionManager transition covers each switch. Update runs the current step, while
 * the transition, summary and substitution callbacks choose the next step; transitionTarget tells
 * the loop which side it is heading to. TurnSummary's scenario counter decides the end: reaching
 * maxScenario calls MatchManager.FinishMatch and parks the loop at End. The class also keeps the
 * home and away score, plays BGM, shows navigator messages that pause the focus scene, and reacts
 * to frame-event triggers.
 */
using UnityEngine;
using FOX3api;
using static JuegoMatch.MatchDef;

/// <summary>
/// 試合シーン全体の管理
/// </summary>
namespace JuegoMatch
{
    /// <summary>
    /// Singleton component, meant to be attached through Create so that Init runs.
    /// </summary>
    public class MatchSceneManager : Torravan.SingletonMono<MatchSceneManager>
    {

        /// <summary>
        /// States of Update. TransitionInWait, TransitionOutWait and End do nothing in Update, so
        /// the two Wait steps are left only through the callbacks registered in the step before
        /// them.
        /// </summary>
        private enum Step
        {
            Init,			// 初期化中
            WaitSceneStart,		// 試合シーン開始待ち
            StartScene,		// 試合シーン開始
            UpdateScene,	// 試合シーン更新
            TransitionIn,	// トランジション開始中
            TransitionInWait,	// トランジション開始待ち
            TransitionLoop,	// トランジションループ開始
            TransitionLoopWait,	// トランジションループ待ち
            TransitionOut,	// トランジション終了中
            TransitionOutWait,	// トランジション終了待ち
            End,			// 終了
        }
        private Step step;
        /// <summary>
        /// Seconds passed to the goal and score displays.
        /// </summary>
        private readonly float goalPerfTime = 2f;

        /// <summary>
        /// Summary means the summary comes next and JuegoScene means a focus scene comes next.
        /// Several steps read this value and callbacks rewrite it, so what counts is its value when
        /// each callback runs.
        /// </summary>
        public enum TransitionTarget { JuegoScene, Summary }
        public TransitionTarget transitionTarget;

        /// <summary>
        /// Created only when a substitution needs scenarios downloaded. While it is non-null, the
        /// JuegoScene path waits in TransitionLoopWait, and it is set back to null once
        /// IsFinishDownload reports true.
        /// </summary>
        private JuegoSceneDownloader juegoSceneDownloader;

        /// <summary>
        /// Set by ForceSkipJuegoScene and consumed by UpdateScene. StartScene and the callbacks
        /// that end a transition clear it again.
        /// </summary>
        public bool isForceSkip { get; private set; }
        /// <summary>
        /// Becomes true when a focus scene ends; only StartScene resets it.
        /// </summary>
        public bool isTransition { get; private set; }
        public bool isJuegoScene
        {
            get
            {
                // False when no MatchManager exists. Otherwise it is true while the focus scene
                // object is active, which the TransitionLoop step switches on and off.
                return MatchManager.instance != null && MatchManager.instance.juegoScene.activeInHierarchy;
            }
        }
        public Camera GetCurrentCamera()
        {
            // The camera follows whichever scene object is active at the moment of the call,
            // including partway through a transition.
            if (isJuegoScene)
                return JuegoCameraManager.instance.GetCamera();
            else
                return JuegoMatch.MatchSummary.MatchSummaryCameraManager.instance.GetCamera();
        }

        public float GetJuegoPlaySpeed()
        {
            int index = MatchProxy.instance.MatchPlaySpeedIndex;
            // Focus scenes honour only the speed at index 2; indices 0, 1 and any other value play
            // at 1.0. For example, index 2 returns MatchPlaySpeeds[2], while index 1 returns 1.0
            // whatever MatchPlaySpeeds[1] holds.
            switch (index)
            {
                case 0:
                case 1:
                    return 1.0f;
                case 2:
                    return MatchProxy.MatchPlaySpeeds[index];
                default:
                    return 1.0f;
            }
        }
        public float GetSummaryPlaySpeed()
        {
            int index = MatchProxy.instance.MatchPlaySpeedIndex;
            // The summary uses the selected entry directly, without the index filtering done in
            // GetJuegoPlaySpeed.
            return MatchProxy.MatchPlaySpeeds[index];
        }
        public float GetMatchPlaySpeed()
        {
            if (isJuegoScene)
                return GetJuegoPlaySpeed();
            else
                return GetSummaryPlaySpeed();
        }
        /// <summary>
        /// Returns the raw selected speed for display, the same value as GetSummaryPlaySpeed rather
        /// than the limited focus-scene speed.
        /// </summary>
        public float GetMatchPlaySpeedLabel()
        {
            int index = MatchProxy.instance.MatchPlaySpeedIndex;
            return MatchProxy.MatchPlaySpeeds[index];
        }

        public static MatchSceneManager Create(UnityEngine.GameObject go)
        {
            // Init is private, so Create is the path that sets up scores, BGM, callbacks and the
            // navigator; AddComponent alone leaves them unset.
            MatchSceneManager ret = go.AddComponent<MatchSceneManager>();
            ret.Init();
            return ret;
        }

        //初期値記憶用
        private int messageCount;
        /// <summary>
        /// Holds the caller's list from StartNaviMessage. It stays null until the first message, so
        /// OnClickComment ignores clicks before then.
        /// </summary>
        private System.Collections.Generic.List<int> messageIds;
        /// <summary>
        /// Home and Away are filled in Init. GetScore, ShowScore and the half-time display index
        /// this dictionary directly, so reading it before Init throws.
        /// </summary>
        private System.Collections.Generic.Dictionary<MatchDef.Side, int> score = new System.Collections.Generic.Dictionary<MatchDef.Side, int>();
        /// <summary>
        /// Set true when the Init step first starts a scene; nothing in this class resets it.
        /// </summary>
        public bool isFirstPlay;

        private void Init()
        {
            var uiSceneGameObject = Torravan.SceneManager.instance.GetNowSceneUI();
            var nowSceneGameObject = Torravan.SceneManager.instance.GetNowSceneGameObject();
            // Needs a child named "Directional light" under the scene object and switches that
            // light off; if the child is missing, this line throws.
            var uiSceneGameObject_LightObject = nowSceneGameObject.transform.FindChild("Directional light").gameObject;
            uiSceneGameObject_LightObject.SetActive(false);

            // Scores start at 0-0 each time the manager is created.
            score[MatchDef.Side.Home] = 0;
            score[MatchDef.Side.Away] = 0;
            Torravan.SingletonMono<Torravan.SoundManager>.instance.StopBgm(false);
            // Only Special picks a different track; Pvp plays the same track as the default case.
            switch (Torravan.SingletonMono<MatchProxy>.instance.matchType)	//BGM(ロビーはFootholdから) 
            {
                case MatchProxy.MatchTypes.Pvp:	//フレンド対戦試合
                    Torravan.SingletonMono<Torravan.SoundManager>.instance.PlayBgm(SoundLabel.BGMLabel.BGM_0009, false);
                    break;
                case MatchProxy.MatchTypes.Special:	//フィールドトライアル
                    Torravan.SingletonMono<Torravan.SoundManager>.instance.PlayBgm(SoundLabel.BGMLabel.BGM_0008, false);
                    break;
                default:	//スキップ時もここに行く
                    Torravan.SingletonMono<Torravan.SoundManager>.instance.PlayBgm(SoundLabel.BGMLabel.BGM_0009, false);
                    break;
            }

            // The summary manager is created here but stays hidden until TransitionLoop heads
            // toward Summary.
            MatchKadaiEffectManager.Create(nowSceneGameObject);
            var ret = JuegoMatch.MatchSummary.MatchSummaryManager.Create(nowSceneGameObject);
            ret.Hide();

            // Frame events from focus scenes arrive through these two hooks. Events may open
            // navigator messages, and triggers drive the UI in JuegoTriggerCallback.
            FrameEventManager.instance.SetCallbackEvent(CallbackEvent);
            FrameEventManager.instance.SetCallbackTrigger(JuegoTriggerCallback);

            // Needs a "Navi" child under the UI scene object.
            var naviPieceFromUI = uiSceneGameObject.transform.FindChild("Navi").gameObject;
            var opt = new Menu.MenuNavi.Options
            {
                useCollisionMask = true,
                showInitilalCharacter = false
            };
            Menu.MenuNavi.Create(naviPieceFromUI, opt, Menu.MenuNavi.Mode.Common);
            Menu.MenuNavi.instance.CreateNaviList(ConfigScreenType.MATCH);
            Menu.MenuNavi.instance.SetOnClickCommentCallback(OnClickComment);
            Menu.MenuNavi.instance.depth = 70;//手前に持ってくる
        }


        /// <summary>
        /// Registers OnClickComment on the navigator again, for cases where the callback has been
        /// replaced; it does nothing when no navigator exists.
        /// </summary>
        public void SetNaviCallback()
        {
            if (Menu.MenuNavi.instance != null)
            {
                Menu.MenuNavi.instance.SetOnClickCommentCallback(OnClickComment);
            }
        }
        private void OnClickComment()
        {
            // Clicks are ignored when no message list exists yet. Outside a tutorial they are also
            // ignored while TutorialProxy reports a message firing.
            if (messageIds == null || (!IsTutorial() && Torravan.SingletonMono<TutorialProxy>.instance.IsFiringMessage))
            { return; }
            // The pre-increment moves to the next message. For example, with three ids the clicks
            // show ids[1] and then ids[2], and the third click unpauses the scene and closes the
            // navigator.
            if (++messageCount < messageIds.Count)
                Menu.MenuNavi.instance.UpdateFromJuegoScene(messageIds[messageCount]);
            else
            {
                // Releases the same three pause types that StartNaviMessage set, so both calls
                // must keep the same flags.
                JuegoSceneManager.instance.SetPause(false,
                    JuegoSceneManager.PauseType.JuegoAnimation |
                    JuegoSceneManager.PauseType.FrameEvent |
                    JuegoSceneManager.PauseType.Effect);
                Menu.MenuNavi.instance.Close();
                Menu.MenuNavi.instance.SetCharaVisible(false);
            }
        }
        public void StartNaviMessage(EventJson.EventType eventType, System.Collections.Generic.List<int> messageIds, bool isDisp)
        {
            if (isDisp == false)
                return;
            // Only MessageTrigger events open the navigator. The list must hold at least one id,
            // because [0] is read straight away.
            if (eventType == EventJson.EventType.MessageTrigger)
            {
                Menu.MenuNavi.instance.SetCharaVisible(true);
                Menu.MenuNavi.instance.Open();
                messageCount = 0;
                this.messageIds = messageIds;
                Menu.MenuNavi.instance.UpdateFromJuegoScene(messageIds[0]);
                // Pauses the focus scene's animation, frame events and effects until
                // OnClickComment runs past the last message.
                JuegoSceneManager.instance.SetPause(true,
                    JuegoSceneManager.PauseType.JuegoAnimation |
                    JuegoSceneManager.PauseType.FrameEvent |
                    JuegoSceneManager.PauseType.Effect);
            }
        }

        private void CallbackEvent(EventJson.EventType eventType, EventJson eventJson)
        {
            // IsTutorial is passed as isDisp, so messages appear only in a tutorial or when the
            // config forces tutorial mode.
            StartNaviMessage(eventType, eventJson.messageIds, IsTutorial());
        }

        private void Update()
        {
            // Runs one step per frame. A step that starts a transition or a summary moves to a
            // Wait step at once and relies on a callback to move on.
            switch (step)
            {
                case Step.Init:
                    // Stays in Init until both the focus scene manager and the stadium report
                    // ready; ResetScene then normally moves the loop to WaitSceneStart.
                    if (JuegoSceneManager.instance.isInit &&
                        StadiumManager.instance.isInit)
                    {
                        ResetScene();
                        isFirstPlay = true;
                    }
                    break;
                case Step.WaitSceneStart:
                    // Keeps the focus scene ticking until StartScene is called, which switches the
                    // step to UpdateScene.
                    JuegoSceneManager.instance.UpdateScene();
                    break;
                case Step.StartScene:
                    StartScene();
                    break;
                case Step.UpdateScene:
                    UpdateScene();
                    break;

                case Step.TransitionIn:
                    JuegoSceneManager.instance.UpdateScene();
                    TransitionTypes transitionType;
                    // Short is the default. Toward the summary a Middle transition is used when
                    // either the current or the previous telop is Goal or Motion; for example, a
                    // previous Goal gives Middle whatever the current telop is.
                    transitionType = TransitionTypes.Short;
                    if (transitionTarget == TransitionTarget.Summary)
                    {	//試合に行く時
                        //トランジション種類の判定。モーションや得点->ミドルトランジション
                        Telop cnt = TurnSummary.instance.GetCurrentSceneTelop();
                        Telop bfr = TurnSummary.instance.GetPreviousSceneTelop();
                        if (cnt == Telop.Goal || cnt == Telop.Motion || bfr == Telop.Goal || bfr == Telop.Motion)
                        {
                            transitionType = TransitionTypes.Middle;
                        }
                        //エフェクトのトランジション版フラグオンオフ
                        if (cnt == Telop.Motion || bfr == Telop.Motion)
                        {
                            // Motion, but not Goal, also switches TransitionManager to its default
                            // transition.
                            Torravan.TransitionManager.instance.ChangeToDefaultTransition();
                        }
                    }
                    else
                    {	//フォーカスに行く時
                    }

                    // The callback runs once the transition covers the screen. ResetScene inside
                    // it sets WaitSceneStart, but the later TransitionLoop assignment overrides
                    // that. The new scene is therefore prepared under cover and shown only after
                    // TransitionLoop and TransitionOut.
                    MatchTransitionManager.instance.Play(transitionType, 1.0f, () =>
                    {
                        // When a debug play list overwrites playback, this path always loads
                        // another focus scene and never finishes the match here.
                        if (DebugPlayListMenu.instance != null && DebugPlayListMenu.instance.isOverWrite)
                        {
                            transitionTarget = TransitionTarget.JuegoScene;
                            ResetScene();
                            step = Step.TransitionLoop;
                            return;
                        }
                        if ( GameConfig.juegoMatchConfig.isSkipMatchSummary)	//マッチサマリー飛ばす時
                        {
                            // When the summary is skipped, the scenario advances here instead of
                            // in TransitionLoop. For example, scenario 4 of a maximum of 5
                            // advances to 5, which is not below 5, so the match finishes.
                            TurnSummary.instance.AdvanceScenario();
                            if ( TurnSummary.instance.currentScenario < TurnSummary.instance.maxScenario)
                            {
                                transitionTarget = TransitionTarget.JuegoScene;
                                ResetScene();
                            }
                            else
                            {
                                ///試合終わった
                                MatchManager.instance.FinishMatch();
                                step = Step.End;
                                return;
                            }
                            // After FinishMatch this ends at End, like the non-skip path;
                            // otherwise it goes on to TransitionLoop.
                            step = Step.TransitionLoop;
                            return;
                        }
                        if (transitionTarget == TransitionTarget.Summary)
                        {
                            //試合に行く時
                            //ここに飛んでこない
                        }
                        else
                        {
                            //試合
                            if (TurnSummary.instance.currentScenario < TurnSummary.instance.maxScenario)
                            {
                                // Another scenario remains, so the next focus scene is loaded.
                                // Once currentScenario reaches maxScenario, the match finishes
                                // instead.
                                ResetScene();
                            }
                            else
                            {
                                ///試合終わった
                                MatchManager.instance.FinishMatch();
                                step = Step.End;
                                return;
                            }

                        }
                        step = Step.TransitionLoop;
                    });
                    // The loop waits in this step until the transition callback above picks the
                    // next step.
                    step = Step.TransitionInWait;
                    break;
                case Step.TransitionInWait:
                    break;
                case Step.TransitionLoop:
                    MatchUIManager.instance.HideKadaiCoach( true );	//ここで非表示。違うと消え方わかるか
                    MatchKadaiEffectManager.instance.Clear();	//念のためクリア
                    if (transitionTarget == TransitionTarget.Summary)
                    {	//試合に行く時
                        // Summary branch: applies the summary speed and shows the playback and
                        // skip controls. The skip button is hidden in either tutorial and disabled
                        // for now. It also saves the current lighting and switches to summary
                        // lighting; PopLightSetting in the JuegoScene branch restores it.
                        JuegoSceneManager.instance.speedPlayback = MatchSceneManager.instance.GetSummaryPlaySpeed();
                        MatchManager.instance.SetPlaybackButtonVisible(true);
                        bool isMatchTutorial = MatchTutorialManager.IsInFirstTutorial();
                        bool isFormatChangeTutorial = MatchTutorialManager.IsInMatchTutorial();
                        MatchManager.instance.SetSkipButtonVisible(!isMatchTutorial && !isFormatChangeTutorial);
                        MatchManager.instance.SetSkipButtonEnabled(false);
                        EnvironmentLighting.PushLightSetting();
                        EnvironmentLighting.SetLighting(EnvironmentLightingType.SUMMARY_LIGHTING);
                        JuegoSceneManager.instance.HideUI();
                        MatchUIManager.instance.SetVisibleFooter(true, false);

                        // On the normal path the scenario counter advances here, and reaching
                        // maxScenario ends the match before any summary is built.
                        TurnSummary.instance.AdvanceScenario();
                        if (TurnSummary.instance.maxScenario <= TurnSummary.instance.currentScenario)
                        {
                            MatchManager.instance.FinishMatch();
                            step = Step.End;
                            return;
                        }
                        // A scenario whose first turn data is empty has no summary to show, so it
                        // goes straight to a focus scene. The target flips to JuegoScene, and on
                        // the next frame the other branch of this step runs under the same
                        // transition and pops the lighting pushed above.
                        if (TurnSummary.instance.currentScenarioTurnData[0].IsEmpty())
                        {
                            transitionTarget = TransitionTarget.JuegoScene;
                            ResetScene();
                            step = Step.TransitionLoop;
                            break;
                        }

                        // From here the focus scene is torn down and the summary objects are
                        // loaded for the new scenario time.
                        JuegoSceneManager.instance.EndScene();	//フォーカスシーンを閉じる
                        //1回目のマッチサマリーならBgm
                        if (TurnSummary.instance.currentScenario == 1)
                        {
                            // Summary BGM starts only with the first summary, when the counter has
                            // just become 1.
                            Torravan.SingletonMono<Torravan.SoundManager>.instance.PlayBgm(SoundLabel.BGMLabel.BGM_0010, false);
                        }
                        //フォーカスシーン表示したら途中でシーン変更時dフォグ変更見えてしまうのでオフに
                        RenderSettings.fog = false;
                        // Deactivating the focus scene makes isJuegoScene false, which switches
                        // the camera and play speed getters to the summary side.
                        MatchManager.instance.juegoScene.SetActive(false);

                        MatchTime matchTime = TurnSummary.instance.currentScenarioTime;
                        MatchUIManager.instance.SetTime(matchTime.MatchPeriod, matchTime, false);
                        var sum = JuegoMatch.MatchSummary.MatchSummaryManager.instance;
                        sum.LoadObjects();

                        TurnSummary.instance.enabled = true;
                        MatchUIManager.instance.HideAllPlayerInformation();
                        MatchUIManager.instance.SetVisibleJuegoDebugUI(false);

                        //試合途中の選手交代がある場合
                        if (MatchSummaryProxy.instance.IsDeckChanged())
                        {
                            // The handler is registered before SendSubsToServer, so the server's
                            // substitution result is handled here. It rebuilds the turn summary,
                            // updates the players with TransitionOut as their finish callback, and
                            // starts downloading the changed scenarios.
                            MatchSummaryProxy.instance.SetCompleteCallback((cmd, result) =>
                            {
                                var subOut = result as SubstitutePlayersOutDto;

                                //試合中の選手交代、シナリオ再作成
                                var summaryDataToRemake = TurnSummary.instance.RecreateTurnSummary(subOut);
                                var opponentSubstitutions = TurnSummary.instance.GetOpponentSubs();
                                sum.ModifyPlayers(true, opponentSubstitutions,
                                    () => { step = Step.TransitionOut; });
                                TurnSummary.instance.RecreateTurnSummaryAfterDeckChange(summaryDataToRemake);

                                //能動的交代で修正されたシナリオをダウンロード
                                if (juegoSceneDownloader == null)
                                    juegoSceneDownloader = new JuegoSceneDownloader();
                                // The download runs as a coroutine on this component. After the
                                // next summary, the JuegoScene branch waits for it in
                                // TransitionLoopWait.
                                StartCoroutine(juegoSceneDownloader.DownloadRequiredScene(subOut.scenarios, false));
                            });

                            //RecreateTurnSummary();で付加されている可能性のある次ソート待ち行列IDをサーバー側へ連絡 
                            var nextId = TurnSummary.instance.GetSubstitutedScenarioId();
                            MatchSummaryProxy.instance.SendSubsToServer(nextId);

                            // Waits here until ModifyPlayers calls back, because
                            // TransitionLoopWait does nothing for the Summary target.
                            step = Step.TransitionLoopWait;
                        }
                        else
                        {
                            // Without changes to our own deck, only opponent substitutions can
                            // still require a player update; when there are none, the transition
                            // opens straight away.
                            var opponentSubstitutions = TurnSummary.instance.GetOpponentSubs();
                            if (opponentSubstitutions != null)
                            {
                                //相手側でデッキが変わる場合
                                sum.ModifyPlayers(false, opponentSubstitutions,
                                    () => { step = Step.TransitionOut; });
                                //m_matchData.currentOpponentPlayerDataを変更しているため、currentOpponentTimelineJsonを再ロードする
                                TurnSummary.instance.ResetPlayerInfoAfterOpponentSubstitution();

                                step = Step.TransitionLoopWait;
                            }
                            else step = Step.TransitionOut;
                        }

                    }
                    else
                    {
                        // JuegoScene branch: playback and event speed both use the limited
                        // focus-scene speed. The summary is cleared and hidden, the lighting saved
                        // for the summary is restored, and the focus scene object is enabled
                        // again.
                        float playSpeed = GetJuegoPlaySpeed();
                        JuegoSceneManager.instance.speedPlayback = playSpeed;
                        JuegoSceneManager.instance.eventSpeedPlayback = playSpeed;
                        JuegoMatch.MatchSummary.MatchSummaryManager.instance.Clear();
                        MatchManager.instance.SetSkipButtonEnabled(false);
                        EnvironmentLighting.PopLightSetting();
                        JuegoMatch.MatchSummary.MatchSummaryManager.instance.Hide();
                        TurnSummary.instance.enabled = false;
                        MatchManager.instance.juegoScene.SetActive(true);
                        MatchUIManager.instance.SetVisibleJuegoDebugUI(true);

                        // A pending scenario download from a substitution holds back the
                        // transition until the download finishes.
                        if (juegoSceneDownloader == null)
                            step = Step.TransitionOut;
                        else
                            step = Step.TransitionLoopWait;
                    }
                    break;
                case Step.TransitionLoopWait:
                    // Toward Summary, this step only waits for ModifyPlayers to set TransitionOut.
                    if (transitionTarget == TransitionTarget.Summary)
                    {
                        //選手交代処理待ち
                    }
                    else if (juegoSceneDownloader.IsFinishDownload())
                    {
                        // Dropping the downloader means the next trip toward JuegoScene waits only
                        // if a new substitution creates another one.
                        juegoSceneDownloader = null;
                        step = Step.TransitionOut;
                    }
                    break;
                case Step.TransitionOut:
                    // Runs after the transition clears the screen. Toward Summary the summary
                    // plays, and its end callback sets target JuegoScene and TransitionIn so the
                    // next focus scene loads under cover. Toward JuegoScene, the scene started in
                    // the TransitionIn callback now runs under UpdateScene.
                    MatchTransitionManager.instance.Stop(1.0f, () =>
                    {
                        if (transitionTarget == TransitionTarget.Summary)
                        {
                            JuegoMatch.MatchSummary.MatchSummaryManager.instance.StartSummary(() =>
                            {
                                isForceSkip = false;
                                step = Step.TransitionIn;
                                transitionTarget = TransitionTarget.JuegoScene;
                            });
                        }
                        else
                        {
                            isForceSkip = false;
                            step = Step.UpdateScene;
                        }
                    });
                    step = Step.TransitionOutWait;
                    break;
                case Step.TransitionOutWait:
                    break;
                case Step.End:
                    break;
            }
        }

        /// <summary>
        /// Lets a scene waiting in WaitSceneStart begin normal updating, and clears the skip and
        /// transition flags.
        /// </summary>
        public void StartScene()
        {
            isForceSkip = false;
            isTransition = false;
            step = Step.UpdateScene;
        }
        /// <summary>
        /// Overwrites both totals; no goal time is recorded and scoreSide stays unchanged.
        /// </summary>
        public void ForceSetScore(int home, int away)
        {
            score[MatchDef.Side.Home] = home;
            score[MatchDef.Side.Away] = away;
        }
        /// <summary>
        /// Releases the ShowScore guard so that the next ShowScore call displays again.
        /// </summary>
        public void ResetGoalAnim()
        {
            isShowScore = false;
        }
        public void AddScoreAndShowGoal(bool isGoalHome, bool isGoalAway)
        {
            ProfilerUtility.BeginSample("MatchSceneManager::AddScoreAndShowGoal()");
            // Nothing happens unless a flag is set. The goal time is stored under FIRST_HALF only
            // in the first half, and under SECOND_HALF for any other period.
            if (isGoalHome || isGoalAway)
            {
                MatchDef.MatchPhase phase = JuegoSceneManager.instance.currentScenePhase;
                MatchTime matchTime = MatchUIManager.instance.GetTime();
                Period period = (matchTime.MatchPeriod == MatchDef.MatchPeriod.FirstHalf) ? Period.FIRST_HALF : Period.SECOND_HALF;
                MatchProxy.instance.AddScoredTime(period, matchTime.TotalSeconds);
                // In the Offense phase the flags are crossed: isGoalAway credits Home and
                // isGoalHome credits Away. In any other phase each flag credits its own side. If
                // both flags are set, both sides score and scoreSide is left at the second branch
                // taken.
                if (phase == MatchDef.MatchPhase.Offense)
                {
                    if (isGoalAway)
                    {
                        score[MatchDef.Side.Home]++;
                        scoreSide = MatchDef.Side.Home;
                    }
                    if (isGoalHome)
                    {
                        score[MatchDef.Side.Away]++;
                        scoreSide = MatchDef.Side.Away;
                    }
                }
                else
                {
                    if (isGoalAway)
                    {
                        score[MatchDef.Side.Away]++;
                        scoreSide = MatchDef.Side.Away;
                    }
                    if (isGoalHome)
                    {
                        score[MatchDef.Side.Home]++;
                        scoreSide = MatchDef.Side.Home;
                    }
                }
            }
            ProfilerUtility.EndSample();
        }
        /// <summary>
        /// Plays only the goal sound and the goal display, lasting goalPerfTime; the scores are not
        /// touched here.
        /// </summary>
        public void ShowGoal()
        {
            Torravan.SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Goal);
            MatchUIManager.instance.ShowGoal(goalPerfTime, () => { }, false);
        }

        private void UpdateScene()
        {
            ProfilerUtility.BeginSample("JuegoSceneManager.instance.UpdateScene()");
            JuegoSceneManager.instance.UpdateScene();
            ProfilerUtility.EndSample();

            // 終了しているなら次のシーンへ遷移
            bool isFinish = JuegoSceneManager.instance.IsTransisionOK();
            if (isFinish || isForceSkip)
            {
                ProfilerUtility.BeginSample("MatchSceneManager::UpdateScene() Transition");
                isForceSkip = false;
                isShowScore = false;
                isTransition = true;
                transitionTarget = TransitionTarget.Summary;
                //次のフォーカスシーンのキャッシュ情報を削除。
                if (TurnSummary.instance.currentScenario + 1 < TurnSummary.instance.maxScenario)
                {
                    //次のシナリオについて
                    FocusSequence scenarioFocusSequence = TurnSummary.instance.GetScenarioFocusSequence(TurnSummary.instance.currentScenario + 1);
                    // Caching runs only when a next scenario exists. With currentScenario 3 and
                    // maxScenario 5, scenario 4 is prepared; with currentScenario 4, nothing is
                    // cached. The cache is cleared first, then every focus scene id of that
                    // scenario is cached under its string form.
                    if (scenarioFocusSequence != null)
                    {
                        //次のマッチサマリーまでしか使わないため、キャッシュをリセットする
                        JuegoSceneManager.ResetSceneCache();
                        //次のフォーカスシーンで必要になったシーンをキャッシュする
                        for (int i = 0; i < scenarioFocusSequence.focusScenes.Count; i++)
                        {
                            FocusScene focusScene = scenarioFocusSequence.focusScenes[i];
                            string sceneName = focusScene.id.ToString();
                            JuegoSceneManager.SceneCache(sceneName);
                        }
                    }
                }

                // Target Summary is set above, so TransitionIn chooses its transition type from
                // the telops.
                step = Step.TransitionIn;
                ProfilerUtility.EndSample();
            }
        }
        /// <summary>
        /// Guard against overlapping score displays. It is cleared by the display's completion
        /// callback, by ResetGoalAnim, or when a focus scene ends.
        /// </summary>
        bool isShowScore = false;
        /// <summary>
        /// Side of the latest goal counted in AddScoreAndShowGoal, passed to the score display.
        /// </summary>
        MatchDef.Side scoreSide;
        public void ShowScore()
        {
            if (isShowScore) { return; }
            // The adjustment below changes only the shown figures, never the dictionary, so
            // GetScore and the half-time display still report the stored values.
            int homeScore = score[MatchDef.Side.Home];
            int awayScore = score[MatchDef.Side.Away];
            //アメ対策として0-0ならば1-0になるように調整
            if (homeScore <= 0 && awayScore <= 0)
                homeScore = 1;
            isShowScore = true;
            MatchUIManager.instance.ShowScore(scoreSide, homeScore, awayScore, goalPerfTime, () => { isShowScore = false; }, false);
        }
        private void ForceGoal()
        {
        }

        /// <summary>
        /// JuegoSceneの強制スキップ
        /// </summary>
        public void ForceSkipJuegoScene()
        {
            // Read by UpdateScene on its next frame in the UpdateScene step. A request made during
            // a transition is cleared by the callbacks that end it.
            isForceSkip = true;
        }

        private void ResetScene()
        {
            // Fog is turned back on for focus scenes; TransitionLoop turns it off while the
            // summary is shown.
            RenderSettings.fog = true;

            var juegoSceneNames = TurnSummary.instance.currentJuegoSceneList;
            var scenarioFocusSequence = TurnSummary.instance.GetCurrentScenarioFocusSequence();
            // Without a focus sequence no scene starts and the step is left as it was. Only the
            // target changes, to Summary, which a TransitionIn callback then follows into the
            // summary branch.
            if (scenarioFocusSequence == null)
            {
                this.transitionTarget = TransitionTarget.Summary;
                return;
            }
            // Each name in the current scene list becomes one non-unique cut, in the same order.
            System.Collections.Generic.List<ScenePlayData.CutScene> cutScenes = new System.Collections.Generic.List<ScenePlayData.CutScene>();
            for (int i = 0; i < juegoSceneNames.Count; i++)
            {
                ScenePlayData.CutScene cut = new ScenePlayData.CutScene();
                cut.isUnique = false;
                cut.sceneName = juegoSceneNames[i];
                cutScenes.Add(cut);
            }

            // Phase follows the goal side: OPPONENT gives Offense and anything else gives Defense.
            // Fog is on for Defense in the first half and for Offense in the second half; for
            // example, the second half with side OPPONENT gives Offense with fog.
            MatchPhase phase = MatchPhase.Offense;
            bool fogEnable = false;
            MatchTime matchTime = TurnSummary.instance.currentScenarioTime;
            if (matchTime.MatchPeriod == MatchPeriod.FirstHalf)
            {
                if (scenarioFocusSequence.side == GoalSide.OPPONENT)
                {
                    phase = MatchPhase.Offense;
                }
                else
                {
                    phase = MatchPhase.Defense;
                    fogEnable = true;
                }
            }
            else
            {
                if (scenarioFocusSequence.side == GoalSide.OPPONENT)
                {
                    phase = MatchPhase.Offense;
                    fogEnable = true;
                }
                else
                {
                    phase = MatchPhase.Defense;
                }
            }
            //キックオフ
            if (cutScenes.Count == 1 && cutScenes[0].sceneName == "103000004")
                fogEnable = false;

            // The single-cut check above overrides the fog chosen from the half before the play
            // data is built.
            var playData = new ScenePlayData(phase, fogEnable, cutScenes);
            MatchManager.instance.juegoScene.SetActive(true);
            JuegoSceneManager.instance.StartScene(playData);
            // The callers inside the TransitionIn callback overwrite this step with TransitionLoop
            // right afterwards.
            step = Step.WaitSceneStart;
        }

        public int GetScore(MatchDef.Side side)
        {
            return score[side];
        }

        public bool IsTutorial( )
        {
            // The config flag forces tutorial mode, and with it the navigator messages, whatever
            // the tutorial state.
            if(GameConfig.juegoMatchConfig.isForceTutorial)
            {
                return true;
            }
            return MatchTutorialManager.IsInMatchTutorial( );
        }

        private void JuegoTriggerCallback(EventJson.TriggerParam param, EventJson eventJson)
        {
            Debug.Log("JuegoTriggerCallback:param=" + param);
            switch (param)
            {
                case EventJson.TriggerParam.StartHalfTimeUI:
                    // Half time shows the stored totals, without the display adjustment that
                    // ShowScore applies.
                    MatchUIManager.instance.ShowHalfTime(score[MatchDef.Side.Home], score[MatchDef.Side.Away]);
                    break;
                case EventJson.TriggerParam.DispNamePlate:
                    MatchDef.TeamSide teamSide=TeamSide.Player;
                    // Only the first listed player gets a name plate. An unknown player, or an
                    // inventory id of 0 or less, shows nothing.
                    int juegoPlayerId = eventJson.juegoPlayerId[0];
                    var info = JuegoSceneManager.instance.SearchTargetPlayer(eventJson.phase, juegoPlayerId);
                    if (info == null)
                        break;
                    // Comparing the player's side with mySide decides which team's player data is
                    // looked up.
                    if ( MatchWork.instance.mySide == info.side)
                    {
                        teamSide = TeamSide.Player;
                    }
                    else
                    {
                        teamSide = TeamSide.Opponent;
                    }
                    int inventoryId = JuegoSceneManager.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId);
                    if (inventoryId > 0)
                    {
                        var playerData = MatchWork.instance.matchPlayerData[teamSide][inventoryId];
                        MatchUIManager.instance.ShowMatchUpPlayersName(info.side, playerData.configPlayer.nameShort, null);
                    }
                    break;
                case EventJson.TriggerParam.HideFooter:
                    MatchUIManager.instance.SetVisibleFooter(false, false);
                    break;
                case EventJson.TriggerParam.DispFooter:
                    MatchUIManager.instance.SetVisibleFooter(true, false);
                    break;
                case EventJson.TriggerParam.StartTimer:
                    // Resumes the match clock.
                    MatchUIManager.instance.ContinueTime();
                    break;
            }
        }

    }
}
