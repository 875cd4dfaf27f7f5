/*
 * Runs the home screen of the game. On entry it instantiates the GameHomeTop page and gets home
 * data, either by a fresh request or from data that was already preloaded. Once the menus report
 * ready, it runs a single startup sequence: a resume check for any interrupted PvP auto-match,
 * match or retry gacha, then the login bonus, news web view and recommended gacha, or the tutorial
 * instead. The Mode field drives this sequence. PrepWait holds until the home data callback has
 * run, StartPage runs the sequence once, and Update idles. Leaving the scene means setting
 * nextSceneName and isFinish. UpdateScene returns that flag, and FinishScene then changes to
 * nextSceneName.
 */
using UnityEngine;
using System.Collections.Generic;

using Torravan;
using GameHome;
using Menu;
using FOX3api;


/// <summary>
/// Home scene controller built on SceneTop's hooks: InitScene/ReInitScene start loading,
/// IsFinishInitScene/IsFinishReInitScene report readiness, UpdateScene runs per frame and
/// FinishScene performs the scene change.
/// </summary>
public class SceneHome : SceneTop<SceneHome> {

    /// <summary>
    /// Table of pages to instantiate; it holds one entry, and GetGameHomeTop and endPrepEnd read
    /// index 0, so entry 0 must stay the GameHomeTop page.
    /// </summary>
    PageObject[] pageObjectTbl = {
        new PageObject( "GameHomeTop",      MenuFlow.PageName.HomeTop,        "Init/Prefabs/SceneUI/SceneHome/GameHomeTop.prefab" ),
    };

    /// <summary>
    /// Startup state: PrepWait until endPrepEnd switches to StartPage; StartPage waits for
    /// post-load readiness, runs the dialog/tutorial sequence once and moves to Update, which does
    /// nothing.
    /// </summary>
    enum Mode {
        PrepWait,
        StartPage,
        Update,
    };

    Mode mode;

    enum Step {
        Init,
        Wait,
        End,
    };

    Step step;

    int localFrame = 0;

    private const string MOVE_TO_PRESENTBOX = "TUTORIAL_STEP_FINISHED.MOVE_TO_PRESENTBOX";

    /// <summary>
    /// Static, so it outlives a scene reload; ReInitScene hands it to SetMenuPage so the reopened
    /// home shows this page.
    /// </summary>
    public static GameHome.Page nowPage = GameHome.Page.Home;
    /// <summary>
    /// Kept between login bonus campaigns: ShowLoginBonus recreates it with the next campaign, and
    /// closes and nulls it once no campaign is left.
    /// </summary>
    private LoginBonusDialog loginBonusDialog = null;

    /// <summary>
    /// Shared by all resume dialog handlers so that only the first OK tap starts a resume;
    /// InitScene and ReInitScene reset it to false.
    /// </summary>
    bool bOnResumeDialogOk = false;

    public MenuFlow.PageName SelectedMatchMode;

    private RecommendedGacha recommendedGacha;

    /// <summary>
    /// Set true at the end of endPrepEnd; both IsFinishInitScene and IsFinishReInitScene return
    /// false until then.
    /// </summary>
    private bool bPrepEnd = false;
    /// <summary>
    /// True after ReInitScene, false after InitScene; endPrepEnd skips the event and shop refresh
    /// when it is true.
    /// </summary>
    private bool _isReInit = false;

    private InfoWebViewDialog infoWebViewDialog = null;

    /// <summary>
    /// Set by ResumePvpAutoMatch and cleared by AutoMatchEnd whatever the result.
    /// </summary>
    private LeagueRankMatchAutoDialog leagueRankMatchAutoDialog = null;

    public bool IsReInit {
        get {
            return _isReInit;
        }
    }

    /// <summary>
    /// First-time entry. The page must be instantiated, registered in the table and initialised
    /// before PrepRequest, because PrepRequest can call HomeProxyCallback synchronously, which
    /// activates the page and finds it by name.
    /// </summary>
    protected override void InitScene() {
        DebugUtils.Log( "InitScene" );
        _isReInit = false;

        GameObject parent = SceneManager.instance.GetNowSceneUI();

        // Blocks input for the whole load; UpdateScene turns the mask off only when the page
        // reports all post-load content ready.
        MenuCollisionMask.instance.On();

        bOnResumeDialogOk = false;

        ProfilerUtility.BeginSample( "SceneHome::InitScene pageObjectTbl" );
        for ( int i=0; i<pageObjectTbl.Length; i++ ) {
            Transform objTransform = null;

			GameObject go = BundleResource.Load<GameObject>( pageObjectTbl[i].prefabName );
            GameObject prefab = (GameObject)Instantiate( go, transform.position, Quaternion.identity );

			// Prepare runs on the freshly instantiated GameHomeTop while it is still active and
			// before it is reparented; other entries would skip this.
			if( pageObjectTbl[i].objName == "GameHomeTop" ) {
				GameHomeTop script = prefab.GetComponent<GameHomeTop>();
				script.Prepare();
			}

            // The rename matters: HomeProxyCallback looks the page up with
            // FindChild("GameHomeTop"), so objName must match the child name used there.
            prefab.transform.parent = parent.transform;
            prefab.transform.localScale = Vector3.one;
            prefab.name = pageObjectTbl[i].objName;
            // The page stays hidden until endPrepEnd activates it and calls Setup.
            prefab.SetActive( false );

            pageObjectTbl[i].obj = prefab;

            objTransform = pageObjectTbl[i].obj.transform;

            if ( objTransform != null ) {
                pageObjectTbl[i].menuBase = objTransform.gameObject.GetComponent<GameMenuBase>();
                // Position is reset to the parent's origin first, so outsidePosition records the
                // world position at that placement.
                pageObjectTbl[i].obj.transform.localPosition = new Vector3( 0, 0, 0 );
                pageObjectTbl[i].outsidePosition = pageObjectTbl[i].obj.transform.position;
            }
        }
        ProfilerUtility.EndSample();

        // Set before PrepRequest so that a synchronous callback's switch to StartPage is not
        // overwritten afterwards.
        mode = Mode.PrepWait;

        GetGameHomeTop().Init();

        PrepRequest();

        // Created after the data request; it is first used from ShowLoginBonus or
        // OnInfoWebViewButton, both of which run only after StartPage.
        recommendedGacha = new RecommendedGacha( this );
    }

    /// <summary>
    /// Hides the existing home page before the base class starts its re-initialisation; ReInitScene
    /// reuses this instance instead of loading the prefab again.
    /// </summary>
    public override void StartReInit() {
        GetGameHomeTop().gameObject.SetActive(false);
        base.StartReInit();
    }

    /// <summary>
    /// Re-entry path: reuses the instantiated page, restores the static nowPage, enables swipe only
    /// once the tutorial is finished, then requests home data exactly as InitScene does before
    /// handing over to the base class.
    /// </summary>
    public override void ReInitScene() {
        MenuCollisionMask.instance.On();

        _isReInit = true;
        bOnResumeDialogOk = false;

        GameHomeTop script = GetGameHomeTop();
        script.ReInit();
        script.SetMenuPage( nowPage );
        if ( TutorialProxy.instance.IsTutorialFinished ) {
            script.EnableSwipe();
        }

        mode = Mode.PrepWait;
        PrepRequest();

        base.ReInitScene();
    }

    /// <summary>
    /// Re-init completes only after endPrepEnd has run and the page's menus are ready.
    /// </summary>
    protected override bool IsFinishReInitScene() {
        if ( bPrepEnd ) {
            GameHomeTop script = GetGameHomeTop();
            return script.IsMenusReady();
        }

        return false;
    }

    /// <summary>
    /// After the fade-in, lifts the comm-mark force-off and turns the collision mask back on, and
    /// re-anchors an existing navi to its parent camera.
    /// </summary>
    protected override void FinishedFadeInScene() {
        CommMarkPanel.instance.SetDispForceOff( false );

        MenuCollisionMask.instance.On();

        MenuNavi navi = GetGameHomeTop().GetNavi();
        if ( navi != null ) {
            navi.gameObject.GetComponent<NGUISetAnchorFromParentCamera>().SetAnchorFromParentCamera();
        }
    }

    /// <summary>
    /// True only when the main tutorial is finished and the match-league tutorial is not running;
    /// otherwise StartPage takes the tutorial branch.
    /// </summary>
    private bool WillShowLoginDialog() {
        if ( !TutorialProxy.instance.IsTutorialFinished ) {
            return false;
        }

        if ( TutorialProxy.instance.IsInMatchLeagueTutorial ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets bPrepEnd and registers HomeProxyCallback before either path. Without preloaded data
    /// it sends GetHomeData and waits for the callback. With preloaded data it calls the callback
    /// at once and then clears the preload, so the next call fetches fresh data.
    /// </summary>
    private void PrepRequest() {
        bPrepEnd = false;

        // The comm mark stays on until endPrepEnd hides it.
        CommMarkPanel.instance.SetDisp( true );
        HomeProxy.instance.SetCompleteCallback( new BaseProxy<HomeProxy>.RequestCompleted(HomeProxyCallback) );
        if ( HomeProxy.instance.PreLoadGetHomeData == null ) {
            HomeProxy.instance.GetHomeData();
            MatchProxy.instance.isRequestQuestStatus = true;
        } else {
            MatchProxy.instance.isRequestQuestStatus = true;
            HomeProxyCallback( HttpCommand.get_home_data, HomeProxy.instance.PreLoadGetHomeData );
            HomeProxy.instance.PreLoadGetHomeData = null;
        }
    }

    /// <summary>
    /// Runs once home data has been applied. Event image cleanup, new-event flags and shop events
    /// are refreshed on first entry only. The page is then activated and set up, and StartPage and
    /// bPrepEnd are set last, so readiness is never reported before the page exists.
    /// </summary>
    void endPrepEnd() {
        if ( !IsReInit ) {
            EventProxy.instance.DeleteUnusedImagePoolImages();
            EventProxy.instance.UpdateNewEventFlags();
            ShopProxy.instance.SetShopEvent();
        }

        HomeProxy.instance.MakeNewAllButtonList();

        // PageObject is a class, so this reads the same entry InitScene filled.
        PageObject page = pageObjectTbl[0];
        page.obj.SetActive( true );
        GameMenuBase menuBase = page.obj.GetComponent<GameMenuBase>();
        menuBase.Setup();

        SocialProxy.instance.CheckRateMyApp();

        mode = Mode.StartPage;
        CommMarkPanel.instance.SetDisp( false );
        bPrepEnd = true;
    }

    /// <summary>
    /// Does nothing until bInformationWebView is set, which ShowLoginBonus does after the news view
    /// has been shown. The navi destroys itself through MenuNavi.instance when it finishes.
    /// </summary>
    void ShowNavi() {
        if ( !HomeProxy.instance.bInformationWebView ) {
            return;
        }

        MenuNavi.Options option = new MenuNavi.Options();
        option.useCollisionMask = true;
        option.useBG = true;
        option.tapProgress = true;

        MenuNavi navi = MenuNavi.Create( GetGameHomeTop().gameObject, option, MenuNavi.Mode.Common );

        navi.SetFinishCallback( () => {
             MenuNavi.instance.Destroy();
        } );

        navi.UpdateFromScreen( ConfigScreenType.HOME );
    }

    /// <summary>
    /// Highlights the button for the current tutorial step, and steps not listed do nothing.
    /// START_HOME_1 and TUTORIAL_FINISH_HOME_REWARD_1 pass TutorialDelegate so the helper can call
    /// back for the next step. The match-league step is checked only after the main tutorial has
    /// finished.
    /// </summary>
    void ShowTutorial() {
        GameHomeTop gameHomeTop = GetGameHomeTop();

        switch ( TutorialProxy.instance.CurrentStep ) {
            case TutorialProxy.TUTORIAL_STEP.START_HOME_1:
                TutorialHelper.instance.ProgressTutorial( gameHomeTop.GetTeamFooterButton(), TutorialDelegate );
                break;

            case TutorialProxy.TUTORIAL_STEP.HOME_TEAM_1:
                TutorialHelper.instance.ProgressTutorial( gameHomeTop.GetTeamButton() );
                break;

            case TutorialProxy.TUTORIAL_STEP.HOME_MATCH_1:
                TutorialHelper.instance.ProgressTutorial( gameHomeTop.GetMatchButton() );
                break;

            case TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_1:
                TutorialHelper.instance.ProgressTutorial( gameHomeTop.GetTrainingButton() );
                break;

            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_REWARD_1:
                TutorialHelper.instance.ProgressTutorial( null, TutorialDelegate );
                break;

            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_1:
                TutorialHelper.instance.ProgressTutorial( gameHomeTop.GetMenuHeader() );
                break;
        }

        if ( TutorialProxy.instance.IsTutorialFinished ) {
            switch ( TutorialProxy.instance.CurrentMatchLeagueStep ) {
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HOME_MATCH_1:
                TutorialHelper.instance.ProgressMatchLeagueTutorial( gameHomeTop.GetMatchButton() );
                break;
            }
        }
    }

    /// <summary>
    /// Callback from TutorialHelper with the step it reached. HOME_SHOP_1 points at the gacha
    /// button. TUTORIAL_FINISH_HOME_REWARD_1 completes the tutorial and, in its completion,
    /// progresses with no target and no callback.
    /// </summary>
    void TutorialDelegate( TutorialProxy.TUTORIAL_STEP currentStep ) {
        GameHomeTop gameHomeTop = GetGameHomeTop();

        switch ( currentStep ) {
            case TutorialProxy.TUTORIAL_STEP.HOME_SHOP_1:
                TutorialHelper.instance.ProgressTutorial( gameHomeTop.GetGachaButton() );
                break;

            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_REWARD_1:
                TutorialHelper.instance.CompleteTutorial( ConfigTutorialType.url, delegate() {
                    TutorialHelper.instance.ProgressTutorial( null, null );
                } );
                break;
        }
    }

    /// <summary>
    /// Close handler of the startup news view; closing it continues the startup sequence with the
    /// rate-app check and the recommended gacha check.
    /// </summary>
    void OnInfoWebViewButton( object param ) {
        this.infoWebViewDialog.Close();

        SocialProxy.instance.CheckRateMyApp();

        recommendedGacha.CheckGacha();
    }

    /// <summary>
    /// The callback runs inside the dialog's close completion, so the resume begins only after the
    /// dialog is gone.
    /// </summary>
    void CloseDialog( System.Action closeCallback ) {
        DialogBase.CurrentClose(
            delegate( object paramInside ) {
                closeCallback();
            }
        );
    }

    /// <summary>
    /// Each resume handler follows the same pattern: any later tap on any resume dialog is ignored
    /// once the shared flag is set, and the matching Resume method runs after the dialog closes.
    /// </summary>
    void OnClickResumeMatchExhibitionDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumeExhibitionMatch );
    }
    void OnClickResumeMatchQuestDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumeQuestLeagueMatch );
    }
    void OnClickResumeMatchSpecialDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumeSpecialMatch );
    }
    void OnClickResumeMatchFriendlyDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumeFriendlyMatch );
    }
    void OnClickResumeMatchPvpLeagueDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumePvpLeague );
    }
    void OnClickResumeMatchDivergenceLeagueDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumeDivergenceMatch );
    }
    void OnClickResumeMatchAdventureDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumeAdventureMatch );
    }

    void OnClickPvpAutoResumeMatchDialog( object param ) {
        if ( bOnResumeDialogOk ) {
            return;
        }
        bOnResumeDialogOk = true;

        CloseDialog( ResumePvpAutoMatch );
    }

    /// <summary>
    /// Ends the interrupted special match with turn 0 and stock 0 in ResumeMode.ON. Its response
    /// clears the in-progress marker and leads to MatchResult.
    /// </summary>
    void ResumeSpecialMatch() {
        MatchProxy.instance.SaveCurrentUserData();
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Special;
        int endTurn = 0;
        int endClipperPointStock = 0;
        MatchProxy.instance.EndSpecialDivisionMatch( endTurn, endClipperPointStock, delegate( HttpCommand endCommand, System.Object endResult ) {
            HomeProxy.instance.ClearMatchTypeInProgress();
            nextSceneName = SceneManager.SceneName.MatchResult;
            isFinish = true;
        }, MatchProxy.ResumeMode.ON );
    }

    /// <summary>
    /// Same flow as the special match, but it also switches the friend list mode to Match before
    /// ending the friendly match.
    /// </summary>
    void ResumeFriendlyMatch() {
        MatchProxy.instance.SaveCurrentUserData();
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Friendly;
        FriendProxy.instance.friendListMode = FriendProxy.FriendListMode.Match;
        int endTurn = 0;
        int endClipperPointStock = 0;
        MatchProxy.instance.EndFriendlyDivisionMatch( endTurn, endClipperPointStock, delegate( HttpCommand endCommand, System.Object endResult ) {
            HomeProxy.instance.ClearMatchTypeInProgress();
            nextSceneName = SceneManager.SceneName.MatchResult;
            isFinish = true;
        }, MatchProxy.ResumeMode.ON );
    }

    /// <summary>
    /// Goes through ResumeOfficialDivisionMatch rather than an End…Match call. It sets no matchType
    /// here, and its callback only selects MatchResult and finishes.
    /// </summary>
    void ResumeQuestLeagueMatch() {
        MatchProxy.instance.SaveCurrentUserData();
        MatchProxy.instance.ResumeOfficialDivisionMatch( delegate( HttpCommand command, System.Object result ) {
            nextSceneName = SceneManager.SceneName.MatchResult;
            isFinish = true;
        });
    }

    /// <summary>
    /// Two requests in sequence: the challenge status first, then, from its callback, the end-match
    /// request. The comm mark is shown after the first request and hidden in the end callback.
    /// </summary>
    void ResumeExhibitionMatch() {
        MatchProxy.instance.SaveCurrentUserData();
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Exhibition;

        // parameters for kadai/adjust
        ChallengeProxy.instance.prevSpecialButtonBoostActiveTypeList = null;

        ChallengeProxy.instance.SetCompleteCallback( delegate( HttpCommand command, System.Object result ) {
            // The completion callback reacts only to challenge_status; any other command finishing
            // on ChallengeProxy does nothing here.
            if ( command == HttpCommand.challenge_status ) {
                var report = ChallengeProxy.instance.challengeStatusOutDto.report;

                // set the first match turn from this info.
                ChallengeProxy.instance.ResumePlayerKadai( report );
                // The match id and opponent come from the first entry of report.matchTurns, the
                // turn number from turnSchedule, and the story id from the selected challenge
                // story.
                MatchProxy.instance.exhibitionMatchId = report.matchTurns[0].id;
                MatchProxy.instance.exhibitionStoryId = MatchProxy.instance.selectedChallengeStory.id;
                MatchProxy.instance.exhibitionTurnNo = report.turnSchedule.currentTurn;
                MatchProxy.instance.exhibitionOpponent = report.matchTurns[0].opponent;

                int endTurn = 0;
                int endClipperPointStock = 0;
                MatchProxy.instance.EndExhibitionDivisionMatch( endTurn, endClipperPointStock, delegate( HttpCommand endCommand, System.Object endResult ) {
                    CommMarkPanel.instance.SetDisp(false);
                    HomeProxy.instance.ClearMatchTypeInProgress();

                    // Both quest status flags are cleared before switching to MatchResult.
                    MatchProxy.instance.completedQuestStatus = false;
                    MatchProxy.instance.isRequestQuestStatus = false;

                    nextSceneName = SceneManager.SceneName.MatchResult;
                    isFinish = true;
                }, MatchProxy.ResumeMode.ON );
            }
        } );
        ChallengeProxy.instance.RequestChallengeStatus();

        CommMarkPanel.instance.SetDisp( true );
    }

    /// <summary>
    /// Also sends situation 0 and PvP group id 0 along with the zero turn and stock.
    /// </summary>
    void ResumePvpLeague() {
        MatchProxy.instance.SaveCurrentUserData();
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Pvp;

        int endTurn = 0;
        int endClipperPointStock = 0;
        int situation = 0;
        int leaguePvpGroupId = 0;

        MatchProxy.instance.EndPvpLeagueMatch( endTurn, endClipperPointStock, situation, leaguePvpGroupId,
        delegate( HttpCommand endCommand, System.Object endResult ) {
            HomeProxy.instance.ClearMatchTypeInProgress();
            nextSceneName = SceneManager.SceneName.MatchResult;
            isFinish = true;
        }, MatchProxy.ResumeMode.ON );
    }

    /// <summary>
    /// Reads the in-progress event id and its status, and copies difficulty, league and stage into
    /// NowSelectedInfo and the event id into MatchProxy before ending the divergence match.
    /// </summary>
    void ResumeDivergenceMatch() {
        MatchProxy.instance.SaveCurrentUserData();
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Divergence;

        int eventId = HomeProxy.instance.GetEventIdInProgress();
        DivergenceMatchStatus status = DivergenceProxy.instance.GetInProgressStatus( eventId );
        DivergenceProxy.instance.NowSelectedInfo.eventId = eventId;
        DivergenceProxy.instance.NowSelectedInfo.difficultyId = status.currentDifficulty;
        DivergenceProxy.instance.NowSelectedInfo.leagueId = status.currentLeague;
        DivergenceProxy.instance.NowSelectedInfo.stageId = status.currentStage;
        CommMarkPanel.instance.SetDisp( true );

        int endTurn = 0;
        int endClipperPointStock = 0;

        MatchProxy.instance.divergenceEventId = eventId;
        MatchProxy.instance.EndDivergenceMatch ( endTurn, endClipperPointStock,
            delegate( HttpCommand endCommand, System.Object endResult ) {
                CommMarkPanel.instance.SetDisp(false);
                HomeProxy.instance.ClearMatchTypeInProgress();
                nextSceneName = SceneManager.SceneName.MatchResult;
                isFinish = true;
            }, MatchProxy.ResumeMode.ON );
    }

    /// <summary>
    /// Same shape as the divergence resume but with no selection data to restore; the comm mark is
    /// shown until the end response arrives.
    /// </summary>
    void ResumeAdventureMatch() {
        MatchProxy.instance.SaveCurrentUserData();
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Adventure;

        CommMarkPanel.instance.SetDisp( true );

        int endTurn = 0;
        int endClipperPointStock = 0;

        MatchProxy.instance.EndAdventureMatch ( endTurn, endClipperPointStock,
            delegate( HttpCommand endCommand, System.Object endResult ) {
                CommMarkPanel.instance.SetDisp(false);
                HomeProxy.instance.ClearMatchTypeInProgress();
                nextSceneName = SceneManager.SceneName.MatchResult;
                isFinish = true;
            }, MatchProxy.ResumeMode.ON );
    }

    /// <summary>
    /// Does not save user data. It sets the season number from the previous PvP season and opens
    /// the auto-match wait dialog in ResumeMatch mode, with AutoMatchEnd as its result callback.
    /// </summary>
    void ResumePvpAutoMatch() {
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Pvp;
        int season = HomeProxy.instance.GetPvpPreviusSeason();
        PvpLeagueProxy.instance.SetSeasonNumber(season);

        LeagueRankMatchAutoDialog.InitParam param = LeagueRankMatchAutoDialog.InitParam.Create(
            LeagueRankMatchAutoDialog.ExecMode.ResumeMatch,
            LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchWait.Title"),
            LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchWait.Message"),
            AutoMatchEnd);

        leagueRankMatchAutoDialog = LeagueRankMatchAutoDialog.Create(this.gameObject, param);
    }

    /// <summary>
    /// Success closes the dialog and moves to the auto-match result scene from the close callback.
    /// Fail, TimeOut and Error just close it and stay on home. The field is nulled for every
    /// result, which is safe because the close callback does not read it.
    /// </summary>
    void AutoMatchEnd(LeagueRankMatchAutoDialog.Result result) {
        switch(result) {
        case LeagueRankMatchAutoDialog.Result.Success:
            if(leagueRankMatchAutoDialog != null) {
                leagueRankMatchAutoDialog.Close( delegate( object param2 ) {
                    nextSceneName = SceneManager.SceneName.LeagueRankMatchAutoResult;
                    isFinish = true;
                });
            }
            break;
        case LeagueRankMatchAutoDialog.Result.Fail:
        case LeagueRankMatchAutoDialog.Result.TimeOut:
        case LeagueRankMatchAutoDialog.Result.Error:
            if(leagueRankMatchAutoDialog != null) {
                leagueRankMatchAutoDialog.Close();
            }
            break;
        }

        this.leagueRankMatchAutoDialog = null;
    }

    /// <summary>
    /// Returns true only when PvP is enabled and home data holds a non-empty auto-match token. The
    /// token is copied into PvpLeagueProxy before the dialog is shown.
    /// </summary>
    bool CheckPvpAutoMatchResume() {
        if ( !PvpLeagueProxy.instance.IsPvpEnabled() ) {
            return false;
        }

        string token = HomeProxy.instance.GetAutoMatchTokenInProgress();
        if(!string.IsNullOrEmpty(token)) {
            PvpLeagueProxy.instance.AutoMatchToken = token;

            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.PvpAutoMatchTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.PvpAutoMatchMessage" ),
                OnClickPvpAutoResumeMatchDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the in-progress match type to a resume dialog. CHALLENGE_MATCH opens the exhibition
    /// resume and exhibitionMatch opens the friendly resume. PVP returns false when PvP is
    /// disabled, and any unlisted type returns false.
    /// </summary>
    bool CheckMatchResume( FOX3api.MatchType matchTypeInProgress ) {
        switch ( matchTypeInProgress ) {
        case MatchType.QUEST: {
            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.QuestTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.QuestMessage" ),
                OnClickResumeMatchQuestDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }
        case MatchType.CHALLENGE_MATCH: {
            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.ChallengeTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.ChallengeMessage" ),
                OnClickResumeMatchExhibitionDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }
        case MatchType.exhibitionMatch: {
            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.FriendlyMatchTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.FriendlyMatchMessage" ),
                OnClickResumeMatchFriendlyDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }
        case MatchType.SPECIAL_MATCH: {
            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.SpecialMatchTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.SpecialMatchMessage" ),
                OnClickResumeMatchSpecialDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }
        case MatchType.PVP: {
            if ( !PvpLeagueProxy.instance.IsPvpEnabled() ) {
                return false;
            }

            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.PvPMatchTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.PvPMatchMessage" ),
                OnClickResumeMatchPvpLeagueDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }
        case MatchType.DIVERGENCE_MATCH: {
            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.DivergenceMatchTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.DivergenceMatchMessage" ),
                OnClickResumeMatchDivergenceLeagueDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }
        case MatchType.adventureMatch: {
            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.AdventureMatchTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.AdventureMatchMessage" ),
                OnClickResumeMatchAdventureDialog,
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }
        }

        return false;
    }

    /// <summary>
    /// Hands the retry data to GachaProxy and leaves for the gacha result scene.
    /// </summary>
    void ResumeRetryGacha( RetryGacha retryGacha, List<GachaAnimationEffect> animationEffects, ClientGachaEvent gachaEvent ) {
        GachaProxy.instance.SetResumeRetryGachaData( retryGacha, animationEffects, gachaEvent );
        nextSceneName = SceneManager.SceneName.GachaResult;
        isFinish = true;
    }
    /// <summary>
    /// Returns false only for a null retry gacha; otherwise it always shows a dialog and returns
    /// true. An unknown gacha, or one without eventMeta, gets the expired dialog, whose OK accepts
    /// the card. A live gacha gets the retry dialog, whose OK resumes into the result scene.
    /// </summary>
    bool CheckRetryGachaResume( RetryGacha retryGacha ) {
        if ( retryGacha == null ) {
            return false;
        }

        string titleKey = null;
        string messageKey = null;
        SimpleButtonBase.buttonCallBack callback = null;

        ClientGachaEvent gachaEvent = GachaProxy.instance.GetClientGachaEventById( retryGacha.gachaId );
        if ( gachaEvent == null || gachaEvent.eventMeta == null ) {
            titleKey = "ResumeGacha.Dialog.ExpireRetryGachaTitle";
            messageKey = "ResumeGacha.Dialog.ExpireRetryGachaMessage";
            callback = delegate( object param ) {
				// The completion callback is registered before GachaRetryAcceptCard, so the dialog
				// closes when that response arrives.
				GachaProxy.instance.SetCompleteCallback( delegate( HttpCommand command, System.Object dto ) {
					DialogBase.CurrentClose();
				});
                GachaProxy.instance.GachaRetryAcceptCard();
            };
        } else {
            titleKey = "ResumeGacha.Dialog.RetryGachaTitle";
            messageKey = "ResumeGacha.Dialog.RetryGachaMessage";
            callback = delegate( object param ) {
				DialogBase.CurrentClose(
					delegate( object paramInside ) {
						// Animation effects are read from home data only at this point, after the
						// dialog has closed.
						List<GachaAnimationEffect> animationEffects = HomeProxy.instance.GetAnimationEffects();
						ResumeRetryGacha( retryGacha, animationEffects, gachaEvent );
					}
				);
            };
        }

        DialogOk.InitParam param = DialogOk.InitParam.Create(
            DialogOk.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey( titleKey ),
            LocalizationProxy.instance.GetKey( messageKey ),
            callback,
            null, "Normal" );

        DialogOk.Create( this.gameObject, param );
        return true;
    }

    /// <summary>
    /// Only PvpEntryState.end triggers anything. It fetches the status, then the ranking for the
    /// previous season and league, then opens the ranking scene. A failure at either step only
    /// hides the comm mark. True is returned as soon as the requests start, so CheckResumes stops
    /// here.
    /// </summary>
    bool CheckPvpRewards( PvpEntryState entryState ) {
        if ( !PvpLeagueProxy.instance.IsPvpEnabled() ) {
            return false;
        }

        switch ( entryState ) {
            case PvpEntryState.end: {
                CommMarkPanel.instance.SetDisp(true);

                PvpLeagueProxy.instance.GetStatus(
                    delegate( PvpGetStatusOutDto statusDto ) {
                        int season = HomeProxy.instance.GetPvpPreviusSeason();
                        int league = HomeProxy.instance.GetPvpPreviusLeague();
                        RankingType rankingType = PvpLeagueProxy.instance.GetCurrentSelectedRankingType();
                        PvpLeagueProxy.instance.RankingSeasonId = season;
                        PvpLeagueProxy.instance.RankingLeagueId = league;

                        PvpLeagueProxy.instance.GetRanking(
                            season, league, rankingType,
                            delegate( PvpRankingOutDto rankingDto ) {
                                CommMarkPanel.instance.SetDisp(false);
                                GotoScene(SceneManager.SceneName.LeagueRankMatchRanking);
                            },
                            () => CommMarkPanel.instance.SetDisp(false) );
                    },
                    () => CommMarkPanel.instance.SetDisp(false) );
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// closeButtonEnableTime is passed to the dialog; the startup call uses 1, the default is 0.
    /// The news new-badge is cleared and the news state saved only when the home page exists.
    /// </summary>
    public void ShowInformationWebView( float closeButtonEnableTime = 0f ) {
        InfoWebViewDialog.InitParam param = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey( "Home.OtherMenu.News" ),
            LocalizationProxy.instance.GetKey( "Common.Close" ),
            OnInfoWebViewButton,
            HomeProxy.instance.LoginOutDto.newsUrl );

        infoWebViewDialog = InfoWebViewDialog.Create( SceneManager.instance.GetNowSceneGameObject(), param, closeButtonEnableTime );

        GameHome.GameHomeTop homeTop = GetGameHomeTop();
        if ( homeTop != null ) {
            homeTop.HomeMenuClearNewsNewButton();
            HomeProxy.instance.SaveNewHomeNews();
        }
    }

    /// <summary>
    /// Priority chain: PvP auto-match, event-match cancel notice, interrupted match, retry gacha,
    /// then PvP rewards. The first check that starts something returns true and the rest are
    /// skipped, so at most one of these flows starts per call.
    /// </summary>
    bool CheckResumes() {
        bool res = CheckPvpAutoMatchResume();
        if ( res ) {
            return true;
        }

        res = CheckMatchCancel();
        if ( res ) {
            return true;
        }

        MatchType matchTypeInProgress = HomeProxy.instance.GetMatchTypeInProgress();
        res = CheckMatchResume( matchTypeInProgress );
        if ( res ) {
            return true;
        }

        RetryGacha retryGacha = HomeProxy.instance.GetRetryGacha();
        res = CheckRetryGachaResume( retryGacha );
        if ( res ) {
            return true;
        }

        PvpEntryState entryState = HomeProxy.instance.GetPvpEntryState();
        res = CheckPvpRewards( entryState );
        if ( res ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// One step of the login bonus chain. A pending disable flag is consumed once and drops the
    /// whole bonus. For example, with campaigns [A, B], the first call shows A and leaves [B]. A's
    /// button shows B and leaves an empty list. The next button finds no campaign, closes the
    /// dialog and shows news, or on later runs the recommended gacha or navi.
    /// </summary>
    void ShowLoginBonus() {
        if ( TutorialProxy.instance.isDisabledLoginBonus ) {
            TutorialProxy.instance.isDisabledLoginBonus = false;
            HomeProxy.instance.LoginBonusOutDto = null;
        }

        if ( HomeProxy.instance.LoginBonusOutDto == null || HomeProxy.instance.LoginBonusOutDto.campaignItems.Count == 0 ) {
            if ( loginBonusDialog != null ) {
                loginBonusDialog.Close();
                loginBonusDialog = null;
            }
            // bInformationWebView makes the news view a one-time step; once set, this branch tries
            // the recommended gacha and falls back to the navi.
            if ( !HomeProxy.instance.bInformationWebView ) {
                ShowInformationWebView( 1f );
                HomeProxy.instance.bInformationWebView = true;
            }
            else {
                if ( !recommendedGacha.CheckGacha() ) {
                    ShowNavi();
                }
            }
            return;
        }

        CampaignItems campaignData = HomeProxy.instance.LoginBonusOutDto.campaignItems[ 0 ];
        // Removing the entry from the shared DTO list means the same campaign is not shown twice
        // in this chain.
        HomeProxy.instance.LoginBonusOutDto.campaignItems.RemoveAt(0);

        int campaignId = campaignData.campaignId;
        LoginBonusDialog.Options options = new LoginBonusDialog.Options() {
            campaignItems = campaignData,
            dayToItemId = HomeProxy.instance.LoginBonusOutDto.campaignSchedules[ campaignId ],
            daysCampaignClaimed = HomeProxy.instance.LoginBonusOutDto.daysCampaignClaimed[ campaignId ],
            OnDialogButtonPressed=OnDialogButtonPressed,
        };

        DebugUtils.Log( "Show login bonus" + campaignId + " " + campaignData.campaignMode );

        // An open dialog is reused with the new options; a new one is created only on the first
        // campaign.
        if ( loginBonusDialog != null ) {
            loginBonusDialog.Recreate( options );
        } else {
            loginBonusDialog = LoginBonusDialog.Create( SceneManager.instance.GetNowSceneUI(), options );
        }
    }

    /// <summary>
    /// After each login bonus button, the resume checks get another chance before the next campaign
    /// is shown.
    /// </summary>
    void OnDialogButtonPressed(object param) {
        if ( !CheckResumes() ) {
            ShowLoginBonus();
        }
    }

    /// <summary>
    /// Called either synchronously from PrepRequest with preloaded data or by HomeProxy when the
    /// request completes. A non-null DTO is read as LoginOutDto: events and quest status are copied
    /// when present, and completedQuestStatus is set. A null DTO skips that but still notifies the
    /// page and runs endPrepEnd.
    /// </summary>
    void HomeProxyCallback( HttpCommand command, System.Object baseDto ) {
        ProfilerUtility.BeginSample("SceneHome::HomeProxyCallback");
        if ( baseDto != null ) {
            LoginOutDto login = baseDto as LoginOutDto;
            if ( login.events != null ) {
                GachaProxy.instance.SetLoadedGachaEvents( login.events );
            }
            if ( login.currentQuestStatus != null ) {
                MatchProxy.instance.getQuestStatusOutDto = login.currentQuestStatus;
            }
            MatchProxy.instance.completedQuestStatus = true;
        }

        GameObject parent = SceneManager.instance.GetNowSceneUI();
        // The page is found by the child name InitScene assigned; EventsReady is called before
        // HomeDataReady.
        GameHomeTop script = parent.transform.FindChild( "GameHomeTop" ).GetComponent<GameHomeTop>();
        script.EventsReady();
        script.HomeDataReady();

        endPrepEnd();

        ProfilerUtility.EndSample();
    }

    /// <summary>
    /// Init completes only after endPrepEnd has run and the page's menus are ready.
    /// </summary>
    protected override bool IsFinishInitScene() {
        if ( bPrepEnd ) {
            GameHomeTop script = GetGameHomeTop();
            return script.IsMenusReady();
        }

        return false;
    }

    /// <summary>
    /// Every listed page maps to the same common background path; unlisted pages get null.
    /// </summary>
    public static string GetBgFilename( GameHome.Page page ) {
        switch ( page ) {
            case GameHome.Page.Shop:
                return "Init/SingleFiles/BG/BG_Common01.png";
            case GameHome.Page.Match:
                return "Init/SingleFiles/BG/BG_Common01.png";
            case GameHome.Page.Home:
                return "Init/SingleFiles/BG/BG_Common01.png";
            case GameHome.Page.Team:
                return "Init/SingleFiles/BG/BG_Common01.png";
            case GameHome.Page.Player:
                return "Init/SingleFiles/BG/BG_Common01.png";
        }

        return null;
    }

    /// <summary>
    /// Runs every frame in addition to UpdateScene; besides the frame counter it only checks the
    /// back key.
    /// </summary>
    public override void Update() {
        base.Update();
        localFrame++;

        CheckBackKey();
    }

    /// <summary>
    /// The back key sends the app to the Android home screen rather than navigating back. It is
    /// ignored while a player detail widget is open or when DetectBackKey is not enabled.
    /// </summary>
    private void CheckBackKey() {
        bool isBackKey = DetectBackKey.CheckEnable() && DetectBackKey.IsBackKey() && WidgetPlayerListDetail.CurrentWidget == null;
        if ( isBackKey ) {
            NativeIntentInvoker.GoToAndroidHomeIntent();
        }
    }

    /// <summary>
    /// In StartPage it waits for IsAllPostLoadReady, releases the input mask, then runs resume
    /// checks followed by the login bonus or the tutorial. Mode moves to Update in the same frame,
    /// so this runs once per load.
    /// </summary>
    protected override bool UpdateScene() {
        switch ( mode ) {
            case Mode.PrepWait:
                break;

            case Mode.StartPage: {
                GameHomeTop gameHomeTop = GetGameHomeTop();
                if ( gameHomeTop.IsAllPostLoadReady() ) {
                    MenuCollisionMask.instance.Off();

                    if ( WillShowLoginDialog() ) {
                        if ( !CheckResumes() ) {
                            ShowLoginBonus();
                        }
                    } else {
                        if ( !CheckResumes() ) {
                            ShowTutorial();
                        }
                    }

                    mode = Mode.Update;
                }
                break;
            }

            case Mode.Update:
                break;
        }
        return isFinish;
    }

    /// <summary>
    /// Fetches the component from entry 0 on each call; valid only after InitScene has instantiated
    /// the page.
    /// </summary>
    GameHome.GameHomeTop GetGameHomeTop() {
        return pageObjectTbl[0].obj.GetComponent<GameHome.GameHomeTop>();
    }

    public void ClickStoreButton() {
        GetGameHomeTop().widgetHomeFixedFooter.ClickStoreButton();
    }

    /// <summary>
    /// An unfinished tutorial's overlay is destroyed before leaving so it does not carry over into
    /// the next scene.
    /// </summary>
    protected override void FinishScene() {
        if ( !TutorialProxy.instance.IsTutorialFinished && WidgetTutorialOverlay.widgetTutorialOverlay != null ) {
            GameObject.Destroy( WidgetTutorialOverlay.widgetTutorialOverlay.gameObject );
            WidgetTutorialOverlay.widgetTutorialOverlay = null;
        }
        SceneManager.instance.ChangeScene( nextSceneName, true );
    }

    /// <summary>
    /// Each Goto method only records the target and sets isFinish; the switch happens when
    /// UpdateScene returns true and FinishScene runs.
    /// </summary>
    public void GotoTeamDeckScreen() {
        nextSceneName = SceneManager.SceneName.TeamDeck;
        isFinish = true;
    }
    public void GotoKadaiHeadCoachScreen() {
        nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
        isFinish = true;
    }
    public void GotoKadaiPlayerScreen() {
        nextSceneName = SceneManager.SceneName.KadaiPlayer;
        isFinish = true;
    }
    public void GotoPlayerManagementScene() {
        nextSceneName = SceneManager.SceneName.PlayerTraining;
        isFinish = true;
    }
    public void GotoPresentBoxScene() {
        nextSceneName = SceneManager.SceneName.PresentBox;
        isFinish = true;
    }
    public void GotoScene( SceneManager.SceneName sceneName ) {
        nextSceneName = sceneName;
        isFinish = true;
    }

    public void InitMatchQuestLeague() {
    }

    /// <summary>
    /// Every shop mode, including point exchange, item and coin, goes to the ShopCoin scene, with
    /// the mode stored on ShopProxy first.
    /// </summary>
    public void InitShop( ShopProxy.Mode mode ) {
        nextSceneName = SceneManager.SceneName.ShopCoin;
        ShopProxy.instance.mode = mode;
        isFinish = true;
    }

    /// <summary>
    /// Free or paid gacha scene is chosen from tutorial progress at call time.
    /// </summary>
    public void GotoShopGachaScene() {
        // Before the tutorial is finished, the free gacha scene is used.
        nextSceneName = (TutorialProxy.instance.IsTutorialFinished) ? SceneManager.SceneName.ShopGacha : SceneManager.SceneName.ShopGachaFree;
        isFinish = true;
    }

    public void GotoPointExchangeScene() {
		InitShop(ShopProxy.Mode.PointExchange);
    }

    public void GotoHomeScene() {
        nextSceneName = SceneManager.SceneName.Home;
        isFinish = true;
    }

    /// <summary>
    /// Unlike the Goto methods, this destroys the page objects and changes scene directly,
    /// bypassing isFinish and FinishScene.
    /// </summary>
    public void GotoTitle() {
        for ( int i=0; i<pageObjectTbl.Length; i++) {
            GameObject.DestroyObject( pageObjectTbl[i].obj );
        }

        Torravan.SceneManager.instance.ChangeScene( Torravan.SceneManager.SceneName.Title );
    }

    public void ChangeScene( Torravan.SceneManager.SceneName next ) {
        nextSceneName = next;
        isFinish = true;
    }

    /// <summary>
    /// Closes only the current dialog; unlike OnInfoWebViewButton, it does not continue the startup
    /// sequence.
    /// </summary>
    void OnInfoWebViewButtonBanner( object param ) {
        DialogBase.currentDialog.Close();
    }

    /// <summary>
    /// Acts on a banner's redirect type. URL opens a web view with the banner's URL and no close
    /// delay. HOME, SCOUT, TEAM, MATCH and PLAYER switch pages inside home, and the other types
    /// change scene. Unlisted types do nothing.
    /// </summary>
    public void ExecFromBannerRedirectType( ConfigRedirectType redirectType, BannerProperty param ) {
        switch( redirectType ) {
        case ConfigRedirectType.NONE:
            break;
        case ConfigRedirectType.URL:
            {
                string url = param.GetWebViewUrl();

                InfoWebViewDialog.InitParam paramInfo = InfoWebViewDialog.InitParam.Create(
                    InfoWebViewDialog.InitParam.defaultSize,
                    LocalizationProxy.instance.GetKey( "Home.OtherMenu.News" ),
                    LocalizationProxy.instance.GetKey( "Common.Close" ),
                    OnInfoWebViewButtonBanner,
                    url );

                InfoWebViewDialog.Create( SceneManager.instance.GetNowSceneGameObject(), paramInfo, 0f );
            }
            break;
        case ConfigRedirectType.HOME:
            GetGameHomeTop().MoveToMenuPage( GameHome.Page.Home );
            break;
        case ConfigRedirectType.SCOUT:
            GetGameHomeTop().MoveToMenuPage( GameHome.Page.Shop );
            break;
        case ConfigRedirectType.SCOUT_GACHA:
            {
                GachaEventGroupDetail detail = param.GetGachaEventGroupDetail();
                ClientGachaEvent evntData = param.GetGachaEvent();

                // Without a group detail or event it falls back to the paid gacha scene. A free
                // group passes category and event id through SceneShopGachaFree's statics, and a
                // paid group passes the group id through SceneShopGacha.
                if( detail == null || evntData == null ) {
                    // various reason
                    ChangeScene( SceneManager.SceneName.ShopGacha );
                }
                else { 
                    if( GachaProxy.instance.IsFreeGachaByGroupDetail( detail ) ) {
                        SceneShopGachaFree.selectPageCategory = detail.categoryType;
                        SceneShopGachaFree.selectGachaEventId = evntData.id;

                        ChangeScene( SceneManager.SceneName.ShopGachaFree );
                    }
                    else {
                        SceneShopGacha.selectGroupId = evntData.groupId;

                        ChangeScene( SceneManager.SceneName.ShopGacha );
                    }
                }
            }
            break;
        case ConfigRedirectType.SCOUT_POINTS:
            GotoPointExchangeScene();
            break;
        case ConfigRedirectType.SCOUT_ITEMS:
            InitShop( ShopProxy.Mode.Item );
            break;
        case ConfigRedirectType.SCOUT_COINS:
            InitShop( ShopProxy.Mode.Coin );
            break;
        case ConfigRedirectType.TEAM:
            GetGameHomeTop().MoveToMenuPage( GameHome.Page.Team );
            break;
        case ConfigRedirectType.TEAM_FORMATION:
            ChangeScene( SceneManager.SceneName.TeamDeck );
            break;
        case ConfigRedirectType.MATCH:
            GetGameHomeTop().MoveToMenuPage( GameHome.Page.Match );
			break;
        case ConfigRedirectType.MATCH_PVP:
            ChangeScene( SceneManager.SceneName.LeagueRankOpening );
            break;
        case ConfigRedirectType.PLAYER:
            GetGameHomeTop().MoveToMenuPage( GameHome.Page.Player );
            break;
        // common and eventList both lead to the event list scene.
        case ConfigRedirectType.common:
        case ConfigRedirectType.eventList:
            ChangeScene( SceneManager.SceneName.EventList );
            break;
        }
    }

    public void MoveToMenuPage( GameHome.Page page ) {
        GetGameHomeTop().MoveToMenuPage( page );
    }

    /// <summary>
    /// The cancel flag is cleared only when the OK button is tapped, so the notice appears again on
    /// the next resume check until then.
    /// </summary>
    bool CheckMatchCancel() {
        if ( HomeProxy.instance.IsEventMatchCancel ) {
            DialogOk.InitParam param = DialogOk.InitParam.Create(
                DialogOk.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.CancelTitle" ),
                LocalizationProxy.instance.GetKey( "ResumeMatch.Dialog.CancelMessage" ),
                delegate( object _param ) {
                    HomeProxy.instance.IsEventMatchCancel = false;
                    DialogBase.currentDialog.Close();
                },
                null, "Normal" );

            DialogOk.Create( this.gameObject, param );
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns at once when PvP is disabled. StartLeagueRankMach is given three actions (opening
    /// scene, match top, and a ranking fetch that opens the ranking scene) and a null fourth
    /// argument.
    /// </summary>
    public void OnClickLeagueRankMatch() {
        if ( !PvpLeagueProxy.instance.IsPvpEnabled() ) {
            return;
        }

        PvpLeagueProxy.instance.StartLeagueRankMach (
            () => {
                GotoScene(SceneManager.SceneName.LeagueRankOpening);
            },
            () => {
                GotoScene(SceneManager.SceneName.LeagueRankMatchTop);
            },
            () => {
                CommMarkPanel.instance.SetDisp(true);
                int season = HomeProxy.instance.GetPvpPreviusSeason();
                int league = HomeProxy.instance.GetPvpPreviusLeague();
                RankingType rankingType = PvpLeagueProxy.instance.GetCurrentSelectedRankingType();
                PvpLeagueProxy.instance.RankingSeasonId = season;
                PvpLeagueProxy.instance.RankingLeagueId = league;

                PvpLeagueProxy.instance.GetRanking(
                    season, league, rankingType,
                    delegate( PvpRankingOutDto rankingDto ) {
                        CommMarkPanel.instance.SetDisp(false);
                        GotoScene(SceneManager.SceneName.LeagueRankMatchRanking);
                    },
                    () => CommMarkPanel.instance.SetDisp(false) );
            },
            null);
    }

    /// <summary>
    /// One page entry: the name, page id and prefab path come from the table, and the instance, its
    /// GameMenuBase and outsidePosition are filled in by InitScene.
    /// </summary>
    class PageObject {
        public string objName;
        public GameObject obj;
        public GameMenuBase menuBase;
        public MenuFlow.PageName pageName;
        public Vector3 outsidePosition;
        public string prefabName;

        public PageObject( string _objName, MenuFlow.PageName _pageName, string _prefabName ) {
            objName = _objName;
            pageName = _pageName;
            prefabName = _prefabName;
        }
    }
}
