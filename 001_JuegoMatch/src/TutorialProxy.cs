/*
 * Tracks a player's progress through a main tutorial and a separate league tutorial, storing each
 * step and finished flag in PlayerPrefs so that progress survives restarts, and reports each
 * reached step to the server. Step properties read the stored int on every get and write it on
 * every set, and setting a step to FINISH also sets the matching finished flag. Finished flags are
 * stored as 2 for done and 1 for not done, and a missing main flag is derived on first read from
 * the stored version and step. The class also checks and strips name input, picks a default name
 * from master data, and answers lock queries from the loaded user status. Start has to run before
 * any Progress or request method, because it creates the senders those methods use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Torravan;
using FOX3api;

/// <summary>
/// Persistent tutorial state plus name helpers and unlock checks, with one instance reached through
/// BaseProxy.
/// </summary>
public class TutorialProxy : BaseProxy<TutorialProxy>
{
	//Cac buoc tutorial
	public enum TUTORIAL_STEP
	{
		//[ 0] チュートリアル利用規約
		TUTORIAL_AGREEMENT,
	
		//[ 1] CHAPTER 1  ホーム画面
		START_HOME_1,
		START_HOME_2,

		//[ 3] CHAPTER 2  ガチャ
		HOME_SHOP_1,
		HOME_SHOP_2,
		SHOP_GACHA_1,
		SHOP_GACHA_2,
		SHOP_GACHA_3,
		GACHA_RESULT_1,
		GACHA_RESULT_2,
		GACHA_RESULT_3,
	
		//[11] CHAPTER 3  選手をチームに保管してもご安心ください
		HOME_TEAM_1,
		TEAM_DECK_START,
		TEAM_DECK_2,
		TEAM_DECK_EXPLAIN,
		TEAM_DECK_4,
		TEAM_DECK_5,
		TEAM_DECK_6,
		TEAM_DECK_7,
		TEAM_DECK_8,
		TEAM_DECK_9,
		TEAM_DECK_CONFIRM,
		TEAM_DECK_CONTINUE,
		TEAM_DECK_11,
		TEAM_DECK_12,
	
		//[25] CHAPTER 4  バトル
		HOME_MATCH_1,
		HOME_MATCH_2,
		V15_MATCH_TOP_1,
		V15_MATCH_TOP_2,
		MATCH_TEAM_REWARD_MAIN_1,
		MATCH_TEAM_REWARD_MAIN_2,
		MATCH_TEAM_REWARD_POPUP_1,
		MATCH_TEAM_MATCH_1,
		MATCH_SETTING_1,
		MATCH_SETTING_2,
		MATCH_RESULT_1,
		MATCH_RESULT_2,
	
		//[37] CHAPTER 5  育成
		HOME_TRAINING_1,
		HOME_TRAINING_2,
		TRAINING_TOP_1,
		TRAINING_TOP_2,
		TRAINING_TOP_3,
		TRAINING_TOP_4,
		TRAINING_TOP_5,
		TRAINING_TOP_6,
		TRAINING_RESULT_1,
		TRAINING_RESULT_1_REQUESTED,
		TRAINING_RESULT_2,
	
		//[48] AFTER BATTLE --
		TUTORIAL_INPUT_NAME_1,
		TUTORIAL_INPUT_NAME_2,
		TUTORIAL_INPUT_NAME_3,
		TUTORIAL_FINISH_HOME_1,
		TUTORIAL_FINISH_HOME_2,
		TUTORIAL_FINISH_HOME_3,
		TUTORIAL_FINISH_HOME_REWARD_1,
		TUTORIAL_FINISH_HOME_REWARD_2,
		TUTORIAL_FINISH_PRESENT_BOX_1,
		TUTORIAL_FINISH_PRESENT_BOX_2,
		TUTORIAL_FINISH_GLOBAL_MENU_1,
		TUTORIAL_FINISH_GLOBAL_MENU_2,
		TUTORIAL_FINISH_GLOBAL_MENU_3,
		TUTORIAL_FINISH_GLOBAL_MENU_4,
		TUTORIAL_FINISH_GLOBAL_MENU_5,
		/// <summary>
		/// ProgressTutorial arrives here by adding one to the stored int, and league steps are
		/// reported as this value plus their own. FINISH is 63, so GRADE_UP_1 (1) goes to the
		/// server as 64.
		/// </summary>
		FINISH,
		// Steps of the old match top screen (SceneMatchTop), after FINISH so the numbering stays.
		MATCH_RESULT_MATCH_TOP_1,
		CHALLENGE_1,
		GRADE_UP_1,
	}

	public enum TUTORIAL_STEP_MATCH_SUB
	{
		NAVI_1,
		NAVI_2,
		NAVI_3,
		NAVI_4,
		FINISH,
	}

	public enum TUTORIAL_STEP_CHEMISTRY
	{
		NAVI_1,
		NAVI_2,
		FINISH,
	}
	
	public enum TUTORIAL_STEP_MATCH_LEAGUE
	{
		/// <summary>
		/// NONE has to stay at zero. An absent PlayerPrefs key reads as 0, and
		/// IsInMatchLeagueTutorial treats 0 as not started.
		/// </summary>
		NONE,
		GRADE_UP_1,

		//監督能力
		V15_HEAD_COACH_LIST_1,
		HEAD_COACH_COMPARE_1,
		HEAD_COACH_COMPARE_2,
		HEAD_COACH_COMPARE_3,
		
		//リーグ戦
		HOME_MATCH_1,
		HOME_MATCH_2,
		MATCH_TOP_1,
		MATCH_TEAM_MATCH_1,
		MATCH_SETTING_1,
		MATCH_SETTING_2,
		MATCH_RESULT_1,
		MATCH_RESULT_2,
		MATCH_TOP_ABILITY_DIALOG,
		
		//「挑戦リーグ」ボタン
		CHALLENGE_START_1,
		CHALLENGE_START_2,
		CHALLENGE_KADAI_1,
		CHALLENGE_KADAI_READY_1,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_START,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_START_REQUESTED,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_2,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_MID,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_MID_REQUESTED,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_3,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST_REQUESTED,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_4,
		CHALLENGE_CHALLENGE_TRAINING_SELECT_5,
		CHALLENGE_CHALLENGE_TRAINING_RESULT_1,
		CHALLENGE_CHALLENGE_TRAINING_RESULT_2,
		
		//想定外アイテムの受け取り
		FINISH_REWARD_1,
		FINISH_REWARD_2,
		FINISH_PRESENT_BOX,
		
		//完了
		FINISH,
	}
	
	// バージョン
	private const string TUTORIAL_VERSION = "1.5.0";
	/// <summary>
	/// Values stored by the finished-flag setters: 2 means finished and 1 means not finished. None
	/// (0) only appears as the default of an unset key, and every getter treats it as not finished.
	/// </summary>
	private enum TutorialVersions
	{
		None =  0,
		OLD = 1,
		V1_3_0 = 2,
	}
	
	//PlayerPrefsKey
	private const string TUTORIAL_PREF_VERSION_KEY = "TutorialProxy.Version";
	private const string TUTORIAL_PREF_ISFINISHED_KEY = "TutorialProxy.IsFinished";
	private const string TUTORIAL_PREF_PROGRESS_KEY = "TutorialProxy.Progress";
	private const string TUTORIAL_PREF_PROGRESS_MATCH_LEAGUE_KEY = "TutorialProxy.ProgressMatchLeague";
	private const string TUTORIAL_PREF_ISFINISHED_MATCH_LEAGUE_KEY = "TutorialProxy.IsFinishedMatchLeague";
	private const string TUTORIAL_PREF_ISWAITING_LEAGUE_TUTORIAL_KEY = "TutorialProxy.IsWaitingLeagueTutorial";
	private const string TUTORIAL_RESUME_KEY = "TutorialProxy.Resume";
	private const string TUTORIAL_PREF_MATCH_SUMMARY_KEY = "TutorialProxy.MatchSummary";
	private const string TUTORIAL_PREF_CHEMISTRY_KEY = "TutorialProxy.Chemistry";
	private const string TUTORIAL_PREF_MATCH_LEAGUE_KEY = "TutorialProxy.MatchLeague";
	private const string TUTORIAL_PREF_GACHA_KEY = "TutorialProxy.Gacha";
	private const string TUTORIAL_PREF_GACHA_INVID_KEY = "TutorialProxy.Gacha.InventoryId";
	private const string TUTORIAL_PREF_FIRING_MESSAGE_KEY = "TutorialProxy.FiringMessage";
	/// <summary>
	/// Cached copy of the stored main step, refreshed on every CurrentStep get or set. PlayerPrefs
	/// stays the source of truth.
	/// </summary>
	[SerializeField]
	private TUTORIAL_STEP m_TutorialStep;
	/// <summary>
	/// Used only for step reports. Start builds it with different options from httpSendRequest.
	/// </summary>
	private HttpSendRequest httpSendRequestSteps;
	/// <summary>
	/// Filled lazily by GetLinkUrl on its first call.
	/// </summary>
	private Dictionary<string, ConfigLink> linksById;

	/// <summary>
	/// The sub and chemistry steps live only in memory, so each session starts them at NAVI_1,
	/// while their finished flags persist.
	/// </summary>
	private TUTORIAL_STEP_MATCH_SUB currentMatchSubStep;
	private TUTORIAL_STEP_CHEMISTRY currentChemistryStep;
	/// <summary>
	/// ProgressMatchLeagueTutorial reads this field directly, so it relies on an earlier
	/// CurrentMatchLeagueStep get or set having loaded it.
	/// </summary>
	[SerializeField]
	private TUTORIAL_STEP_MATCH_LEAGUE currentMatchLeagueStep;
	/// <summary>
	/// Picks which REQUESTED step IncrementChallengeNaviCount writes next. It is not persisted, so
	/// InitChallengeNaviCount rebuilds it from the stored step.
	/// </summary>
	private int challengeNaviCount;
	/// <summary>
	/// StartTutorial sets this to true, and nothing here clears it.
	/// </summary>
	public bool isDisabledLoginBonus;
	
	/// <summary>
	/// The setter writes the finished flag on every call: it is true only for FINISH, so storing
	/// any earlier step marks the league tutorial unfinished again.
	/// </summary>
	public TUTORIAL_STEP_MATCH_LEAGUE CurrentMatchLeagueStep
	{
		get
		{
			int value = PlayerPrefs.GetInt(TUTORIAL_PREF_PROGRESS_MATCH_LEAGUE_KEY);
			currentMatchLeagueStep = (TUTORIAL_STEP_MATCH_LEAGUE)value;
			return currentMatchLeagueStep;
		}
		set
		{
			int value2 = (int)value;
			PlayerPrefs.SetInt(TUTORIAL_PREF_PROGRESS_MATCH_LEAGUE_KEY, value2);
			currentMatchLeagueStep = value;
			
			IsMatchLeagueTutorialFinished = value == TUTORIAL_STEP_MATCH_LEAGUE.FINISH;
		}
	}

	/// <summary>
	/// Stored as 1 or 0. StartMatchLeagueTutorial and both league finish methods clear it.
	/// </summary>
	public bool IsWaitingLeagueTutorial
	{
		get
		{
			return PlayerPrefs.GetInt(TUTORIAL_PREF_ISWAITING_LEAGUE_TUTORIAL_KEY) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(TUTORIAL_PREF_ISWAITING_LEAGUE_TUTORIAL_KEY, (value == true) ? 1 : 0);
		}
	}

	public TUTORIAL_STEP_MATCH_SUB CurrentMatchSubStep
	{
		get
		{
			return currentMatchSubStep;
		}
		set
		{
			currentMatchSubStep = value;
		}
	}

	public TUTORIAL_STEP_CHEMISTRY CurrentChemistryStep
	{
		get
		{
			return currentChemistryStep;
		}
		set
		{
			currentChemistryStep = value;
		}
	}

	public int TutorialGachaPlayerId
	{
		get
		{
			return PlayerPrefs.GetInt(TUTORIAL_PREF_GACHA_KEY);
		}
		set
		{
			PlayerPrefs.SetInt(TUTORIAL_PREF_GACHA_KEY, value);
		}
	}

	/// <summary>
	/// StartTutorial resets TutorialGachaPlayerId to 0 but leaves this inventory id as it was.
	/// </summary>
	public int TutorialGachaPlayerInventoryId
	{
		get
		{
			return PlayerPrefs.GetInt(TUTORIAL_PREF_GACHA_INVID_KEY);
		}
		set
		{
			PlayerPrefs.SetInt(TUTORIAL_PREF_GACHA_INVID_KEY, value);
		}
	}
	
	/// <summary>
	/// Same pattern as the league step. Storing any step other than FINISH writes the main finished
	/// flag as not finished.
	/// </summary>
	public TUTORIAL_STEP CurrentStep
	{
		get
		{
			int value = PlayerPrefs.GetInt(TUTORIAL_PREF_PROGRESS_KEY);
			m_TutorialStep = (TUTORIAL_STEP)value;
			return m_TutorialStep;
		}
		set
		{
			int value2 = (int)value;
			PlayerPrefs.SetInt(TUTORIAL_PREF_PROGRESS_KEY, value2);
			m_TutorialStep = value;
			
			IsTutorialFinished = value == TUTORIAL_STEP.FINISH;
		}
	}

	//チュートリアル試合中断フラグ
	public bool IsTutorialMatchResumed
	{
		get
		{
			int status = PlayerPrefs.GetInt(TUTORIAL_RESUME_KEY);
			return status == 1 ? true : false;
		}
		set
		{
			int status = value == true ? 1 : 0;
			PlayerPrefs.SetInt(TUTORIAL_RESUME_KEY, status);
		}
	}
	
	//ユーザ設定したバージョン
	public string TutorialVersion	
	{		
		// On the first read with nothing stored, the current TUTORIAL_VERSION is saved. A fresh
		// install therefore counts as current and never matches IsVersionResettable.
		get
		{
			if(!PlayerPrefs.HasKey(TUTORIAL_PREF_VERSION_KEY))
			{
				PlayerPrefs.SetString(TUTORIAL_PREF_VERSION_KEY, TUTORIAL_VERSION);
			}
			return PlayerPrefs.GetString(TUTORIAL_PREF_VERSION_KEY);
		}
		set
		{
			PlayerPrefs.SetString(TUTORIAL_PREF_VERSION_KEY, value);
		}
	}
	
	/// <summary>
	/// True only when the stored string exactly equals one of the listed versions.
	/// </summary>
	public bool IsVersionResettable
	{
		get
		{
			string[] targetVersions = new string[] {"1.1.1", "1.1.2","1.1.3", "1.1.6","1.3.0", "0.0.1", "0.0.2", "0.0.3"};
			return Array.IndexOf(targetVersions, TutorialVersion) > -1;
		}
	}

	//チュートリアル終了フラグ
	public bool IsTutorialFinished
	{
		// When the flag key is missing, it is computed once and stored. It defaults to 1 (not
		// finished), but for a resettable version a stored step at or past TUTORIAL_INPUT_NAME_3
		// (50) gives 2. Example: version "1.3.0" with step 52 stores 2 and returns true; the same
		// version with step 20 stores 1 and returns false.
		get
		{
			TutorialVersions oldVersion = TutorialVersions.OLD;
			TutorialVersions v130Tutorial = TutorialVersions.V1_3_0 ;
			if( !PlayerPrefs.HasKey(TUTORIAL_PREF_ISFINISHED_KEY))
			{
				int flagOn = (int)oldVersion;
				if(IsVersionResettable) // 特定のバージョンの場合、ステップを復帰する。
				{
					flagOn = CurrentStep >= TUTORIAL_STEP.TUTORIAL_INPUT_NAME_3 ? (int)v130Tutorial : (int)oldVersion;
				}
				PlayerPrefs.SetInt(TUTORIAL_PREF_ISFINISHED_KEY, flagOn);
			}
			int value = PlayerPrefs.GetInt(TUTORIAL_PREF_ISFINISHED_KEY);
			return value == (int)v130Tutorial;
		}
		set
		{
			int flagOn = value == true ? (int)TutorialVersions.V1_3_0 : (int)TutorialVersions.OLD;
			PlayerPrefs.SetInt(TUTORIAL_PREF_ISFINISHED_KEY, flagOn);
		}
	}

	/// <summary>
	/// Unlike IsTutorialFinished, a missing key here and in the next two flags reads as 0 and
	/// returns false without being stored.
	/// </summary>
	public bool IsMatchSubstitutionTutorialFinished
	{
		get
		{
			int value = PlayerPrefs.GetInt(TUTORIAL_PREF_MATCH_SUMMARY_KEY);
			return value == (int)TutorialVersions.V1_3_0;
		}
		set
		{
			int flagOn = value == true ? (int)TutorialVersions.V1_3_0 : (int)TutorialVersions.OLD;
			PlayerPrefs.SetInt(TUTORIAL_PREF_MATCH_SUMMARY_KEY, flagOn);
		}
	}

	public bool IsChemistryTutorialFinished
	{
		get
		{
			int value = PlayerPrefs.GetInt(TUTORIAL_PREF_CHEMISTRY_KEY);
			return value == (int)TutorialVersions.V1_3_0;
		}
		set
		{
			int flagOn = value == true ? (int)TutorialVersions.V1_3_0 : (int)TutorialVersions.OLD;
			PlayerPrefs.SetInt(TUTORIAL_PREF_CHEMISTRY_KEY, flagOn);
		}
	}

	public bool IsMatchLeagueTutorialFinished
	{
		get
		{
			int value = PlayerPrefs.GetInt(TUTORIAL_PREF_MATCH_LEAGUE_KEY);
			return value == (int)TutorialVersions.V1_3_0;
		}
		set
		{
			int flagOn = value == true ? (int)TutorialVersions.V1_3_0 : (int)TutorialVersions.OLD;
			PlayerPrefs.SetInt(TUTORIAL_PREF_MATCH_LEAGUE_KEY, flagOn);
		}
	}

	/// <summary>
	/// True for stored values 1 through 33. NONE (0) and FINISH (34) give false, and
	/// CHALLENGE_START_1 (15) gives true. Each use of the property rereads PlayerPrefs.
	/// </summary>
	public bool IsInMatchLeagueTutorial
	{
		get
		{
			// GRADE_UP_1～FINISH_PRESENT_BOXの間です。
			bool case1 = 0 < (int)CurrentMatchLeagueStep;
			bool case2 = (int)CurrentMatchLeagueStep >= (int)(TUTORIAL_STEP_MATCH_LEAGUE.FINISH);
			return case1 && !case2;
		}
	}

	/// <summary>
	/// True while the main tutorial is unfinished, or after it once the league tutorial has started
	/// and not reached FINISH.
	/// </summary>
	public bool IsInTutorial
	{
		get
		{
			return !IsTutorialFinished || IsInMatchLeagueTutorial;
		}
	}

	/// <summary>
	/// Any nonzero stored value reads as true.
	/// </summary>
	public bool IsFiringMessage
	{
		get
		{
			int value = PlayerPrefs.GetInt(TUTORIAL_PREF_FIRING_MESSAGE_KEY);
			return value != 0;
		}
		set
		{
			int flag = value ? 1 : 0;
			PlayerPrefs.SetInt(TUTORIAL_PREF_FIRING_MESSAGE_KEY, flag);
		}
	}
	
	/// <summary>
	/// Rebuilds the counter from the persisted step after a restart. Steps outside the three groups
	/// leave the counter unchanged.
	/// </summary>
	public void InitChallengeNaviCount()
	{
		switch(CurrentMatchLeagueStep)
		{
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START_REQUESTED:
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_2:
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_MID:
			challengeNaviCount = 0;
			break;
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_MID_REQUESTED:
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_3:
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST:
			challengeNaviCount = 1;
			break;
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST_REQUESTED:
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_4:
		case TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_5:
			challengeNaviCount = 2;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Writes the REQUESTED step for the current count, which persists it, and then advances the
	/// count. Starting from 0, the first call writes START_REQUESTED, the second writes
	/// MID_REQUESTED, and every later call writes LAST_REQUESTED.
	/// </summary>
	public void IncrementChallengeNaviCount()
	{
		switch(challengeNaviCount)
		{
		case 0:
			CurrentMatchLeagueStep = TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START_REQUESTED;
			break;
		case 1:
			CurrentMatchLeagueStep = TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_MID_REQUESTED;
			break;
		default:
			CurrentMatchLeagueStep = TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_LAST_REQUESTED;
			break;
		}
		challengeNaviCount++;
	}
	
	/// <summary>
	/// Applies only when the stored version differs from the current one. Since a missing version
	/// is filled with the current one, a fresh install never takes this path.
	/// </summary>
	public void FinishTutorialIfOldVersion()
	{
		if( TutorialVersion != TUTORIAL_VERSION && false == IsTutorialFinished )
		{
			FinishTutorial();
			TutorialVersion = TutorialVersion;
		}
	}
	
	/// <summary>
	/// Same version test as above. Unlike FinishMatchLeagueTutorial, no analytics event is sent.
	/// </summary>
	public void FinishMatchLeagueTutorialIfOldVersion()
	{
		if( TutorialVersion != TUTORIAL_VERSION && false == IsMatchLeagueTutorialFinished )
		{
			CurrentMatchLeagueStep = TUTORIAL_STEP_MATCH_LEAGUE.FINISH;
			IsWaitingLeagueTutorial = false;
			IsMatchLeagueTutorialFinished = true;
		}
	}

	/// <summary>
	/// Which scene is returned depends only on the main finished flag, so the league step has no
	/// effect on it.
	/// </summary>
	public SceneManager.SceneName ResumeAndReturnSceneName()
	{
		// A player who finished the main tutorial resumes at the league top; otherwise in the
		// match.
		return IsTutorialFinished ? SceneManager.SceneName.MatchLeagueTop : SceneManager.SceneName.JuegoMatch ;
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate link id. linksById is assigned before the loop, so a
	/// throw leaves a partly filled map that later calls will not rebuild.
	/// </summary>
	private void InitLinksById()
	{
		linksById = new Dictionary<string, ConfigLink>();
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		for( int i = 0, size = database.ConfigLinks.configLink.Count ; i < size ; i++ )
		{
			ConfigLink configLink = database.ConfigLinks.configLink[i];
			linksById.Add( configLink.id, configLink );
		}
	}

	/// <summary>
	/// The map is built on the first call only, so later master data changes are not seen. An
	/// unknown id returns null.
	/// </summary>
	public string GetLinkUrl( string id )
	{
		if( linksById == null )
		{
			InitLinksById();
		}
		if ( false == linksById.ContainsKey( id ) )
		{
			return null;
		}
		return linksById[ id ].url;
	}
	
	/// <summary>
	/// Resets every persisted flag and both step values to their start. The in-memory sub and
	/// chemistry steps and the gacha inventory id are left as they were.
	/// </summary>
	public void StartTutorial()
	{
		TutorialVersion = TUTORIAL_VERSION;
		CurrentStep = TUTORIAL_STEP.TUTORIAL_AGREEMENT;
		IsTutorialFinished = false;
		IsMatchSubstitutionTutorialFinished = false;
		IsMatchLeagueTutorialFinished = false;
		IsChemistryTutorialFinished = false;
		IsFiringMessage = false;
		
		CurrentMatchLeagueStep = TUTORIAL_STEP_MATCH_LEAGUE.NONE;
		IsTutorialMatchResumed = false;
		
		TutorialGachaPlayerId = 0;
		isDisabledLoginBonus = true;
	}
	
	/// <summary>
	/// Storing GRADE_UP_1 (1) makes IsInMatchLeagueTutorial true, and IsInTutorial with it.
	/// </summary>
	public void StartMatchLeagueTutorial()
	{
		IsWaitingLeagueTutorial = false;
		IsMatchLeagueTutorialFinished = false;
		CurrentMatchLeagueStep = TUTORIAL_STEP_MATCH_LEAGUE.GRADE_UP_1;
	}
	
	/// <summary>
	/// Reads the stored step, adds one, saves it, and then reports it. Example: from GACHA_RESULT_3
	/// (10) it stores and sends 11. The step is saved before the request, and a failed request is
	/// only logged, so local progress can run ahead of the server.
	/// </summary>
	public void ProgressTutorial()
	{
		int step = (int)CurrentStep + 1;
		CurrentStep = (TUTORIAL_STEP)step;
		
		TutorialInDto tutorialInDto = new TutorialInDto();
		tutorialInDto.clientVersion = "1.7.1";
		tutorialInDto.reachedTutorialStep = step;
	 	httpSendRequestSteps.Send<TutorialOutputDto>(HttpCommand.tutorial, tutorialInDto, null);
		
		if( CurrentStep == TUTORIAL_STEP.FINISH )
		{
			FinishTutorial();
		}
	}

	/// <summary>
	/// Reports the step offset by the main FINISH value. Reaching league FINISH (34) sends 63 + 34
	/// = 97.
	/// </summary>
	public void ProgressMatchLeagueTutorial()
	{
		int step = (int)currentMatchLeagueStep + 1;
		CurrentMatchLeagueStep = (TUTORIAL_STEP_MATCH_LEAGUE)step;
		
		TutorialInDto tutorialInDto = new TutorialInDto();
		tutorialInDto.clientVersion = "1.7.1";
		tutorialInDto.reachedTutorialStep = (int)TUTORIAL_STEP.FINISH + step;
		httpSendRequestSteps.Send<TutorialOutputDto>(HttpCommand.tutorial, tutorialInDto, null);
		
		if( CurrentMatchLeagueStep == TUTORIAL_STEP_MATCH_LEAGUE.FINISH )
		{
			IsMatchLeagueTutorialFinished = true;
		}
	}
	
	/// <summary>
	/// Kept in memory with no server report. From NAVI_1 (0), four calls reach FINISH (4), and only
	/// then is the persisted flag set.
	/// </summary>
	public void ProgressMatchSubTutorial()
	{
		int step = (int)currentMatchSubStep + 1;
		CurrentMatchSubStep = (TUTORIAL_STEP_MATCH_SUB)step;

		if( CurrentMatchSubStep == TUTORIAL_STEP_MATCH_SUB.FINISH )
		{
			IsMatchSubstitutionTutorialFinished = true;
		}
	}

	/// <summary>
	/// From NAVI_1, two calls reach FINISH and set the persisted chemistry flag.
	/// </summary>
	public void ProgressChemistryTutorial()
	{
		int step = (int)currentChemistryStep + 1;
		CurrentChemistryStep = (TUTORIAL_STEP_CHEMISTRY)step;

		if( CurrentChemistryStep == TUTORIAL_STEP_CHEMISTRY.FINISH )
		{
			IsChemistryTutorialFinished = true;
		}
	}

	// プロフィール名の作成用
	char VARIATION_SELECTOR1 = System.Text.Encoding.UTF8.GetChars( new byte[]{ 0xEF, 0xB8, 0x8E } )[0];
	/// <summary>
	/// Each of these three chars comes from a three-byte UTF-8 sequence. ValidateChars removes each
	/// one together with the char before it.
	/// </summary>
	char VARIATION_SELECTOR2 = System.Text.Encoding.UTF8.GetChars( new byte[]{ 0xEF, 0xB8, 0x8F } )[0];
	char COMBINING_ENCLOSING_KEYCAP = System.Text.Encoding.UTF8.GetChars( new byte[]{ 0xE2, 0x83, 0xA3 }  )[0];
	/// <summary>
	/// Picks one entry uniformly, since Random.Range with int arguments excludes the upper bound.
	/// It returns null for a missing or empty list, and also when the picked name is a single
	/// space.
	/// </summary>
	public string RandomName()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		
		if( database.ConfigDefaultUserNames.configDefaultUserName == null || database.ConfigDefaultUserNames.configDefaultUserName.Count == 0 )
		{
			return null; // 名称を生成できない。
		}
		
		int index = UnityEngine.Random.Range( 0, database.ConfigDefaultUserNames.configDefaultUserName.Count );
		string name = database.ConfigDefaultUserNames.configDefaultUserName[index].name;
		// スペースだけ
		if( name == " " )
		{
			name = null;
		}
		return name;
	}
	
	// 絵文字チェック
	public bool HasEmoji( string  inputName)
	{
		// Matches a high surrogate followed by a low one, so only characters stored as a UTF-16
		// pair are caught. A null inputName makes Match throw.
		Regex emoji = new Regex("[\\uD800-\\uDBFF][\\uDC00-\\uDFFF]");
		return emoji.Match( inputName ).Success;
	}
	
	// 名称に対して不適切な文字の削除
	public bool ValidateCharsANK( ref string text )
	{
		// Edits text in place and returns true when anything was removed; null or empty input
		// returns false unchanged. Only ASCII letters, digits, space and hyphen are kept, and a
		// char at code 31 or below truncates the string there. Example: "Ab_c\n9" loses '_' and
		// becomes "Abc\n9", and then the newline cuts it to "Abc".
		if (String.IsNullOrEmpty(text))
		{
			return false;
		}
		
		bool fixed1 = false;
		for( int i = 0; i < text.Length; ++i )
		{
			char ch = text[i];
			if (ch <= 31) // Control Charactors
			{
				text = text.Remove( i );
				fixed1 = true;
				break; // Strictly speaking it should be continue but it will be confusing with the other code below. so let it just to break.
			}
			else if ( ch != ' ' && ch != '-')
			{
				bool number = '0' <= ch && ch <= '9';
				bool upper = 'A' <= ch && ch <= 'Z';
				bool lower = 'a' <= ch && ch <= 'z';
				if( false == number && false == upper && false == lower )
				{
					// The post-decrement makes the loop's ++i revisit this index, which now holds
					// the following char.
					text = text.Remove( i--, 1 );
					fixed1 = true;
				}
			}
		}
		return fixed1;
	}
	
	// 不適切な文字の削除
	public bool ValidateChars( ref string text )
	{
		// Same in-place contract as ValidateCharsANK, but any script is allowed. Chars are judged
		// by their UTF-8 encoding, plus the special-char rule below.
		if (String.IsNullOrEmpty(text))
		{
			return false;
		}
		
		bool fixed1 = false;
		bool bInvalidChar = false;
		for( int i = 0; i < text.Length; ++i )
		{
			char ch = text[i];
			if (ch <= 31) // Control Charactors
			{
				text = text.Remove( i );
				fixed1 = true;
				break; // Strictly speaking it should be continue but it will be confusing with the other code below. so let it just to break.
			}
			else if( ch == VARIATION_SELECTOR1 || ch == VARIATION_SELECTOR2 || ch == COMBINING_ENCLOSING_KEYCAP )
			{
				// 絵文字チェック
				if( i == 0 || bInvalidChar == true )
				{
					text = text.Remove( i--, 1 );
				}
				else
				{
					text = text.Remove( i-1, 2 );
					i -= 2;
				}
				
				fixed1 = true;
				bInvalidChar = true;
			}
			else
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes( ch.ToString() );
				// The flag is reset for each ordinary char, so the pair rule above only looks at
				// the char directly before a special char.
				bInvalidChar = false;
				
				// Only three-byte encodings are compared with the byte patterns below. One-byte
				// ASCII and two-byte encodings are always kept.
				if( bytes.Length == 3 )
				{
					// サロゲート
					if( bytes[0] == 0xED && bytes[1] >= 0xA0 )
					{
						bInvalidChar = true;
					}
					// 記号
					else if( bytes[0] == 0xE2 )
					{
						if( bytes[1] == 0x8F )
						{
							bInvalidChar = true;
						}
						else if( bytes[1] == 0x80 && bytes[2] == 0x8D )
						{
							bInvalidChar = true;
						}
						else if( bytes[1] >= 0x96 && bytes[1] <= 0x9E )
						{
							bInvalidChar = true;
						}
					}
					else if( bytes[0] == 0xEF && bytes[1] == 0xBF && bytes[2] == 0xBC )
					{
						bInvalidChar = true;
					}
				}
				else if( bytes.Length >= 4 )
				{
					bInvalidChar = true;
				}
				
				if( bInvalidChar )
				{
					text = text.Remove(i--, 1);
					fixed1 = true;
					bInvalidChar = true;
				}
			}
		}
		return fixed1;
	}
	
	/// <summary>
	/// True when every char is an ASCII space or a full-width space. An empty string also returns
	/// true, and null throws.
	/// </summary>
	public bool IsSpaceOnly( string  inputName)
	{
		for( int i = 0; i < inputName.Length; i++ )
		{
			if( inputName[i] != ' ' && inputName[i] != '　' )
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// The verdict is not returned here; it only reaches the caller through completedCallback in
	/// OnHttpSuccess.
	/// </summary>
	public void CheckNGWord( string word )
	{
		CheckInDto checkInDto = new CheckInDto();
		checkInDto.str = word;
		httpSendRequest.Send<CheckOutDto>(HttpCommand.check_ngword, checkInDto, null);
	}
	
	/// <summary>
	/// Reuses CheckInDto, so the new name travels in str just as the word does in CheckNGWord.
	/// </summary>
	public void SetUsername( string word )
	{
		CheckInDto checkInDto = new CheckInDto();
		checkInDto.str = word;
		httpSendRequest.Send<SingleFoxUserOutDto>(HttpCommand.change_username, checkInDto, null);
	}
	
	/// <summary>
	/// Sent on the general sender, so OnHttpSuccess reports it with httpSendRequest's last command.
	/// </summary>
	public void CompleteTutorial( ConfigTutorialType type )
	{
		CompleteTutorialInDto input = new CompleteTutorialInDto();
		input.tutorialType = type;
		httpSendRequest.Send<CompleteTutorialOutputDto>(HttpCommand.complete_tutorial, input, null);
	}
	
	/// <summary>
	/// Storing FINISH already sets the finished flag through the CurrentStep setter. The analytics
	/// event is sent every time this is called.
	/// </summary>
	public void FinishTutorial()
	{
		AnalyticsProxy.instance.TrackEvent( "Tutorial", "Complete" );
		
		CurrentStep = TUTORIAL_STEP.FINISH;
		IsTutorialFinished = true;
	}

	/// <summary>
	/// Clears the waiting flag as well, so IsInMatchLeagueTutorial and IsWaitingLeagueTutorial both
	/// read false afterwards.
	/// </summary>
	public void FinishMatchLeagueTutorial()
	{
		AnalyticsProxy.instance.TrackEvent( "Tutorial-part2", "Complete" );
		
		CurrentMatchLeagueStep = TUTORIAL_STEP_MATCH_LEAGUE.FINISH;
		IsWaitingLeagueTutorial = false;
		IsMatchLeagueTutorialFinished = true;
	}

	/// <summary>
	/// Both senders share the same success and failure handlers and differ only in the options
	/// passed in.
	/// </summary>
	void Start()
	{
		HttpSendRequest.Options opt1 = new HttpSendRequest.Options( 3 );
		httpSendRequestSteps = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, OnHttpFailed, opt1);
		HttpSendRequest.Options opt2 = new HttpSendRequest.Options( 0 );
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, OnHttpFailed, opt2);
	}
	
	/// <summary>
	/// Scans the links on every call and does not use linksById. When no entry is found, it logs an
	/// error and returns a fixed fallback address.
	/// </summary>
	public string GetTutorialEndUrl()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		List<ConfigLink> list = database.ConfigLinks.configLink;
		for(int i = 0; i < list.Count; ++i)
		{
			if( list[i].id == "TutorialEndURL")
			{
				return list[i].url;
			}
		}
		DebugUtils.LogError("Please set TutorialEndURL inside ConfigLinks master data", DebugUtils.Hockey.SEND_ALWAYS);
		return "https://cdn.game.example/public/news/20151113122205/maintenance/index.html";
	}
	
	/// <summary>
	/// Used by the lock checks below. Whenever the user status is not loaded, each of them reports
	/// unlocked (false).
	/// </summary>
	private static bool HasUserStatus()
	{
		GameWork gamework = SingletonMono<GameWork>.instance;
		if( gamework == null || gamework.FoxUser == null || gamework.FoxUser.status == null )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Reads the same kantokuLocked flag as IsManagerLocked and IsAbilityLocked, so the three
	/// always agree.
	/// </summary>
	public static bool IsChallengeLocked()
	{
		if( !HasUserStatus() )
		{
			return false;
		}
		return SingletonMono<GameWork>.instance.FoxUser.status.kantokuLocked;
	}
	
	public static bool IsEventsLocked()
	{
		if( !HasUserStatus() )
		{
			return false;
		}
		return SingletonMono<GameWork>.instance.FoxUser.status.eventsLocked;
	}
	
	public static bool IsManagerLocked()
	{
		if( !HasUserStatus() )
		{
			return false;
		}
		return SingletonMono<GameWork>.instance.FoxUser.status.kantokuLocked;
	}
	
	public static bool IsAbilityLocked()
	{
		if( !HasUserStatus() )
		{
			return false;
		}
		return SingletonMono<GameWork>.instance.FoxUser.status.kantokuLocked;
	}
	
	/// <summary>
	/// Reports locked whenever chemistry config exists and is inactive, whatever the user's state.
	/// With no config, the user's chemistryUnlocked decides.
	/// </summary>
	public static bool IsChemistryLocked()
	{
		if( !HasUserStatus() )
		{
			return false;
		}
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		if( database.ConfigChemistry != null && !database.ConfigChemistry.configChemistrySettings.active )
		{
			return true;
		}
		return !SingletonMono<GameWork>.instance.FoxUser.players.chemistryUnlocked;
	}
	
	public static bool IsPvpLocked()
	{
		if( !HasUserStatus() )
		{
			return false;
		}
		return SingletonMono<GameWork>.instance.FoxUser.status.pvpLocked;
	}
	
	/// <summary>
	/// Both getters pass a fixed key to HomeProxy and return its value unchanged.
	/// </summary>
	public static int GetUnlockDivision()
	{
		return HomeProxy.instance.GetKeepUnlockInfo("kantokuUnlock");
	}
	
	public static int GetUnlockUserLevel()
	{
		return HomeProxy.instance.GetKeepUnlockInfo("eventsUnlock");
	}
	
	protected override void DestroyProxy()
	{
		
	}

	/// <summary>
	/// Left empty, so a proxy reset does not clear any PlayerPrefs progress.
	/// </summary>
	protected override void ResetProxy()
	{
		
	}

	/// <summary>
	/// Without a completedCallback the response is dropped, and nothing from it is stored here.
	/// </summary>
	private void OnHttpSuccess(object param)
	{	
		if(completedCallback != null)
		{
			DebugUtils.Log("TutorialProxy:OnHttpSuccess", DebugUtils.Hockey.SEND_NEVER);
			// Only httpSendRequestSteps answers with a TutorialOutputDto, so its command is passed
			// for those and httpSendRequest's for the rest.
			completedCallback (param is TutorialOutputDto ? httpSendRequestSteps.lastCommand : httpSendRequest.lastCommand, param);
		}
	}
	
	/// <summary>
	/// Only logs. Any step already written to PlayerPrefs stays advanced.
	/// </summary>
	private void OnHttpFailed(object param)
	{
		DebugUtils.LogWarning("TutorialProxy:OnHttpFailed", DebugUtils.Hockey.SEND_NEVER);
	}
	
	
	/// <summary>
	/// Carries a single string in str, used for both the NG word check and the username change.
	/// </summary>
	private class CheckInDto : BaseInputDto
	{
		public string str { get; set; }
	}
}
