/*
 * Drives the guided tutorials by turning the step held in the tutorial proxy into on-screen
 * guidance: navi text, highlight overlays, bordered boxes, scene jumps, or a hand-off to a scene
 * callback. There are four flows: the main tutorial, a match-league tutorial, a substitution
 * tutorial and a chemistry tutorial. Each Progress method gets or creates one overlay widget on
 * the current scene UI, shows what the current step needs, then usually advances the proxy's step.
 * Screen presses on a navi call back into the same Progress method, so each press moves the flow
 * forward. The Resume methods run at startup and map a saved step to a safe checkpoint step and
 * the scene to open. CompleteTutorial sends the completion request and shows the returned rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;

/// <summary>
/// Utility used to spawn and interacte with TutorialOverlay and TutorialTouchArea gameobjects
/// </summary>
public class TutorialHelper : SingletonMono<TutorialHelper>
{
    /// <summary>
    /// Signature of the callback a scene registers through ProgressTutorial; DelegateStepToScene
    /// calls it with the current main step so the scene performs that step's action itself.
    /// </summary>
    public delegate void TutorialDelegate(TutorialProxy.TUTORIAL_STEP currentStep);
    public delegate void TutorialMatchLeagueDelegate(TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE currentStep);

    /// <summary>
    /// Seconds that ResetDragDropTutorial keeps lockScreen set, during which screen presses and
    /// further resets are ignored.
    /// </summary>
    private const float DRAG_LOCK_TIME = 0.7f;

    /// <summary>
    /// Persists across calls: ProgressTutorial only overwrites it when a non-null delegate is
    /// passed, so a later call with default arguments still reaches the last scene that registered.
    /// </summary>
    private TutorialDelegate tutorialDelegate = null;
    private TutorialMatchLeagueDelegate tutorialMatchLeagueDelegate = null;
    /// <summary>
    /// Argument values captured at TEAM_DECK_START so ResetDragDropTutorial can replay the drag
    /// explanation with the same highlight and callback; these hold the arguments of that call,
    /// which may be null.
    /// </summary>
    private UIWidget dragStartHighlightArea = null;
    private TutorialDelegate dragStartTutorialDelegate = null;
    /// <summary>
    /// Both are filled at most once while the main tutorial runs; the first matching item wins and
    /// later calls are ignored until the field is cleared.
    /// </summary>
    private PlayerItemFlat tutorialDragPlayerItem = null;
    private BasePlayerItem tutorialDropPlayerItem = null;
    /// <summary>
    /// The single overlay that every Show and Hide call goes through; the Progress methods reassign
    /// it on each call, and HideAll, HideBox and FinishMatchSubTutorial assume it has already been
    /// set.
    /// </summary>
    private WidgetTutorialOverlay widgetTutorialOverlay = null;
	/// <summary>
	/// Like the delegate, these keep the last non-null value passed in, so a step with no new area
	/// reuses the previous one.
	/// </summary>
	private UIWidget highlightArea = null;
	private UIWidget borderArea = null;
	/// <summary>
	/// One-shot overlay options: a step sets them just before ShowOverlay, which applies them and
	/// resets them to their defaults.
	/// </summary>
	private bool isHighlightFinger = false;
    private bool isInverted = false;
	/// <summary>
	/// Index of the next navi page to show for the current main step. ShowNavi increments it after
	/// each page, and it goes back to 1 only when no page exists at the current index. While it is
	/// above 1, ProgressTutorial does not advance the step.
	/// </summary>
	private int currentNaviPriority = 1;
	/// <summary>
	/// Set during a drag-drop reset; while true, OnScreenPressed and ResetDragDropTutorial return
	/// at once.
	/// </summary>
	private bool lockScreen = false;
	/// <summary>
	/// Saved by CompleteTutorial for OnCompleteTutorial, which runs later; a second
	/// CompleteTutorial call before the response overwrites both values.
	/// </summary>
	private FOX3api.ConfigTutorialType m_TutorialType;
	private Action m_RewardCompleteCallback;
	/// <summary>
	/// Highlight scale for the next ShowOverlay only; for example HOME_MATCH_2 sets X to 0.90, the
	/// overlay draws at 0.90, and ShowOverlay restores 1.0.
	/// </summary>
	private float highlightScaleX = 1.0f;
	private float highlightScaleY = 1.0f;
	
	public PlayerItemFlat TutorialDragPlayerItem { get { return tutorialDragPlayerItem; } }
	public BasePlayerItem TutorialDropPlayerItem { get { return tutorialDropPlayerItem; } }

    /// <summary>
    /// Adds the helper as a component on the given GameObject and resets its lock state before
    /// returning it.
    /// </summary>
    public static TutorialHelper Create(GameObject go)
    {
        TutorialHelper tutorialHelper = go.AddComponent<TutorialHelper>();
        tutorialHelper.Init();
        return tutorialHelper;
    }

    /// <summary>
    /// Only clears the drag-drop lock; every other field keeps its initializer value.
    /// </summary>
    public void Init()
    {
		lockScreen = false;
    }

    /// <summary>
    /// Helper function so caller does not have to check if the player is doing tutorial 
    /// </summary>
    /// <param name="highlightArea">Highlight area</param>
    /// <param name="tutorialContinued">Callback for when tutorial continues</param>
    /// <param name="borderArea">Border area</param>
    public void ProgressTutorialIfTutorialMode(UIWidget highlightArea = null, TutorialDelegate tutorialContinued = null, UIWidget borderArea = null)
    {
		// Runs the main flow only while the main tutorial is unfinished, so callers can call this
		// on every screen event.
		if (!SingletonMono<TutorialProxy>.instance.IsTutorialFinished)
        {
            ProgressTutorial(highlightArea, tutorialContinued, borderArea);
        }
    }

    /// <summary>
    /// Shows the guidance for the proxy's current main step, then advances that step unless a
    /// multi-page navi is still open. Some steps hand control to the scene or jump scenes instead
    /// of drawing anything.
    /// </summary>
    public void ProgressTutorial(UIWidget highlightArea = null, TutorialDelegate tutorialDelegate = null, UIWidget borderArea = null)
    {
        // Fetched again on each call because the current scene UI changes between steps;
        // GetOrCreate reuses an existing overlay there.
        widgetTutorialOverlay = WidgetTutorialOverlay.GetOrCreate( SceneManager.instance.GetNowSceneUI() );
		// Null arguments leave the stored values untouched, which is what lets the navi press path
		// call back with no arguments.
		if (highlightArea != null)
        {
			this.highlightArea = highlightArea;
        }

		if (borderArea != null)
		{
			this.borderArea = borderArea;
		}
        
		if (tutorialDelegate != null)
        {
            this.tutorialDelegate = tutorialDelegate;
        }

		DebugUtils.LogInfo("Current tutorial step: " + SingletonMono<TutorialProxy>.instance.CurrentStep);
        // Each case only prepares the UI for the step; the step is advanced after the switch, and
        // the scene or a screen press triggers the next call.
        switch (SingletonMono<TutorialProxy>.instance.CurrentStep)
        {
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_AGREEMENT:
                break;
            case TutorialProxy.TUTORIAL_STEP.START_HOME_1:
                ShowNavi();
                break;
            case TutorialProxy.TUTORIAL_STEP.START_HOME_2:
                HideAll();
                // The store button is pressed for the player, and the collision mask stays on
                // until HOME_SHOP_1 turns it off, so taps in between are blocked.
                SingletonMono<SceneHome>.instance.ClickStoreButton();
                SingletonMono<Menu.MenuCollisionMask>.instance.On();
                // Invoke looks the method up by name, so this string must match the method name
                // exactly; the delegate runs 0.2 s later with whatever step is current at that
                // moment.
                Invoke("DelegateStepToScene", 0.2f);
                break;
            case TutorialProxy.TUTORIAL_STEP.HOME_SHOP_1:
                SingletonMono<Menu.MenuCollisionMask>.instance.Off();
                ShowNavi();
                break;
            case TutorialProxy.TUTORIAL_STEP.HOME_SHOP_2:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.SHOP_GACHA_1:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.SHOP_GACHA_2:
                HideAll();
                break;
            case TutorialProxy.TUTORIAL_STEP.SHOP_GACHA_3:
                break;
            case TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_1:
                break;
            case TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_2:
                ShowNavi();
                break;
            case TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_3:
                // The page is set before the hand-off so the scene's callback sees the team page
                // as the target.
                SceneHome.nowPage = GameHome.Page.Team;
                DelegateStepToScene();
                break;
            case TutorialProxy.TUTORIAL_STEP.HOME_TEAM_1:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_START:
                // Remember the last highlight area that was passed in
                dragStartHighlightArea = highlightArea;
                dragStartTutorialDelegate = tutorialDelegate;
				ShowNavi();
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_2:
                ShowOverlay();
                break;
			case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_EXPLAIN:
				// The box drawn by TEAM_DECK_CONFIRM or TEAM_DECK_CONTINUE is hidden before the
				// explanation navi. ResetDragDropTutorial also replays this case.
				if(currentNaviPriority == 1)
				{
					HideBox();
					ShowNavi();
				}
				else
					return; // if there is more than one navi, show the next one when the first one is closed
				break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_4:
                DelegateStepToScene();
				break;
			case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_5:
				// The finger flag is read by the delayed ShowOverlay 0.1 s later, not now, and is
				// cleared once that overlay is drawn.
				isHighlightFinger = true;
                Invoke("ShowOverlay", 0.1f);
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_6:
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_7:
                DelegateStepToScene();
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_8:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_9:
                break;
			case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_CONFIRM:
				ShowNavi();
				ShowBox();
				break;
		    case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_CONTINUE:
			    ShowNavi();
			    ShowBox();
			    break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_11:
                SceneHome.nowPage = GameHome.Page.Match;
                DelegateStepToScene();
                break;
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_12:
                break;
			case TutorialProxy.TUTORIAL_STEP.HOME_MATCH_1:
                ShowNavi();
				break;
			case TutorialProxy.TUTORIAL_STEP.HOME_MATCH_2:
				// The same one-shot scale is applied in the league flow's HOME_MATCH_2.
				highlightScaleX = 0.90f; // need to reduce highlight width on tutorial for match button
				ShowOverlay();
				break;
            case TutorialProxy.TUTORIAL_STEP.V15_MATCH_TOP_1:
                ShowNavi();
                break;
            case TutorialProxy.TUTORIAL_STEP.V15_MATCH_TOP_2:
                ShowOverlay();
                break;
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_REWARD_MAIN_1:
				ShowNavi();
				break;
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_REWARD_MAIN_2:
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_REWARD_POPUP_1:
				HideAll();
				break;
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_MATCH_1:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.MATCH_SETTING_1:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.MATCH_SETTING_2:
                break;
            case TutorialProxy.TUTORIAL_STEP.MATCH_RESULT_1:
                HideAll();
				break;
			case TutorialProxy.TUTORIAL_STEP.MATCH_RESULT_2:
                // The previous match result data in the match proxy is cleared and the home page
                // switched to the team page before the next overlay.
                SingletonMono<MatchProxy>.instance.PrevGetQuestStatusOutDto = null;
                SceneHome.nowPage = GameHome.Page.Team;
                SingletonMono<MatchProxy>.instance.EndMatchOutDto = null;
                ShowOverlay();
                break;
			case TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_1:
				ShowNavi();
				break;
			case TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_2:
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_1:
				ShowOverlay();
				break;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_2:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_3:
                ShowNavi();
                break;
			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_4:
				ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_5:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_6:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_1:
                break;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_1_REQUESTED:
			    ShowNavi();
			    break;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_2:
                HideAll();
                SingletonMono<Menu.MenuCollisionMask>.instance.On();
                // The collision mask is switched on here and stays on into the name-input scene;
                // this class turns it off again only at HOME_SHOP_1 and
                // TUTORIAL_FINISH_GLOBAL_MENU_4.
                SingletonMono<SceneTrainingResult>.instance.JumpScene(SceneManager.SceneName.TutorialInputName);
                break;
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_1:
                ShowNavi();
                break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_2:
				HideAll();
				break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_3:
                SceneHome.nowPage = GameHome.Page.Home;
                break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_1:
				ShowNavi();
				break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_2:
				HideAll();
                DelegateStepToScene();
				break;
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_3:
                SingletonMono<SceneTutorialInputName>.instance.JumpScene(SceneManager.SceneName.Home);
                break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_REWARD_1:
				HideAll();
				DelegateStepToScene();
				break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_REWARD_2:
				HideAll();
                SingletonMono<SceneHome>.instance.JumpScene(SceneManager.SceneName.PresentBox);
				break;
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_PRESENT_BOX_1:
                ShowOverlay();
                break;
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_PRESENT_BOX_2:
                HideAll();
                break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_1:
				ShowNavi();
				break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_2:
				// The inverted flag is consumed and reset by this ShowOverlay call.
				isInverted = true;
				ShowOverlay();
				break;
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_3:
                HideAll();
                SingletonMono<Menu.MenuCollisionMask>.instance.On();
                break;
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_4:
				ShowOverlay();
                SingletonMono<Menu.MenuCollisionMask>.instance.Off();
                break;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_5:
				HideAll();
				break;
			case TutorialProxy.TUTORIAL_STEP.FINISH:
			default:
				// An unsupported step only fails the debug assertion; execution still reaches the
				// advance check below.
				DebugUtils.Assert(false, "Unsupported step in tutorial helper");
				break;
        }

		// With currentNaviPriority at 1 no navi page is waiting, so the step advances now. After
		// ShowNavi raised it to 2 or more, the step is left for the screen-press handler to
		// advance.
		if (IsOkToProgressTutorial())
		{
			SingletonMono<TutorialProxy>.instance.ProgressTutorial();
		}
    }

	/// <summary>
	/// Runs the league flow only after the main tutorial has finished and while the proxy reports
	/// the league tutorial as active.
	/// </summary>
	public void ProgressMatchLeagueTutorialIfInTutorialMode(UIWidget highlightArea = null, TutorialMatchLeagueDelegate tutorialContinued = null, UIWidget borderArea = null)
	{
		if (SingletonMono<TutorialProxy>.instance.IsTutorialFinished && SingletonMono<TutorialProxy>.instance.IsInMatchLeagueTutorial)
		{
			ProgressMatchLeagueTutorial(highlightArea, tutorialContinued, borderArea);
		}
	}

	/// <summary>
	/// Same pattern as ProgressTutorial for the league steps. The step is advanced at the end of
	/// every call, with no navi-priority check, and navi pages always use priority 1.
	/// </summary>
	public void ProgressMatchLeagueTutorial(UIWidget highlightArea = null, TutorialMatchLeagueDelegate tutorialDelegate = null, UIWidget borderArea = null)
	{
		DebugUtils.Assert(SingletonMono<TutorialProxy>.instance.IsTutorialFinished, "Tutorial must be finished to do match league tutorial");

		// Once the league tutorial is done, any overlay from earlier calls is hidden, but it is
		// kept rather than destroyed.
		if (SingletonMono<TutorialProxy>.instance.IsMatchLeagueTutorialFinished)
		{
			if (widgetTutorialOverlay != null)
			{
				HideAll();
			}
			return;
		}

		DebugUtils.LogInfo("Current league tutorial step: " + SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep);
		widgetTutorialOverlay = WidgetTutorialOverlay.GetOrCreate(SceneManager.instance.GetNowSceneUI());
		if (highlightArea != null)
		{
			this.highlightArea = highlightArea;
		}

		if (borderArea != null)
		{
			this.borderArea = borderArea;
		}

		if (tutorialDelegate != null)
		{
			this.tutorialMatchLeagueDelegate = tutorialDelegate;
		}

		switch (SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep)
		{
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.NONE:
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.GRADE_UP_1:
				// Adventure end-match data is cleared before leaving for the head coach list.
				SingletonMono<AdventureProxy>.instance.ClearEndMatch();
				SceneManager.SceneName sceneToJumpTo = SceneManager.SceneName.HeadCoachList;
				var sceneLeagueSelect = SingletonMono<SceneAdventureLeagueSelect>.instance;
				// The jump is issued from the league-select scene when its singleton instance
				// exists, otherwise from the team-select scene.
				if (sceneLeagueSelect != null)
				{
					sceneLeagueSelect.JumpScene(sceneToJumpTo);
				}
				else
				{
					SingletonMono<SceneAdventureTeamSelect>.instance.JumpScene(sceneToJumpTo);
				}
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.V15_HEAD_COACH_LIST_1:
				// The collision mask that HEAD_COACH_COMPARE_3 turns on is turned off here, and
				// the overlay is drawn 0.1 s later through Invoke.
				SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				Invoke("ShowOverlay", 0.1f);
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_1:
				Invoke("ShowOverlay", 0.1f);
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_2:
				DelegateMatchLeagueStepToScene();
				break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_3:
                // The page is set to Match before the jump so Home opens on the match page.
                SingletonMono<Menu.MenuCollisionMask>.instance.On();
                SceneHome.nowPage = GameHome.Page.Match;
                SingletonMono<SceneKadaiHeadCoachCompare>.instance.JumpScene(SceneManager.SceneName.Home);
                break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HOME_MATCH_1:
				ShowNaviMatchLeague();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HOME_MATCH_2:
				highlightScaleX = 0.90f; // need to reduce highlight width on tutorial for match button
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_TOP_1:
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_TEAM_MATCH_1:
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_SETTING_1:
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_SETTING_2:
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_RESULT_1:
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_RESULT_2:
				HideAll();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_TOP_ABILITY_DIALOG:
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_START_1:
				ShowNaviMatchLeague();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_START_2:
				Invoke("ShowOverlay", 0.1f);
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_KADAI_1:
				ShowOverlay();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_KADAI_READY_1:
				Invoke("ShowOverlay", 0.1f);
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START:
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START_REQUESTED:
				ShowNaviMatchLeague();
				ShowBox();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_2:
				Invoke("ShowOverlay", 0.1f);
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_MID:
				break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_MID_REQUESTED:
                HideBox();
                ShowNaviMatchLeague();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_3:
				Invoke("ShowOverlay", 0.1f);
				break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST:
                break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST_REQUESTED:
                ShowNaviMatchLeague();
                ShowBox();
                break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_4:
                HideBox();
				Invoke("ShowOverlay", 0.1f);
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_5:
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_RESULT_1:
				ShowNaviMatchLeague();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_RESULT_2:
				HideAll();
                break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_REWARD_1:
                HideAll();
                DelegateMatchLeagueStepToScene();
                break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_REWARD_2:
                HideAll();
                SingletonMono<SceneMatchChallengeTop>.instance.JumpScene(SceneManager.SceneName.PresentBox);
                break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_PRESENT_BOX:
                HideAll();
                break;
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH:
				break;
			default:
				break;
		}

		// Always advances, even for NONE and FINISH, so each call moves the league flow exactly
		// one step.
		SingletonMono<TutorialProxy>.instance.ProgressMatchLeagueTutorial();
	}

	/// <summary>
	/// Each call shows one substitution navi page and advances one step; OnScreenPressedMatchSub
	/// calls this method again, so each press reaches the next page until the proxy reports the
	/// flow finished.
	/// </summary>
	public void ProgressMatchSubTutorial(UIWidget borderArea = null)
	{
		DebugUtils.Assert(SingletonMono<TutorialProxy>.instance.IsTutorialFinished, "Tutorial must be finished to do match sub tutorial");

		// When finished, the overlay is hidden and destroyed; the next Progress call creates a new
		// one through GetOrCreate.
		if (SingletonMono<TutorialProxy>.instance.IsMatchSubstitutionTutorialFinished)
		{
			if (widgetTutorialOverlay != null)
			{
				HideAll();
				widgetTutorialOverlay.Destroy();
			}
			return;
		}

		widgetTutorialOverlay = WidgetTutorialOverlay.GetOrCreate(SceneManager.instance.GetNowSceneUI());
		if (borderArea != null)
		{
			this.borderArea = borderArea;
		}

		DebugUtils.LogInfo("Current tutorial step: " + SingletonMono<TutorialProxy>.instance.CurrentMatchSubStep);
		switch (SingletonMono<TutorialProxy>.instance.CurrentMatchSubStep)
		{
			case TutorialProxy.TUTORIAL_STEP_MATCH_SUB.NAVI_1:
				// The first page clears any earlier overlay state before drawing the navi and a
				// box around borderArea; NAVI_2 removes that box.
				HideAll();
				ShowNaviMatchSub();
				ShowBox();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_SUB.NAVI_2:
				HideBox();
				ShowNaviMatchSub();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_SUB.NAVI_3:
				ShowNaviMatchSub();
				break;
			case TutorialProxy.TUTORIAL_STEP_MATCH_SUB.NAVI_4:
				ShowNaviMatchSub();
				break;
		}

		// Advanced even when the step matches none of the cases above.
		SingletonMono<TutorialProxy>.instance.ProgressMatchSubTutorial();
	}

	/// <summary>
	/// Shows one chemistry navi page per call; the page's press handler calls this method again, so
	/// presses walk NAVI_1 to NAVI_2 and then onward.
	/// </summary>
	public void ProgressChemistryTutorial()
	{
		DebugUtils.Assert(SingletonMono<TutorialProxy>.instance.IsTutorialFinished, "Tutorial must be finished to do chemistry sub tutorial");

        // A locked chemistry feature counts the same as a finished tutorial: the overlay is
        // removed and nothing is shown.
        if (TutorialProxy.IsChemistryLocked() || SingletonMono<TutorialProxy>.instance.IsChemistryTutorialFinished)
		{
			if (widgetTutorialOverlay != null)
			{
				HideAll();
				widgetTutorialOverlay.Destroy();
			}
			return;
		}

        widgetTutorialOverlay = WidgetTutorialOverlay.GetOrCreate(SceneManager.instance.GetNowSceneUI());

        DebugUtils.LogInfo("Current chemistry tutorial step: " + SingletonMono<TutorialProxy>.instance.CurrentChemistryStep);
        switch (SingletonMono<TutorialProxy>.instance.CurrentChemistryStep)
        {
            case TutorialProxy.TUTORIAL_STEP_CHEMISTRY.NAVI_1:
                ShowNaviMatchChemistry();
                break;
            case TutorialProxy.TUTORIAL_STEP_CHEMISTRY.NAVI_2:
                ShowNaviMatchChemistry();
                break;
        }

        SingletonMono<TutorialProxy>.instance.ProgressChemistryTutorial();
    }

	/// <summary>
	/// Jumps the substitution flow to its last step and advances it, ending the flow at once. It
	/// needs an overlay created by an earlier Progress call, because it hides and destroys
	/// widgetTutorialOverlay directly.
	/// </summary>
	public void FinishMatchSubTutorial()
	{
		SingletonMono<TutorialProxy>.instance.CurrentMatchSubStep = TutorialProxy.TUTORIAL_STEP_MATCH_SUB.NAVI_4;
		SingletonMono<TutorialProxy>.instance.ProgressMatchSubTutorial();
		HideAll();
		widgetTutorialOverlay.Destroy();
	}

    /// <summary>
    /// Called on startup. Maps the saved main step to the earliest step of its section, sets the
    /// home page to show, and returns the scene to open. It also disables the login bonus while the
    /// tutorial resumes.
    /// </summary>
    public SceneManager.SceneName ResumeAndReturnSceneName()
    {
        // Finishes tutorial if the user is in old version
        SingletonMono<TutorialProxy>.instance.FinishTutorialIfOldVersion();
        SingletonMono<TutorialProxy>.instance.isDisabledLoginBonus = true;
        DebugUtils.LogInfo("Resuming from step " + SingletonMono<TutorialProxy>.instance.CurrentStep);
        switch (SingletonMono<TutorialProxy>.instance.CurrentStep)
        {
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_AGREEMENT:
                return SceneManager.SceneName.TutorialAgreement;
            case TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_1:
                // These two cases write back the step they matched, so the step is unchanged and
                // only the home page is chosen.
                SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_1;
                SceneHome.nowPage = GameHome.Page.Home;
                return SceneManager.SceneName.Home;
			case TutorialProxy.TUTORIAL_STEP.START_HOME_1:
                SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.START_HOME_1;
                SceneHome.nowPage = GameHome.Page.Home;
                return SceneManager.SceneName.Home;
            case TutorialProxy.TUTORIAL_STEP.START_HOME_2:
            case TutorialProxy.TUTORIAL_STEP.HOME_SHOP_1:
			case TutorialProxy.TUTORIAL_STEP.HOME_SHOP_2:
            case TutorialProxy.TUTORIAL_STEP.SHOP_GACHA_1:
			case TutorialProxy.TUTORIAL_STEP.SHOP_GACHA_2:
            case TutorialProxy.TUTORIAL_STEP.SHOP_GACHA_3:
				// Every step from the store click through the gacha screens rewinds to
				// START_HOME_1, so the store sequence is replayed from the start.
				SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.START_HOME_1;
				SceneHome.nowPage = GameHome.Page.Home;
				return SceneManager.SceneName.Home;
            case TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_2:
                // A positive gacha player id means the gacha already gave the tutorial player, so
                // the team section is resumed; otherwise GACHA_RESULT_2 is kept on the home page.
                if (SingletonMono<TutorialProxy>.instance.TutorialGachaPlayerId > 0)
                {
                    SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.HOME_TEAM_1;
                    SceneHome.nowPage = GameHome.Page.Team;
                }
                else
                {
                    SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_2;
                    SceneHome.nowPage = GameHome.Page.Home;
                }
                return SceneManager.SceneName.Home;
            case TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_3:
            case TutorialProxy.TUTORIAL_STEP.HOME_TEAM_1:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_START:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_2:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_EXPLAIN:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_4:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_5:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_6:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_7:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_8:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_9:
			case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_CONFIRM:
			case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_CONTINUE:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_11:
            case TutorialProxy.TUTORIAL_STEP.TEAM_DECK_12:
                // Any deck-building step restarts at HOME_TEAM_1 on the team page, which drops a
                // half-finished drag-drop.
                SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.HOME_TEAM_1;
                SceneHome.nowPage = GameHome.Page.Team;
				return SceneManager.SceneName.Home;
			case TutorialProxy.TUTORIAL_STEP.HOME_MATCH_1:
			case TutorialProxy.TUTORIAL_STEP.HOME_MATCH_2:
            case TutorialProxy.TUTORIAL_STEP.V15_MATCH_TOP_1:
            case TutorialProxy.TUTORIAL_STEP.V15_MATCH_TOP_2:
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_REWARD_MAIN_1:
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_REWARD_MAIN_2:
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_REWARD_POPUP_1:
			case TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_MATCH_1:
			case TutorialProxy.TUTORIAL_STEP.MATCH_SETTING_1:
			case TutorialProxy.TUTORIAL_STEP.MATCH_SETTING_2:
                SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.HOME_MATCH_1;
                SceneHome.nowPage = GameHome.Page.Match;
                return SceneManager.SceneName.Home;
            case TutorialProxy.TUTORIAL_STEP.MATCH_RESULT_1:
                // The first resume here only sets IsTutorialMatchResumed and keeps MATCH_RESULT_1.
                // A second resume finds the flag set and moves on to HOME_TRAINING_1, with the
                // page still set to Match.
                if (SingletonMono<TutorialProxy>.instance.IsTutorialMatchResumed)
                {
					SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_1;
				}
                else
                {
				    SingletonMono<TutorialProxy>.instance.IsTutorialMatchResumed = true;
				}
                SceneHome.nowPage = GameHome.Page.Match;
                return SceneManager.SceneName.Home;
			case TutorialProxy.TUTORIAL_STEP.MATCH_RESULT_2:
            case TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_1:
			case TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_2:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_1:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_2:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_3:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_4:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_5:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_6:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_1:
                SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_1;
                SceneHome.nowPage = GameHome.Page.Player;
                return SceneManager.SceneName.Home;
            case TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_1_REQUESTED:
            case TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_2:
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_1:
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_2:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_3:
                // The name-input section resumes at its first step and opens the name-input scene
                // directly, so the home page is not set.
                SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_1;
                return SceneManager.SceneName.TutorialInputName;
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_1:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_2:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_3:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_REWARD_1:
				SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_REWARD_1;
                SceneHome.nowPage = GameHome.Page.Home;
                return SceneManager.SceneName.Home;
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_REWARD_2:
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_PRESENT_BOX_1:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_PRESENT_BOX_2:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_1:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_2:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_3:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_4:
			case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_GLOBAL_MENU_5:
				// Steps after the finish reward go straight to FINISH.
				SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.FINISH;
				return SceneManager.SceneName.Home;
			case TutorialProxy.TUTORIAL_STEP.FINISH:
			default:
                // FINISH itself and any unknown value are logged and ended as FINISH, so resuming
                // always leads to the home scene.
                DebugUtils.LogWarning("Unsupported step in tutorial helper (" + SingletonMono<TutorialProxy>.instance.CurrentStep + "), finishing tutorial");
				SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.FINISH;
                return SceneManager.SceneName.Home;
        }
    }

	/// <summary>
	/// Startup counterpart for the league flow: rewinds the league step to its section start, sets
	/// the page and match type, and returns the scene to open. Late steps finish the league
	/// tutorial instead.
	/// </summary>
	public SceneManager.SceneName ResumeMatchLeagueAndReturnSceneName()
	{
		// Finishes tutorial if the user is in old version
		SingletonMono<TutorialProxy>.instance.FinishMatchLeagueTutorialIfOldVersion();

		DebugUtils.LogInfo("Resuming match league tutorial from step " + SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep);
		switch (SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep)
		{
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.GRADE_UP_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.V15_HEAD_COACH_LIST_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_2:
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HEAD_COACH_COMPARE_3:
				// The whole head-coach section restarts at the list step and opens the head coach
				// list scene.
				SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep = TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.V15_HEAD_COACH_LIST_1;
				SceneHome.nowPage = GameHome.Page.Match;
				return SceneManager.SceneName.HeadCoachList;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HOME_MATCH_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HOME_MATCH_2:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_TOP_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_TEAM_MATCH_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_SETTING_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_SETTING_2:
				SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep = TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.HOME_MATCH_1;
				// The match type is reset to Exhibition whenever a match or challenge section is
				// replayed.
				SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
				SceneHome.nowPage = GameHome.Page.Match;
				return SceneManager.SceneName.Home;
			// MATCH_RESULT_1 keeps its step and only opens the match page.
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_RESULT_1:
				SceneHome.nowPage = GameHome.Page.Match;
				return SceneManager.SceneName.Home;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_RESULT_2:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.MATCH_TOP_ABILITY_DIALOG:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_START_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_START_2:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_KADAI_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_KADAI_READY_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START_REQUESTED:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_2:
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_MID:
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_MID_REQUESTED:
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_3:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST_REQUESTED:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_4:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_5:
				// The ability dialog and every challenge step restart at CHALLENGE_START_1 in the
				// challenge top scene.
				SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep = TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_START_1;
				SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
				SceneHome.nowPage = GameHome.Page.Match;
				return SceneManager.SceneName.MatchChallengeTop;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_RESULT_1:
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_RESULT_2:
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_REWARD_1:
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_REWARD_2:
            case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH_PRESENT_BOX:
				// Once the challenge training result is reached, resuming ends the league tutorial
				// rather than replaying the reward steps.
				SingletonMono<TutorialProxy>.instance.FinishMatchLeagueTutorial();
				return SceneManager.SceneName.Home;
			case TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.FINISH:
			default:
				DebugUtils.LogWarning("Unsupported step in tutorial helper (" + SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep + "), finishing match league tutorial");
				SingletonMono<TutorialProxy>.instance.FinishMatchLeagueTutorial();
				return SceneManager.SceneName.Home;
		}
	}
    /// <summary>
    /// Records the list item for the player the tutorial gacha gave, so the drag step can target
    /// it. Calls for other players, after the tutorial, or once an item is set are ignored.
    /// </summary>
    public void SetTutorialDragPlayerItem(PlayerItemFlat playerItem)
    {
        if (SingletonMono<TutorialProxy>.instance.IsTutorialFinished || playerItem.player.id != SingletonMono<TutorialProxy>.instance.TutorialGachaPlayerId || tutorialDragPlayerItem != null)
        {
            // Has already finished tutorial or not the player needed in this step
            return;
        }
        tutorialDragPlayerItem = playerItem;
    }
	
	/// <summary>
	/// Compares the main step's underlying enum value with 24, so this result depends on the
	/// declaration order of TUTORIAL_STEP.
	/// </summary>
	private bool isFinishedDeckChange()
	{
		return (int)SingletonMono<TutorialProxy>.instance.CurrentStep >= 24;
	}

    /// <summary>
    /// Accepts a drop target only while the deck-change steps are running and none is set yet. The
    /// target must share a position sub group with the gacha player.
    /// </summary>
    public void SetTutorialDropPlayerItem(BasePlayerItem playerItem)
    {
        if (SingletonMono<TutorialProxy>.instance.IsTutorialFinished || tutorialDropPlayerItem != null || isFinishedDeckChange())
        {
            return;
        }

        // Both players are looked up by config id: the dragged one from the stored gacha player
        // id, the target from the item's player.
        ConfigPlayer draggedPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(SingletonMono<TutorialProxy>.instance.TutorialGachaPlayerId);
        ConfigPlayer droppedPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(playerItem.player.id);

        ConfigPlayerPositionSubGroup subGroup = SingletonMono<PlayerProxy>.instance.GetSubGroup(draggedPlayer.position1);
        ConfigPlayerPositionSubGroup subGroup2 = SingletonMono<PlayerProxy>.instance.GetSubGroup(droppedPlayer.position1);
        // Only position1 is compared, by sub group id; a target whose primary position falls in
        // another sub group is not recorded, and a later item may still match.
        if (subGroup.id == subGroup2.id)
        {
            tutorialDropPlayerItem = playerItem;
        }
    }

    /// <summary>
    /// Rewinds the main flow to TEAM_DECK_EXPLAIN and replays it with the highlight and callback
    /// captured at TEAM_DECK_START. Screen presses and repeat resets are locked out for
    /// DRAG_LOCK_TIME seconds.
    /// </summary>
    public void ResetDragDropTutorial()
    {
		if (lockScreen)
			return;
		
		lockScreen = true;
		// With currentNaviPriority at 1, the replay hides the box and reopens the explanation
		// navi.
		SingletonMono<TutorialProxy>.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.TEAM_DECK_EXPLAIN;
		ProgressTutorial(dragStartHighlightArea, dragStartTutorialDelegate, null);
		// UnlockScreen is found by name through Invoke, so renaming that method silently leaves
		// the screen locked.
		Invoke("UnlockScreen", DRAG_LOCK_TIME);
    }
	
	private void UnlockScreen()
	{
		lockScreen = false;
	}

    /// <summary>
    /// Loads the finger prefab from the resource bundle and adds an instance as a child of the
    /// dragged object; each call adds another finger.
    /// </summary>
    public void AttachFingerToPlayerItem(GameObject dragDropObject)
    {
        GameObject tutorialFingerPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneObject/SceneTutorial/WidgetTutorialFinger.prefab");
        NGUITools.AddChild(dragDropObject, tutorialFingerPrefab);
    }
	
	/// <summary>
	/// Clears the overlay and hands the current main step to the last registered scene callback.
	/// </summary>
	private void DelegateStepToScene()
	{
		HideAll();
		tutorialDelegate(SingletonMono<TutorialProxy>.instance.CurrentStep);
	}

	private void DelegateMatchLeagueStepToScene()
	{
		HideAll();
		tutorialMatchLeagueDelegate(SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep);
	}
	
	/// <summary>
	/// Also called by scenes from outside; it needs the overlay field to have been set by a
	/// Progress call.
	/// </summary>
	public void HideAll()
	{
		widgetTutorialOverlay.HideAll();
	}

	/// <summary>
	/// Builds the overlay options from the stored highlight area and one-shot flags, draws it, then
	/// restores the defaults (scale 1.0, no finger, not inverted) so the next overlay is
	/// unaffected.
	/// </summary>
	private void ShowOverlay()
	{
		
		WidgetTutorialOverlay.OverlayOptions overlayOptions = new WidgetTutorialOverlay.OverlayOptions();
		overlayOptions.highlightArea = this.highlightArea;
		overlayOptions.isFinger = isHighlightFinger;
		overlayOptions.scaleX = highlightScaleX;
		overlayOptions.scaleY = highlightScaleY;
        overlayOptions.isInverted = isInverted;
		widgetTutorialOverlay.ShowOverlay(overlayOptions);
		highlightScaleX = 1.0f;
		highlightScaleY = 1.0f;
		isHighlightFinger = false;
        isInverted = false;
    }

	/// <summary>
	/// True only when no navi page of the current step is waiting for a press.
	/// </summary>
	private bool IsOkToProgressTutorial()
	{
		return currentNaviPriority == 1;
	}

	/// <summary>
	/// True when NaviProxy has no entry for the current step at the current priority, meaning every
	/// page of that step has already been shown or the step has none.
	/// </summary>
	private bool IsNaviInProgress()
	{
		return SingletonMono<NaviProxy>.instance.GetInfoFromTutorial(SingletonMono<TutorialProxy>.instance.CurrentStep, currentNaviPriority) == null;
	}

	/// <summary>
	/// Shows the navi page for the current step at currentNaviPriority and then raises the
	/// priority. Example for a step with pages 1 and 2: the call shows page 1 and sets 2; a press
	/// shows page 2 and sets 3; the next press finds no page 3, resets to 1 and advances.
	/// </summary>
	private void ShowNavi()
	{
		if (IsNaviInProgress())
		{
			// A step with no navi text is advanced here and the next step handled by a nested call
			// that uses the stored highlight, border and delegate.
			DebugUtils.LogWarning("No navi text set for " + SingletonMono<TutorialProxy>.instance.CurrentStep + ", skipping to next step");
			SingletonMono<TutorialProxy>.instance.ProgressTutorial();
			ProgressTutorial();
			return;
		}

		WidgetTutorialOverlay.NaviOptions naviOptions = new WidgetTutorialOverlay.NaviOptions();
		naviOptions.tutorialStep = SingletonMono<TutorialProxy>.instance.CurrentStep;
		naviOptions.onScreenPressed = OnScreenPressed;
		naviOptions.naviPriority = currentNaviPriority;
		widgetTutorialOverlay.ShowNavi(naviOptions);

		// Raising the priority above 1 keeps ProgressTutorial from advancing the step until the
		// page is dismissed.
		currentNaviPriority++;
	}

	private bool IsNaviMatchLeagueInProgress()
	{
		// Only priority 1 is checked because league steps show a single navi page.
		return SingletonMono<NaviProxy>.instance.GetInfoFromMatchLeagueTutorial(SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep, 1) == null;
	}

	private void ShowNaviMatchLeague()
	{
		if (IsNaviMatchLeagueInProgress())
		{
			DebugUtils.LogWarning("No navi text set for " + SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep + ", skipping to next step");
			// The caller advances the step at its end. The delayed Invoke re-enters
			// ProgressMatchLeagueTutorial with default arguments for the following step.
			Invoke("ProgressMatchLeagueTutorial", 0.1f);
			return;
		}

		// The press handler runs ProgressMatchLeagueTutorial again, which shows the next league
		// step.
		WidgetTutorialOverlay.NaviOptions naviOptions = new WidgetTutorialOverlay.NaviOptions();
		naviOptions.matchLeagueStep = SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep;
		naviOptions.onScreenPressed = OnScreenPressedMatchLeague;
		naviOptions.naviPriority = 1;
		widgetTutorialOverlay.ShowNaviMatchLeague(naviOptions);
	}

	/// <summary>
	/// No check for missing navi text is made here, unlike the main and league flows.
	/// </summary>
	private void ShowNaviMatchSub()
	{
		WidgetTutorialOverlay.NaviOptions naviOptions = new WidgetTutorialOverlay.NaviOptions();
		naviOptions.matchSubStep = SingletonMono<TutorialProxy>.instance.CurrentMatchSubStep;
		naviOptions.onScreenPressed = OnScreenPressedMatchSub;
		naviOptions.naviPriority = 1;
		widgetTutorialOverlay.ShowNaviMatchSub(naviOptions);
	}

    private void ShowNaviMatchChemistry()
    {
        WidgetTutorialOverlay.NaviOptions naviOptions = new WidgetTutorialOverlay.NaviOptions();
        naviOptions.chemistryStep = SingletonMono<TutorialProxy>.instance.CurrentChemistryStep;
        // The press handler re-enters ProgressChemistryTutorial, which shows the next chemistry
        // page or removes the overlay once the flow is finished or locked.
        naviOptions.onScreenPressed = () => { ProgressChemistryTutorial(); return; };
        naviOptions.naviPriority = 1;
        widgetTutorialOverlay.ShowNaviChemistry(naviOptions);
    }

    /// <summary>
    /// Draws a box around borderArea and an overlay whose highlight is the same area, with
    /// navigator mode on. The one-shot fields are neither read nor reset.
    /// </summary>
    private void ShowBox()
    {
        WidgetTutorialOverlay.BoxOptions boxOptions = new WidgetTutorialOverlay.BoxOptions();
        boxOptions.boxArea = this.borderArea;
        widgetTutorialOverlay.ShowBox(boxOptions);

        WidgetTutorialOverlay.OverlayOptions overlayOptions = new WidgetTutorialOverlay.OverlayOptions();
        overlayOptions.highlightArea = this.borderArea;
        overlayOptions.isFinger = false;
        overlayOptions.scaleX = 1f;
        overlayOptions.scaleY = 1f;
        overlayOptions.isNavigator = true;
        widgetTutorialOverlay.ShowOverlay(overlayOptions);
    }

    private void HideBox()
    {
        widgetTutorialOverlay.HideBox();
    }

    /// <summary>
    /// Navi press handler of the main flow. It does nothing while a drag-drop reset holds the lock,
    /// and it hides the overlay object once the tutorial is at FINISH.
    /// </summary>
    private void OnScreenPressed()
    {
		if (lockScreen)
			return;
		
        if (SingletonMono<TutorialProxy>.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.FINISH)
        {
            widgetTutorialOverlay.gameObject.SetActive(false);
        }
        else
        {
			// Only when no page exists at the current priority is the navi finished; then the
			// priority returns to 1 and the step advances before being shown.
			if (IsNaviInProgress())
			{
				currentNaviPriority = 1;
				SingletonMono<TutorialProxy>.instance.ProgressTutorial();
			}
			// Called on every press: after an advance it shows the new step; otherwise it shows
			// the next page of the same step.
			ProgressTutorial();
        }
    }

	private void OnScreenPressedMatchSub()
	{
		ProgressMatchSubTutorial();
	}

	private void OnScreenPressedMatchLeague()
	{
		ProgressMatchLeagueTutorial();
	}

    /// <summary>
    /// Sends the completion request for the given tutorial type and stores the type and callback
    /// for the response handler. The reward list appears, and the callback runs, only after the
    /// player closes it.
    /// </summary>
    public void CompleteTutorial(FOX3api.ConfigTutorialType tutorialType, Action completeCallback)
    {
        m_TutorialType      = tutorialType;
        m_RewardCompleteCallback = completeCallback;

        // The communication mark stays visible until OnCompleteTutorial receives a successful
        // result.
        SingletonMono<CommMarkPanel>.instance.SetDisp(true);
        // The response handler is registered before the request is sent.
        SingletonMono<TutorialProxy>.instance.SetCompleteCallback(OnCompleteTutorial);

        SingletonMono<TutorialProxy>.instance.CompleteTutorial(tutorialType);
    }

    /// <summary>
    /// Maps the tutorial type to the localization key of the reward title; types other than MAIN
    /// and KADAI get string.Empty.
    /// </summary>
    private string GetRewardTitleKey(FOX3api.ConfigTutorialType tutorialType)
    {
        switch (tutorialType)
        {
            case FOX3api.ConfigTutorialType.MAIN:
                return "TutorialNavi.CompleteTutorial.Main.Title";

            case FOX3api.ConfigTutorialType.KADAI:
                return "TutorialNavi.CompleteTutorial.Kadai.Title";
        }

        return string.Empty;
    }

    private string GetRewardNaviTextKey(FOX3api.ConfigTutorialType tutorialType)
    {
        switch (tutorialType)
        {
            case FOX3api.ConfigTutorialType.MAIN:
                return "TutorialNavi.CompleteTutorial.Main.NaviText";

            case FOX3api.ConfigTutorialType.KADAI:
                return "TutorialNavi.CompleteTutorial.Kadai.NaviText";
        }

        return string.Empty;
    }

    /// <summary>
    /// Response handler for the completion request. It acts only on the complete_tutorial command
    /// with a result of exactly CompleteTutorialOutputDto; any other result leaves the
    /// communication mark shown and no rewards appear.
    /// </summary>
    private void OnCompleteTutorial(HttpCommand command, object result)
    {
        switch (command)
        {
            case HttpCommand.complete_tutorial:
                // GetType equality matches the exact type only, so an object of a derived type
                // would be skipped.
                if (result.GetType() == typeof(CompleteTutorialOutputDto))
                {
                    // 通信マーク非表示
                    SingletonMono<CommMarkPanel>.instance.SetDisp(false);

                    var completeOutput = result as CompleteTutorialOutputDto;
                    ShowTutorialRewards(
                            completeOutput.tutorialRewards.presents,
                            GetRewardTitleKey(m_TutorialType),
                            GetRewardNaviTextKey(m_TutorialType),
                            m_RewardCompleteCallback);
                }
                break;
        }
    }

    /// <summary>
    /// Sorts the presents into item ids and player rewards, then opens the reward animation with
    /// the localized title and message. Closing it destroys the animation and runs the callback.
    /// </summary>
    private void ShowTutorialRewards(List<FOX3api.PresentedItem> presents, string titleKey, string naviMessageKey, Action completeCallback)
    {
        var itemIds = new List<int>();
        var playerReturns = new List<FOX3api.PlayerReturnType>();

        // Each present is checked as an item config first, then as a player config; a present that
        // is neither is left out of both lists.
        for (int i = 0, length = presents.Count; i < length; i++)
        {
            var presentedItem = presents[i];
            if (SingletonMono<ItemProxy>.instance.IsConfigItem(presentedItem.itemId))
            {
                itemIds.Add(presentedItem.itemId);
            }
            else if (SingletonMono<PlayerProxy>.instance.IsConfigPlayer(presentedItem.itemId))
            {
                // Players are wrapped as return entries with inventoryId -1, carrying the
                // present's level, id and rarity. For example, presents of one item and one player
                // give one id in itemIds and one entry in playerReturns.
                playerReturns.Add(
                        new FOX3api.PlayerReturnType()
                        {
                            inventoryId = -1,
                            player = new FOX3api.PlayerReward()
                                     {
                                         level    = presentedItem.level,
                                         playerId = presentedItem.itemId ,
                                         rarity   = presentedItem.rarityId
                                     }
                        });
            }
        }
        
        GameObject rewardGetanimePrefab = BundleResource.Load<GameObject>("Init/AnimationData/MatchResultStatus/RewardGetAnime.prefab");
        {
            // The animation is parented to the UI manager's top camera so it is drawn on top of
            // the current scene.
            var anime = NGUITools.AddChild(SingletonMono<Torravan.UIManager>.instance.topCamera.gameObject, rewardGetanimePrefab);
            var rewardlist = anime.AddComponent<RewardList>();
            rewardlist.Init(SingletonMono<LocalizationProxy>.instance.GetKey(titleKey), 
                                    SingletonMono<LocalizationProxy>.instance.GetKey(naviMessageKey), 
                                    itemIds, playerReturns);
            
            // The close handler destroys the reward list object before running the callback, so
            // the callback runs with the list already removed.
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(rewardlist.ButtonObject, (object param) =>
                            {
                                GameObjectHelper.SafeDestroy(rewardlist.gameObject);
                                
                                if (completeCallback != null)
                                {
                                    completeCallback();
                                }
                            });
        }
    }

}
