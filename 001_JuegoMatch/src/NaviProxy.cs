/*
 * Picks navigator messages from server master data for a screen, a tutorial step or a condition
 * key, and turns each one into an Info record. The detail and condition tables are indexed by id
 * the first time they are read. CreateNextList keeps a detail only if it matches the screen, the
 * season, a random probability roll and every attached condition; each condition compares a player
 * statistic read by GetCondition against configured values. Counters that must outlast a session
 * (three-goal wins, joined events, per-navigator shown counts) live in a Prefs object stored as
 * JSON under one PlayerPrefs key. Start has to run LoadPrefs before SetHomeData, OnMatchFinished
 * or OnShownMessage, since all of them dereference prefs.
 */
using UnityEngine;
using System;
using FOX3api;
using System.Collections.Generic;
using Torravan;

public class NaviProxy : BaseProxy<NaviProxy>
{
	/// <summary>
	/// Used both as the starting character name and as the image of the fallback Info built in
	/// Start.
	/// </summary>
	private const string DEFAULT_CHAR = "default";
	/// <summary>
	/// A detail whose season equals this value passes the season filter whatever currentSeason
	/// holds.
	/// </summary>
	private const string SEASON_ALL = "all";

	[System.Serializable]
	public class Info
	{
		public int id;
		public string comment;
		public string image;
		public string action;
		public ConfigForwardToType forwardTo;
		public int priority;
		public int maxDispCount;
		public ConfigDspLocationType dspLocation;
		public ConfigScreenType screen;
	}

	/// <summary>
	/// Only the keys are used, through ContainsKey: a detail configured for HOME is offered on any
	/// of these screens.
	/// </summary>
	private Dictionary<ConfigScreenType, bool> homeGroup = new Dictionary<ConfigScreenType, bool>(){
		{ConfigScreenType.HOME_NEW, true},
		{ConfigScreenType.HOME_BETA, true},
		{ConfigScreenType.HOME, true},
		{ConfigScreenType.HOME_INVITATION, true},
		{ConfigScreenType.HOME_ADVENTURE, true},
	};
	/// <summary>
	/// Numbers the days 1 to 7 starting with Sunday for the "dayOfWeek" condition; Wednesday gives
	/// 4.
	/// </summary>
	private Dictionary<System.DayOfWeek, int> dayOfWeekToInt = new Dictionary<System.DayOfWeek, int>(){
		{System.DayOfWeek.Sunday, 1},
		{System.DayOfWeek.Monday, 2},
		{System.DayOfWeek.Tuesday, 3},
		{System.DayOfWeek.Wednesday, 4},
		{System.DayOfWeek.Thursday, 5},
		{System.DayOfWeek.Friday, 6},
		{System.DayOfWeek.Saturday, 7},
	};

	private Dictionary<int, ConfigNavigatorDetail> _configNavigatorDetails = null;
	/// <summary>
	/// Built once on first read and never rebuilt, so later changes to the master data are not seen
	/// here.
	/// </summary>
	public Dictionary<int, ConfigNavigatorDetail> configNavigatorDetails {
		get {
			if (_configNavigatorDetails == null) {
				_configNavigatorDetails = CreateConfigNavigatorDetails();
			}
			return _configNavigatorDetails;
		}
	}
	private Dictionary<int, ConfigNaviCondition> _configNaviConditions = null;
	/// <summary>
	/// Lazily built in the same way as configNavigatorDetails and also never rebuilt.
	/// </summary>
	public Dictionary<int, ConfigNaviCondition> configNaviConditions {
		get {
			if (_configNaviConditions == null) {
				_configNaviConditions = CreateConfigNaviConditions();
			}
			return _configNaviConditions;
		}
	}

	/// <summary>
	/// Start builds a fallback record only when this has not already been assigned.
	/// </summary>
	public NaviProxy.Info defaultInfo;
	public string character;
	/// <summary>
	/// Set by SetHomeData and read by the "numDayJoin" condition.
	/// </summary>
	private int lifetimeLoginDayCount;
	/// <summary>
	/// Null until SetHomeData runs; until then the "claimItemExpiration" lookup throws, and
	/// GetCondition's catch turns that into 0.
	/// </summary>
	private Dictionary<string, long> nextExpirationItems;
	public string currentSeason = string.Empty;
	/// <summary>
	/// Counted by OnMatchFinished in memory only, so both start from zero for each instance.
	/// </summary>
	private int adventureWins { get; set;}
	private int adventureLoses { get; set;}
	//---------------------------------
	//Prefs
	//---------------------------------
	public class Prefs
	{
		public Prefs()
		{
			// A freshly created Prefs needs a non-null map, because GetCondition and
			// OnShownMessage index it directly.
			shownCount = new Dictionary<int, int>();
		}

		//version string
		public string version {get; set;}
		//アドベンチャーで３ゴール差以上で勝利した回数
		public int threePointsWonCount {get; set;}
		//大会に参加した回数
		public int joinedEvents {get; set;}
		//navigatorを表示した回数
		public Dictionary<int, int> shownCount {get; set;}
	}
	/// <summary>
	/// The single PlayerPrefs key under which the whole Prefs object is stored as JSON.
	/// </summary>
	const string PREFS_NAME = "NaviProxy_Prefs";
	Prefs prefs;
	//---------------------------------
	public void SetHomeData(LoginOutDto homeLoginOutDto)
	{
		lifetimeLoginDayCount = homeLoginOutDto.lifetimeLoginDayCount;
		nextExpirationItems = homeLoginOutDto.nextExpirationItems;
		// Needs prefs to be loaded already, because CheckAndUpdatePrefs reads prefs.version.
		CheckAndUpdatePrefs(lifetimeLoginDayCount);
	}

	void Start()
	{
		character = DEFAULT_CHAR;

		if (defaultInfo == null) {
			defaultInfo = new Info();
			defaultInfo.id = int.MaxValue;
			defaultInfo.comment = string.Empty;
			defaultInfo.image = DEFAULT_CHAR;
			defaultInfo.action = "info_1";
			defaultInfo.forwardTo = ConfigForwardToType.NONE;
			defaultInfo.priority = 0;
			defaultInfo.maxDispCount = 0;
			defaultInfo.dspLocation = ConfigDspLocationType.WINDOW_FRONT;
			defaultInfo.screen = ConfigScreenType.NONE;
		}

		// After this call prefs is never null, so the conditions that read counters can be
		// evaluated.
		LoadPrefs();
	}

	/// <summary>
	/// The detail's occurrence becomes maxDispCount; screen stays NONE for the tutorial and key
	/// lookups, which pass no screen.
	/// </summary>
	private Info CreateInfoFromConfigNavigatorDetail(ConfigNavigatorDetail navigatorDetail, ConfigScreenType screen = ConfigScreenType.NONE)
	{
		var info = new Info ();
		info.id = navigatorDetail.id;
		info.comment = navigatorDetail.comment;
		info.image = navigatorDetail.image;
		info.action = navigatorDetail.action;
		info.forwardTo = navigatorDetail.forwardTo;
		info.priority = navigatorDetail.priority;
		info.maxDispCount = navigatorDetail.occurrence;
		info.dspLocation = navigatorDetail.dspLocation;
		info.screen = screen;
		return info;
	}

	private Dictionary<int, ConfigNavigatorDetail> CreateConfigNavigatorDetails()
	{
		List<ConfigNavigatorDetail> list = ServerMasterData.GetDatabase().ConfigNavigators.configNavigatorDetail;
		// Dictionary.Add throws on a duplicate key, so two details with the same id make this
		// build, and the property that calls it, fail.
		Dictionary<int, ConfigNavigatorDetail> dic = new Dictionary<int, ConfigNavigatorDetail>(list.Count);
        for (int i = 0, num = list.Count; i < num; i++)
        {
			ConfigNavigatorDetail navDetail = list[i];
            dic.Add(navDetail.id, navDetail);
		}
		return dic;
	}
	
	private Dictionary<int, ConfigNaviCondition> CreateConfigNaviConditions()
	{
		List<ConfigNaviCondition> list = ServerMasterData.GetDatabase().ConfigNavigators.configNaviCondition;
		Dictionary<int, ConfigNaviCondition> dic = new Dictionary<int, ConfigNaviCondition>(list.Count);
        for (int i = 0, num = list.Count; i < num; i++)
        {
			ConfigNaviCondition navConditions = list[i];
            dic.Add(navConditions.id, navConditions);
		}
		return dic;
	}

	/// <summary>
	/// Appends to the caller's list and returns that same list; entries are added in dictionary
	/// enumeration order and are not sorted by priority.
	/// </summary>
	public List<Info> CreateNextList(ConfigScreenType screen, List<Info> list)
	{
		foreach (KeyValuePair<int, ConfigNavigatorDetail> entry in configNavigatorDetails) 
		{
			ConfigNavigatorDetail navigatorDetail = entry.Value;
            // HOME details go to any home-group screen, while every other detail needs an exact
            // screen match.
            if (navigatorDetail.screen == ConfigScreenType.HOME)
			{
				if (!homeGroup.ContainsKey(screen))
				{
					continue;
				}
			}
			else if (navigatorDetail.screen != screen)
			{
				continue;
			}
			if (navigatorDetail.season != SEASON_ALL && navigatorDetail.season != currentSeason) {
				continue;
			}
			// Random.value lies in [0,1], so the roll is 0 to 100 and the detail stays only when
			// probability is greater. With probability 30, a roll of 29 keeps it and a roll of 30
			// drops it; probability 0 never passes.
			if (navigatorDetail.probability <= (int)(UnityEngine.Random.value*100)) {
				continue;
			}
			List<int> conditionIds = navigatorDetail.conditionIds;
			bool flag = true;
			// A null list means the detail has no conditions and passes. Ids missing from the
			// condition table are skipped and count as met.
			if (conditionIds != null)
			{
				for (int i = 0, num = conditionIds.Count; i < num; i++)
				{
					int conditionId = conditionIds[i];
					ConfigNaviCondition confCondition = FindConfigNaviCondition(conditionId);
					if (confCondition != null)
					{
						// Conditions are combined with AND: the first one that fails drops the
						// detail.
						if (!ValidateCheck(navigatorDetail.id, confCondition))
						{
							flag = false;
							break;
						}
					}
				}
			}
			if (flag)
			{
				DebugUtils.Log("navi comment:" + navigatorDetail.comment);
				list.Add(CreateInfoFromConfigNavigatorDetail(navigatorDetail, screen));
			}
		}
		return list;
	}

	/// <summary>
	/// Returns true only when the operator holds. Empty values, an operator not handled here, or
	/// any exception all give false.
	/// </summary>
	private bool ValidateCheck(int detailId, ConfigNaviCondition confCondition)
	{
		try
		{
			if (confCondition.values == null || confCondition.values.Count == 0)
			{
				return false;
			}

			switch (confCondition.operatorType)
			{
				case ConfigNaviOperatorType.LESS_THAN: // <
				{
					return GetCondition(detailId, confCondition.conditString) < confCondition.values[0];
				}

				case ConfigNaviOperatorType.GREATER_THAN: // >
				{
					return GetCondition(detailId, confCondition.conditString) > confCondition.values[0];
				}

				case ConfigNaviOperatorType.LESS_EQUAL: // <=
				{
					return GetCondition(detailId, confCondition.conditString) <= confCondition.values[0];
				}

				case ConfigNaviOperatorType.GREATER_EQUAL: // >=
				{
					return GetCondition(detailId, confCondition.conditString) >= confCondition.values[0];
				}

				case ConfigNaviOperatorType.NOT_EQUAL: // <> !=
				{
					return GetCondition(detailId, confCondition.conditString) != confCondition.values[0];
				}

				case ConfigNaviOperatorType.EQUAL: // =
				{
					return GetCondition(detailId, confCondition.conditString) == confCondition.values[0];
				}

				case ConfigNaviOperatorType.BETWEEN: // >=,<=
				{
					// A BETWEEN condition needs both bounds and includes them: with values [3,5],
					// a statistic of 5 passes and 6 fails.
					if (confCondition.values.Count < 2) {
						return false;
					}

					long condition = GetCondition(detailId, confCondition.conditString);
					return condition >= confCondition.values[0] && condition <= confCondition.values[1];
				}

				case ConfigNaviOperatorType.IN: // =,=
				{
					// Passes when the statistic equals any entry in values.
					long condition = GetCondition(detailId, confCondition.conditString);
					return confCondition.values.IndexOf(condition) >= 0;
				}

				case ConfigNaviOperatorType.EVEN: // 偶数
				{
					// EVEN and ODD ignore the values, yet still need a non-empty list because of
					// the check at the top.
					return (GetCondition(detailId, confCondition.conditString) % 2) == 0;
				}

				case ConfigNaviOperatorType.ODD: // 奇数
				{
					return (GetCondition(detailId, confCondition.conditString) % 2) != 0;
				}
			}
		}
		catch (Exception e)
		{
			DebugUtils.LogError(e.ToString());
		}

		return false;
	}

	/// <summary>
	/// Turns a millisecond timestamp into the whole hours left, rounded down; an expiry 2.5 hours
	/// ahead gives 2. A time already past gives long.MaxValue, so "less than" conditions fail.
	/// </summary>
	private long CalcExpiration(long expire)
	{
		expire -= HttpSendRequest.GetCurrentTime();
		return ((expire >= 0) ? expire / (1000 * 3600) : long.MaxValue);
	}

	/// <summary>
	/// Maps a condition name to a number. Unknown names and any exception give 0. detailId is used
	/// only by "shownCount".
	/// </summary>
	private long GetCondition(int detailId, string conditString)
	{
		try
		{
			switch (conditString) {
				case "lvl":
					return GameWork.instance.FoxUser.level;

				case "clubGrade":
					return MenuUtil.ConvertDivisionIdToGrade( UserProxy.instance.GetLocalDivisionId() );

				// 1:昇格資格あり・降格回避対象者
				// 0:昇格資格なし・降格回避なし
				case "pvpQualification":
				{
					// 1 when the player is in a promotion or fall-prevention state; FINISHED and
					// any other state give 0.
					PvpEntryState entryState = HomeProxy.instance.GetPvpEntryState ();
					switch ( entryState ) {
					case PvpEntryState.FALL_PREVENTION:
						return 1;
					
					case PvpEntryState.PROMOTING_TO_MASTER_LEAGUE:
						return 1;

					case PvpEntryState.PROMOTING_TO_ONE_LEAGUE_UPPER:
						return 1;
					
					case PvpEntryState.FINISHED:
						return 0;
					}
					return 0;
				}

				case "pvpStat":
					return 0;

				case "pvpRank":
				{
					// Encodes last season's result: 1 for a loss, 2 for a win, 3 for a draw, 0
					// otherwise.
					switch ( PvpLeagueProxy.instance.PreviousSeasonResult ) {
						case SeasonResult.LOSED:	return 1;
						case SeasonResult.WON:		return 2;
						case SeasonResult.DREW:		return 3;
						default:					return 0;
					}
				}

				case "numRegMatchTicket":
					return GameWork.instance.FoxUser.status.challengeTickets.currentValue;

				case "clubStamina":
					return GameWork.instance.FoxUser.status.stamina.currentValue;

				case "numDayJoin":
					return lifetimeLoginDayCount;

				// 1:昇格、2:現状維持、3:降格、0:not applicable
				case "divStat":
				{
					switch ( MatchProxy.instance.GradeResult ) {
					case MatchProxy.GradeResultMode.Stay:
						return 2;
					case MatchProxy.GradeResultMode.Up:
						return 1;
					case MatchProxy.GradeResultMode.Down:
						return 3;
					case MatchProxy.GradeResultMode.UpLeague:
						return 1;
					case MatchProxy.GradeResultMode.DownLeague:
						return 3;
					default:
						return 0;
					}
				}

				case "numUncheckedPresent":
					// The new-present flag is read as 1 or 0, not as a count.
					return GameWork.instance.FoxUser.status.newPresent ? 1 : 0;

				case "coachContactor":
					return CalcExpiration(GameWork.instance.FoxUser.players.kadaiManager.expiration);

				case "numPlayer":
					return GameWork.instance.FoxUser.players.playersByInventoryId.Count;

				case "numPlayerCapacity":
					return GameWork.instance.FoxUser.players.maxInventorySize;

				case "potentialRating":
					return 0;

				case "claimItemExpiration":
				{
					// Unlike CalcExpiration, a time already past is not replaced here: an item
					// that expired 90 minutes ago gives -1, and a missing "present" key gives
					// long.MaxValue.
					if (nextExpirationItems.ContainsKey("present"))
					{
						long current = HttpSendRequest.GetCurrentTime();
						long expire = nextExpirationItems["present"];
						return (expire - current) / (1000 * 3600);
					}
					else
					{
						return long.MaxValue;
					}
				}

				case "useItemExpiration":
				{
					// SendTimeはHomeProxyでRefreshTimeStamp()によるサーバーとの時差補正済みなので、GetCurrentTime()を使うこと。
					long expire = long.MaxValue;
					long current = HttpSendRequest.GetCurrentTime();
					// Yields the smallest positive whole number of hours across all recovery
					// items. Items under one hour or already expired are ignored; with items 0.5 h
					// and 5 h away the result is 5, and with no usable item it is long.MaxValue.
					Dictionary<ConfigRecoveryType, List<ExpireRecoveryItem>> items = GameWork.instance.FoxUser.items.expireRecoveryItems;

					if (items == null)
					{
						return expire;
					}
					
					foreach (var obj in items)
					{
						List<ExpireRecoveryItem> list = obj.Value;

						for (int i = 0, num = list.Count; i < num; i++)
						{
							long hour = ((list[i].expire - current) / (1000 * 3600));
							if (hour > 0 && expire > hour)
							{
								expire = hour;
							}
						}
					}
					return expire;
				}

				case "clubStaminaPercent":
				{
					Stamina stamina = GameWork.instance.FoxUser.status.stamina;
					// Integer percentage, rounded down: 37 of 50 gives 74. A maxValue of 0 throws
					// and the catch returns 0.
					return (stamina.currentValue * 100) / stamina.maxValue;
				}
				
				case "dayOfWeek":
				{
					return dayOfWeekToInt[HttpSendRequest.GetCurrentDateTime().DayOfWeek];
				}

				case "minutesOfDay":
				{
					// Milliseconds become minutes and are wrapped to a 1440-minute day: 90,000,000
					// ms is 1500 minutes, which gives 60.
					return (HttpSendRequest.GetCurrentTime() / (1000 * 60)) % (60 * 24);
				}
				
				case "isNewEvent":
				{
					// 1 when any event banner has its first-view flag set, otherwise 0; the loop
					// does not stop early.
					List<BannerProperty> eventList = EventProxy.instance.GetEventBannerSortedList();
					
					int eventCount = eventList.Count;
					int num = 0;
					for (int i = 0; i < eventCount; i++) {
						if (EventProxy.instance.GetFirstViewEventFlag(eventList[i].GetEventId()))
							num = 1;
					}
					return num;
				}
				
				case "date":
				{
					// The current time in whole seconds.
					return HttpSendRequest.GetCurrentTime() / (1000);
				}

				case "turnSection":
				{
					return 0;
				}

				// 陥落したリーグのID（陥落したリーグがなければ0）
				case "clearedLeagueId":
				{
					var status = AdventureProxy.instance.NowGetAdventureLeagueStatus;
					// Gives 0 while wins are still needed. With max 5 and current 5, remain is 0
					// and the current league id is returned.
					var remain = status.league.wins.max - status.league.wins.current;
					if ( remain > 0 )
					{
						return 0;
					}
					return AdventureProxy.instance.NowLeagueId;
				}
				
				// ガチャチケットの現在の所持数
				case "gachaTickets":
				{
					List<ItemProxy.InventoryInformation> items = ItemProxy.instance.GetLocalGachaTicketItems();
					int num = 0;
					// Adds up the amount of every gacha ticket inventory entry.
					for(int i = 0; i < items.Count; i++)
					{
						num += items[i].amount;
					}
					return num;
				}

				// 最後に試合した結果（試合をしていない場合はマイナスの値）
				case "lastMatchResult":
				{
					EndComMatchOutDto data = MatchProxy.instance.GetEndComMatchOutDto();
					// Encodes the last result as 1 for a loss, 2 for a draw and 3 for a win.
					if (data == null)
						return -1;
					else if (data.matchReport.userScore < data.matchReport.opponentScore)
						return 1;
					else if (data.matchReport.userScore == data.matchReport.opponentScore)
						return 2;
					else
						return 3;
				}

				// 開催中のイベント数
				case "currentEvents":
					return TutorialProxy.IsEventsLocked() ? 0 : EventProxy.instance.GetEventBannerSortedList().Count;

				// プレイヤーが大会（【大会】、【特別試合】）に参加した回数
				case "joinedEvents":
					return prefs.joinedEvents;
					
				// プレイヤーがアドベンチャーで３ゴール差以上の結果で勝利した回数
				case "threePointsWonCount":
					return prefs.threePointsWonCount;
				
				// 現在のチーム親密度
				case "teamRate":
				{
					// Reports the potential rating of the deck chosen for the match.
					Deck deck = DeckProxy.instance.GetLocalDeck( MatchProxy.instance.ChosenDeckId );
					int gemTotalPoint = DeckProxy.instance.GetDeckPotentialRating( deck );
					return gemTotalPoint;
				}

				// 勝利回数(アドベンチャー)
				case "advWins":
					return adventureWins;

				// 敗北回数(アドベンチャー)
				case "advLoses":
					return adventureLoses;

				// navigatorShowされた回数
				case "shownCount":
					// A navigator that has never been shown counts as 0.
					if (prefs.shownCount.ContainsKey(detailId))
						return prefs.shownCount[detailId];
					return 0;

				default: return 0;
			}
		}
		catch (Exception e)
		{
			DebugUtils.LogError(e.ToString());
		}

		return 0;
	}
	
	/// <summary>
	/// チュートリアルキーから検索する
	/// </summary>
	private Info GetInfoFromTutorialKey(string tutorialStepString, int priority)
	{
		// Returns the first matching detail in dictionary order that has the given priority and a
		// TUTORIAL screen. Only its first condition is checked, which must be an EQUAL
		// TUTORIAL_STEP condition whose name appears anywhere inside tutorialStepString. Returns
		// null when nothing matches.
		foreach (KeyValuePair<int, ConfigNavigatorDetail> entry in configNavigatorDetails) 
		{
			ConfigNavigatorDetail navigatorDetail = entry.Value;

			// 優先度が違えば次
			if (navigatorDetail.priority != priority)
			{
				continue;
			}

			// チュートリアルステップナビ、またはチュートリアルミッションナビの場合
			if (navigatorDetail.screen == ConfigScreenType.TUTORIAL &&
				navigatorDetail.conditionIds != null &&
				navigatorDetail.conditionIds.Count >= 1)
			{
				ConfigNaviCondition confCondition = Torravan.SingletonMono<NaviProxy>.instance.FindConfigNaviCondition(navigatorDetail.conditionIds[0]);
				if (confCondition == null)
					continue;

				String conditionName = confCondition.name;

				// 条件が「等しい」の場合
				if (confCondition.condition == ConfigNaviConditionType.TUTORIAL_STEP && confCondition.operatorType == ConfigNaviOperatorType.EQUAL && tutorialStepString.Contains(conditionName))
				{
					return CreateInfoFromConfigNavigatorDetail(navigatorDetail);
				}
			}
		}
		return null;
	}

	public Info GetInfoFromTutorial(TutorialProxy.TUTORIAL_STEP tutorialStep, int priority)
	{
		// The key is the prefix plus the enum member's name, for example "TUTORIAL_STEP." followed
		// by that name.
		return GetInfoFromTutorialKey("TUTORIAL_STEP." + tutorialStep.ToString(), priority);
	}

	/// <summary>
	/// 試合チュートリアル用のナビゲーターを取得する。
	/// </summary>
	public Info GetInfoFromMatchSubTutorial(TutorialProxy.TUTORIAL_STEP_MATCH_SUB tutorialStep, int priority)
	{
		return GetInfoFromTutorialKey("TUTORIAL_STEP_MATCH_SUB." + tutorialStep.ToString(), priority);
	}

	/// <summary>
	/// ケミストリーチュートリアル用のナビゲーターを取得する。
	/// </summary>
	public Info GetInfoFromChemistryTutorial(TutorialProxy.TUTORIAL_STEP_CHEMISTRY tutorialStep, int priority)
	{
		return GetInfoFromTutorialKey("TUTORIAL_STEP_CHEMISTRY." + tutorialStep.ToString(), priority);
	}

	/// <summary>
	/// アドベンチャーラストデッキで試合に行く、触ってないを優先する。そのチュートリアルナビを取得する。
	/// 無ければ、通常の TUTORIAL_STEP で探す。
	/// </summary>
	public Info GetInfoFromMatchLeagueTutorial(TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE tutorialStep, int priority)
	{
		Info info = GetInfoFromTutorialKey("TUTORIAL_STEP_MATCH_LEAGUE." + tutorialStep.ToString(), priority);
		if (info == null) {
			// If no match-league entry exists, the same step name is tried under the plain
			// TUTORIAL_STEP prefix.
			info = GetInfoFromTutorialKey("TUTORIAL_STEP." + tutorialStep.ToString(), priority);
		}
		return info;
	}

	/// <summary>
	/// condition_key から検索する
	/// ※ ResourceObserverのKEYに注意して下さい。
	/// ※ logを見ると良い
	/// </summary>
	public Info GetInfoByConditionKey(string conditionKey)
	{
		// Unlike the tutorial lookup, this ignores priority and screen and needs the condition
		// name to equal the key exactly. It returns the first match or null.
		foreach (KeyValuePair<int, ConfigNavigatorDetail> entry in configNavigatorDetails) 
		{
			ConfigNavigatorDetail navigatorDetail = entry.Value;
			
			if (navigatorDetail.conditionIds != null &&
				navigatorDetail.conditionIds.Count >= 1)
			{
				ConfigNaviCondition confCondition = Torravan.SingletonMono<NaviProxy>.instance.FindConfigNaviCondition(navigatorDetail.conditionIds[0]);
				if (confCondition == null)
					continue;

				String condName = confCondition.name;

				// 条件が「等しい」の場合
				if (confCondition.condition == ConfigNaviConditionType.TUTORIAL_STEP && confCondition.operatorType == ConfigNaviOperatorType.EQUAL && conditionKey == condName)
				{
					return CreateInfoFromConfigNavigatorDetail(navigatorDetail);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// condition_key から検索し、複数のナビ情報を返す事のできるメソッド
	/// ※ ResourceObserverのKEYに注意して下さい。
	/// ※ logを見ると良い
	/// </summary>
	public List<Info> GetInfoListByConditionKey(string conditionKey)
	{
		// Collects every detail that the single-result lookup above would accept, in dictionary
		// order; the list is empty when none match.
		List<Info> list = new List<Info> ();
		foreach (KeyValuePair<int, ConfigNavigatorDetail> entry in configNavigatorDetails) 
		{
			ConfigNavigatorDetail navigatorDetail = entry.Value;
			
			if (navigatorDetail.conditionIds != null &&
			    navigatorDetail.conditionIds.Count >= 1)
			{
				ConfigNaviCondition confCondition = Torravan.SingletonMono<NaviProxy>.instance.FindConfigNaviCondition(navigatorDetail.conditionIds[0]);
				if (confCondition == null)
					continue;
				
				String condName = confCondition.name;
				
				// 条件が「等しい」の場合
				if (confCondition.condition == ConfigNaviConditionType.TUTORIAL_STEP && confCondition.operatorType == ConfigNaviOperatorType.EQUAL && conditionKey == condName)
				{
					list.Add(CreateInfoFromConfigNavigatorDetail(navigatorDetail));
				}
			}
		}
		return list;
	}

	public Info GetInfoByID(int id)
	{
		// A linear scan by id; when nothing is found it logs an error and returns null.
		foreach (KeyValuePair<int, ConfigNavigatorDetail> entry in configNavigatorDetails) 
		{
			ConfigNavigatorDetail navigatorDetail = entry.Value;
			if (navigatorDetail.id == id)
			{
				return CreateInfoFromConfigNavigatorDetail(navigatorDetail);
			}
		}
		DebugUtils.LogError("navigator id:" + id + " is not found.");
		return null;
	}

	public ConfigNavigatorDetail FindConfigNavigatorDetail(int navigatorDetailId)
	{
		// A missing id is logged as an error, and the method returns null.
		if(configNavigatorDetails.ContainsKey(navigatorDetailId))
		{
			return configNavigatorDetails[navigatorDetailId];
		}
		DebugUtils.LogError("navigator detail id:" + navigatorDetailId + " is not found.");
		return null;
	}

	public List<ConfigNavigatorDetail> FindConfigNavigatorDetails(List<int> navigatorDetailIds)
	{
		List<ConfigNavigatorDetail> list = new List<ConfigNavigatorDetail>();
		// Ids that are not found are left out, and each one is logged by
		// FindConfigNavigatorDetail.
		for (int i = 0, num = navigatorDetailIds.Count; i < num; i++)
		{
			ConfigNavigatorDetail detail = FindConfigNavigatorDetail(navigatorDetailIds[i]);
			if (detail != null) {
				list.Add(detail);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns null without logging, which callers treat as "skip".
	/// </summary>
	public ConfigNaviCondition FindConfigNaviCondition(int naviConditionId)
	{
		if(configNaviConditions.ContainsKey(naviConditionId))
		{
			return configNaviConditions[naviConditionId];
		}
		return null;
	}

	/// <summary>
	/// Adventure matches update the counters: a margin of at least three goals (4-1, for example)
	/// is stored in prefs, and a draw counts as a loss. Divergence and Special matches increase
	/// joinedEvents, and all other match types are ignored.
	/// </summary>
	public void OnMatchFinished()
	{
		switch (MatchProxy.instance.matchType)
		{
		case MatchProxy.MatchTypes.Adventure:
		{
			EndComMatchOutDto endComOut = MatchProxy.instance.GetEndComMatchOutDto();
			if ((endComOut.matchReport.userScore - endComOut.matchReport.opponentScore) >= 3) {
				prefs.threePointsWonCount++;
				SavePrefs();
			}
			if (endComOut.matchReport.userScore <= endComOut.matchReport.opponentScore){
				adventureLoses++;
			}
			else{
				adventureWins++;
			}
			break;
		}
		case MatchProxy.MatchTypes.Divergence:
		case MatchProxy.MatchTypes.Special:
		{
			prefs.joinedEvents++;
			SavePrefs();
			break;
		}
		}
	}

	/// <summary>
	/// Every call adds one to this navigator's shown count and writes the prefs to storage.
	/// </summary>
	public void OnShownMessage(int id)
	{
		if (prefs.shownCount.ContainsKey(id)) {
			prefs.shownCount[id]++;
		} else {
			prefs.shownCount.Add(id, 1);
		}
		SavePrefs();
	}

	//---------------------------------
	//Prefs
	//---------------------------------
	public void LoadPrefs()
	{
		// An empty or missing stored value starts fresh prefs with an empty shown-count map.
		string str = UnityEngine.PlayerPrefs.GetString(PREFS_NAME);
		if (string.IsNullOrEmpty(str)) {
			prefs = new Prefs();
		}else{
			prefs = JsonParser.Deserialize<Prefs>(str);
		}
	}

	public void SavePrefs()
	{
		// The whole Prefs object is rewritten under the one key each time.
		string str = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(prefs);
		UnityEngine.PlayerPrefs.SetString(PREFS_NAME, str);
	}

	/// <summary>
	/// Runs only while no version has been recorded. Storing the version makes later calls do
	/// nothing. For players with more login days than daysAsNewbie, every navigator linked to a
	/// "shownCount" condition is marked as shown once, so conditions that require zero showings do
	/// not pass for them.
	/// </summary>
	private void CheckAndUpdatePrefs(int lifetimeLoginDayCount)
	{
		if (string.IsNullOrEmpty(prefs.version))
		{
			//新規・復帰
			prefs.version = NimbleBridge_ApplicationEnvironment.GetComponent().GetApplicationVersion();

			var masterDatabase = ServerMasterData.GetDatabase();
			if (lifetimeLoginDayCount > masterDatabase.ConfigGame.configClientParams.daysAsNewbie)
			{
				//復帰
				Dictionary<int, bool> conds = new Dictionary<int, bool>();
				foreach (KeyValuePair<int, ConfigNaviCondition> entry in configNaviConditions)
				{
					ConfigNaviCondition navigatorCondition = entry.Value;
					if (navigatorCondition.conditString == "shownCount"){
						if (!conds.ContainsKey(entry.Key)) {
							conds.Add(entry.Key, true);
						}
					}
				}
				foreach (var ck in conds.Keys)
				{
					foreach (KeyValuePair<int, ConfigNavigatorDetail> entry in configNavigatorDetails)
					{
						List<int> conditionIds = entry.Value.conditionIds;
						if (conditionIds != null){
							if (conditionIds.IndexOf(ck) >= 0){
								if (!prefs.shownCount.ContainsKey(entry.Key)) {
									prefs.shownCount.Add(entry.Key, 1);
								}
							}
						}
					}
				}
			}
			// Saves in both the new-player and the returning-player case, so the recorded version
			// persists.
			SavePrefs();
		}
	}

	protected override void DestroyProxy()
	{
		
	}
	
	protected override void ResetProxy()
	{
		
	}
	
}
