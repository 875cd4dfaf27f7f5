/*
 * Holds the most recent home-data response from the server and answers queries against it for
 * other screens: gacha counts and steps, PVP status, league and division lookups, info-page links,
 * disabled features and "new" badges. Start must run first because it builds the request object
 * that GetHomeData sends through. OnHttpSuccess stores the reply through the LoginOutDto setter,
 * which caches copies of divisions, unlock info and bonus events and hands the reply to
 * EventProxy. It then sorts the kept campaign items and runs any pending completion callback once.
 * Most getters read the stored reply, and several assume it is already set.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class HomeProxy : BaseProxy<HomeProxy>
{
	/// <summary>
	/// Each value needs an entry in infoName, because InfoURLExists indexes that map directly and a
	/// missing entry would throw KeyNotFoundException.
	/// </summary>
	public enum INFO_TYPE
	{
		TRAINING = 0,
		CHALLENGE = 1,
		SEASON,	
		COACH,		
		ENHANCE,				
		LIMITBREAK,
		ADVENTURE,
		LEAGUE_RANK_MATCH_CURRENT_REWARDS,
		LEAGUE_RANK_MATCH_LAST_REWARDS,
		LEAGUE_RANK_MATCH_RULES,
		CANDY_REBIRTH,
	}

	// home_data.txt by FOX3api.LoginOutDto 
	FOX3api.LoginOutDto loginBonusOutDto = null;
	/// <summary>
	/// Only replaced when a reply carries campaignItems, so a reply without them keeps the earlier
	/// object for the login bonus scene.
	/// </summary>
	public FOX3api.LoginOutDto LoginBonusOutDto{get{return loginBonusOutDto;}set{loginBonusOutDto = value;}}

	/// <summary>
	/// Field-by-field copy of the reply's league divisions, kept in server order; the next-league
	/// and index lookups depend on that order.
	/// </summary>
	List<FOX3api.LeagueDivision> leagueDivisionList = null;
	/// <summary>
	/// Copy of the quest divisions, sorted by descending order, so index 0 holds the highest order
	/// value.
	/// </summary>
	List<FOX3api.Division> allDivisionsList = null;
	/// <summary>
	/// Shallow list copy of the reply's player bonus events; it stays null until a reply includes
	/// them.
	/// </summary>
	List<FOX3api.ClientPlayerBonusEvent> keepPlayerBonusEvents = null;
	/// <summary>
	/// Copy of the reply's unlock values; GetKeepUnlockInfo reports 0 for a key that is not present
	/// here.
	/// </summary>
	System.Collections.Generic.Dictionary<string,int> keepUnlockInfo = null;

	private bool isEventMatchCancel = false;
	public bool IsEventMatchCancel{get{return isEventMatchCancel;}set{isEventMatchCancel = value;}}

	public FOX3api.LoginOutDto PreLoadGetHomeData = null;
	public const string NEW_HOME_NEWS_KEY = "NewHomeNews";

	/// <summary>
	/// Read only by OnApplicationFocus, which compares it with HttpSendRequest.GetCurrentTime, so
	/// it must be in the same time base.
	/// </summary>
	public long staminaRecoverTime = 0;
	public long ticketRecoverTime = 0;

	// Information WebView
	public bool bInformationWebView = false;
	/// <summary>
	/// Set while the info dialog is open; the close callback sets it back to null.
	/// </summary>
	private InfoWebViewDialog infoWebViewDialog = null;
	/// <summary>
	/// Written by InfoURLExists as a side effect and read by OnClickInfoButton, so a successful
	/// InfoURLExists or GetInfoURL call for the wanted type must come before the click.
	/// </summary>
	INFO_TYPE currentInfoType = INFO_TYPE.TRAINING;
	/// <summary>
	/// Maps each info type to its key in the reply's infoUrls dictionary.
	/// </summary>
	private Dictionary<INFO_TYPE, string> infoName = new Dictionary<INFO_TYPE, string>{
		{ INFO_TYPE.TRAINING, "training" },
		{ INFO_TYPE.CHALLENGE, "challenge" },
		{ INFO_TYPE.SEASON, "season" },
		{ INFO_TYPE.COACH, "coach" },
		{ INFO_TYPE.ENHANCE, "enhance" },
		{ INFO_TYPE.LIMITBREAK, "limitBreak" },
		{ INFO_TYPE.ADVENTURE, "adventure" },
		{ INFO_TYPE.LEAGUE_RANK_MATCH_CURRENT_REWARDS, "leagueRankMatchCurrentRewards" },
		{ INFO_TYPE.LEAGUE_RANK_MATCH_LAST_REWARDS, "leagueRankMatchLastRewards" },
		{ INFO_TYPE.LEAGUE_RANK_MATCH_RULES, "leagueRankMatchRules" },
		{ INFO_TYPE.CANDY_REBIRTH, "candyRebirth" }
	};

	public FOX3api.LoginOutDto LoginOutDto
	{
		get
		{
			return loginOutDto;
		}
		set
		{
			// The value must be non-null: the next statement dereferences it without a check.
			loginOutDto = value;

			// imagine loginbonuses to user. keep for loginbonus scene.
			if (value.campaignItems != null)
			{
				LoginBonusOutDto = loginOutDto;
			}
			
			// Gacha data from HomeData
			Torravan.SingletonMono<EventProxy>.instance.SetEventsDataFromHomeData( value );

			// Keep Division info
			if (value.leagueDivisions != null)
			{
				// Each cache below is rebuilt only when its part of the reply is present; when a
				// part is missing, the cache from an earlier reply stays.
				KeepLeagueDivisions( value.leagueDivisions );
			}
			
			if (value.currentQuestStatus != null && value.currentQuestStatus.allDivisions != null)
			{
				KeepAllDivisions(value.currentQuestStatus.allDivisions);
			}
			
			//@ Autoマッチ時に報酬が得られる　購入盤ボーナスのみ更新
			if( value.events != null && value.events.events != null && value.events.events.playerBonusEvents != null )
			{
				SetKeepPlayerBonusEvents( value.events.events.playerBonusEvents );
			}

			if (value.unlockInfo != null){
				KeepUnlockInfo(value.unlockInfo);
			}
		}
	}
	/// <summary>
	/// Builds the shared request object that GetHomeData uses, routing successes to OnHttpSuccess
	/// and failures to the default handler.
	/// </summary>
	private void Start()
	{
		HttpSendRequest.Options hsqOpt = new HttpSendRequest.Options();
		httpSendRequest = HttpSendRequest.Create(
			getHttpGameObject(), new HttpSendRequest.SuccessCallback(OnHttpSuccess), DefaultOnHttpFailed, hsqOpt);

		bInformationWebView = false;
	}

	protected override void DestroyProxy()
	{
	}

	protected override void ResetProxy()
	{
	}

	private FOX3api.LoginOutDto loginOutDto = null;

	public void GetHomeData()
	{
		FOX3api.BaseInputDto dto = new FOX3api.BaseInputDto();
		// Sends the event-data MD5 that EventProxy holds along with the request.
		dto.eventsMd5 = Torravan.SingletonMono<EventProxy>.instance.GetMd5();
		httpSendRequest.Send<FOX3api.LoginOutDto>(HttpCommand.get_home_data, dto);
	}

	/// <summary>
	/// The local loginOutDto hides the field of the same name; assigning it to the LoginOutDto
	/// property is what stores it and fills the caches.
	/// </summary>
	private void OnHttpSuccess(System.Object param)
	{
		FOX3api.LoginOutDto loginOutDto = (FOX3api.LoginOutDto) param;

		LoginOutDto = loginOutDto;

		// Cross campaign sort
		if (LoginBonusOutDto != null && LoginBonusOutDto.campaignItems != null)
		{
			// Sorts in place by ascending event priority and then by ascending campaignId. A
			// campaign whose event EventProxy cannot find counts as priority 0 and goes first.
			// Example: A (id 300, priority 200), B (id 200, priority 200) and C (id 400, no event)
			// end up as C, B, A.
			LoginBonusOutDto.campaignItems.Sort((CampaignItems x, CampaignItems y) => {
				FOX3api.ClientCampaignEvent px = Torravan.SingletonMono<EventProxy>.instance.GetCampaignEvent(x.campaignId);
				FOX3api.ClientCampaignEvent py = Torravan.SingletonMono<EventProxy>.instance.GetCampaignEvent(y.campaignId);
				int ox = px != null ? px.eventMeta.priority : 0;
				int oy = py != null ? py.eventMeta.priority : 0;
				// Subtraction keeps ascending order only while the differences fit in an int.
				if( ox == oy )
				{
					// cid : 200, 300, 400, 9999
					return x.campaignId - y.campaignId;
				}
				return ox - oy; // priority : 1, 200, 400, 9999
			});
		}

		// デバッグ用 バトル後処理  
		if (completedCallback != null)
		{
			DebugUtils.Log("HomeProxy:OnHttpSuccess", DebugUtils.Hockey.SEND_NEVER);
			if (loginOutDto != null)
			{
				// NaviProxy receives the home data only when a completion callback is waiting, not
				// after every response.
				Torravan.SingletonMono<NaviProxy>.instance.SetHomeData(loginOutDto);
			}
			// invokeNext is cleared before it runs once, so a later home-data response does not
			// fire the same continuation again, and one that it sets for a follow-up is kept.
			RequestCompleted callback = completedCallback;
			completedCallback = null;
			callback(httpSendRequest.lastCommand, param);
		}
	}

	/// get the number of received friend requests.
	public int GetReceiveRequestNum()
	{
		// Throws if no home data has been stored yet, because the property is read without a null
		// check.
		return LoginOutDto.friendRequestCount;
	}
	
	/// Get Count and ResetTime of eventId
	public CountAndResetTime GetGachaCountAndResetTime(int eventId)
	{
		return GetCountAndResetTime(ConfigEventType.GACHA, eventId);
	}
	
	public CountAndResetTime GetCountAndResetTime(ConfigEventType eventType, int eventId)
	{
		// Each missing level (reply, count status, status map, event-type map, event id) gives
		// null rather than an exception.
		if (loginOutDto == null)
			return null;

		if (loginOutDto.eventsCountStatus == null)
			return null;

		if (loginOutDto.eventsCountStatus.status == null)
			return null;

		if (loginOutDto.eventsCountStatus.status.ContainsKey(eventType))
		{
			Dictionary<int, FOX3api.CountAndResetTime> dict = loginOutDto.eventsCountStatus.status[eventType];
			if (dict != null && dict.ContainsKey(eventId))
			{
				return dict[eventId];
			}
		}

		return null;
	}

	/// Check GachaInterval ExpireTime exists
	public bool HasGachaIntervalExpireTime(int eventId)
	{
		if (loginOutDto == null)
			return false;
		
		if (loginOutDto.intervalExpireTimes == null)
			return false;

		return loginOutDto.intervalExpireTimes.ContainsKey(eventId);
	}

	/// Get GachaInterval ExpireTime
	public long GetGachaIntervalExpireTime(int eventId)
	{
		// Returns 0 when the reply, its expire map or the event id is absent, so 0 also means "no
		// interval".
		if ( !HasGachaIntervalExpireTime(eventId) )
			return 0;
		return loginOutDto.intervalExpireTimes[eventId];
	}

	/// EventCountStatus Copy
	public void CopyGachaEventCountStatus(FOX3api.CountStatus src)
	{
		// Requires stored home data, because the field is dereferenced without a check.
		CopyGachaEventCountStatus(loginOutDto.eventsCountStatus, src);
	}

	public void CopyGachaEventCountStatus(FOX3api.CountStatus dst, FOX3api.CountStatus src)
	{
		// Merges only GACHA entries and only overwrites event ids that dst already has. Ids found
		// only in src are dropped, and nothing happens if either side lacks a GACHA map. Values
		// are assigned by reference.
		if (dst == null || src == null)
			return;

		Dictionary<int, FOX3api.CountAndResetTime> srcDict = null;
		Dictionary<int, FOX3api.CountAndResetTime> dstDict = null;

		if (src.status.ContainsKey(ConfigEventType.GACHA))
		{
			srcDict = src.status[ConfigEventType.GACHA];
		}

		if (dst.status.ContainsKey(ConfigEventType.GACHA))
		{
			dstDict = dst.status[ConfigEventType.GACHA];
		}

		if (dstDict == null || srcDict == null)
			return;

		foreach (System.Collections.Generic.KeyValuePair<int, FOX3api.CountAndResetTime> kvp in srcDict)
		{
			if (dstDict.ContainsKey(kvp.Key))
			{
				dstDict[kvp.Key] = kvp.Value;
			}
		}
	}

	/// EventCountStatus Copy
	public void CopyEventCountStatus(FOX3api.CountStatus src)
	{
		if (src == null)
			return;

		// Replaces the whole count status object rather than merging, and needs loginOutDto to be
		// set.
		loginOutDto.eventsCountStatus = src;
	}
	
	/// Gacha next_step Copy
	public void CopyGachaNextStep(System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>> src)
	{
		// Needs loginOutDto to be set. A null nextStep in it makes the merge do nothing.
		CopyGachaNextStep( loginOutDto.nextStep, src );
	}
	
	public void CopyGachaNextStep(System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>> dst, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, int>> src)
	{
		// Two-level merge that updates only existing group and event keys. Example: dst {5:{10:1}}
		// merged with src {5:{10:2, 11:1}, 6:{1:1}} becomes {5:{10:2}}.
		if (dst == null || src == null)
			return;
		
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.Dictionary<int, int>> kvp in src)
		{
			if ( dst.ContainsKey(kvp.Key) )
			{
				System.Collections.Generic.Dictionary<int, int> nextDst = dst[kvp.Key];
				if(nextDst != null)
				{
					foreach (System.Collections.Generic.KeyValuePair<int, int> next in kvp.Value)
					{
						if (nextDst.ContainsKey(next.Key))
						{
							nextDst[next.Key] = next.Value;
						}
					}
				}
			}
		}
	}
	
	/// get the next step of eventId
	public int GetGachaNextStep(int groupId, int eventId)
	{
		// -1 means no step is known: no reply, no step map, an unknown group, or an unknown event
		// within it.
		if (loginOutDto == null)
			return -1;
		
		if (loginOutDto.nextStep == null)
			return -1;

		if ( loginOutDto.nextStep.ContainsKey(groupId) )
		{
			System.Collections.Generic.Dictionary<int, int> step = loginOutDto.nextStep[groupId];
			if (step != null && step.ContainsKey(eventId))
			{
				int nextStep = step[eventId];
				DebugUtils.Log("NextStep:step="+nextStep+" groupId="+groupId+" eventId="+eventId, DebugUtils.Hockey.SEND_NEVER);
				return nextStep;
			}
		}

		return -1;
	}

	/// get player notice
	public List<ScreenTopNotice> GetPlayerNotices(int count)
	{
		DebugUtils.Assert(loginOutDto != null, "get_home_data must be called before getting player notices", DebugUtils.Hockey.SEND_ALWAYS);

		// Both playerTopNoticeList and its notice list must be non-null here; neither is checked.
		List<ScreenTopNotice> notices = loginOutDto.playerTopNoticeList.screenTopNotices;
		List<ScreenTopNotice> playerNotices = new List<ScreenTopNotice>();

		// Keeps notices that belong to the local player, in list order. With a positive count it
		// stops at that many; for example, count 2 stops after the second match even if more
		// follow.
		int c = 0;
		foreach(ScreenTopNotice notice in notices)
		{
			if (SingletonMono<PlayerProxy>.instance.IsLocalPlayer(notice.playerInvId))
			{
				playerNotices.Add(notice);
				c++;
			}

			if (c == count)
				break;
		}

		return playerNotices;
	}

	// specification change
	/// clear PVP entry state w timer start.
	public void ClearMatchTypeInProgress()
	{
	}

	/// get pvp timer in progress token.
	public string GetAutoMatchTokenInProgress()
	{
		// Assumes loginOutDto is set; only the PVP detail and its auto-match info are
		// null-checked.
		if (loginOutDto.pvpHomeDetailDto == null || loginOutDto.pvpHomeDetailDto.autoMatchInfo == null)
		{
			return null;
		}

		return loginOutDto.pvpHomeDetailDto.autoMatchInfo.hashTag;
	}

	/// get ranking PVP macth type in progress.
	public FOX3api.MatchType GetMatchTypeInProgress()
	{
		// The next three getters read the stored reply directly and throw if no home data has been
		// stored yet.
		return loginOutDto.matchTypeInProgress;
	}

	public FOX3api.RetryGacha GetRetryGacha()
	{
		return loginOutDto.retryGacha;
	}

	public System.Collections.Generic.List<FOX3api.GachaAnimationEffect> GetAnimationEffects()
	{
		return loginOutDto.animationEffects;
	}

	/// get event in progress.
	public int GetEventIdInProgress()
	{
		return loginOutDto.eventIdInProgress;
	}

	public FOX3api.LeagueInfo GetPvpLeagueStatus(int leagueId)
	{
		// Returns null when the reply, its PVP detail, the status map or the league id is missing.
		if (
			loginOutDto == null || 
			loginOutDto.pvpHomeDetailDto == null || 
			loginOutDto.pvpHomeDetailDto.pvpLeagueStatus == null || 
			!loginOutDto.pvpHomeDetailDto.pvpLeagueStatus.ContainsKey(leagueId)
			)
		{
			return null;
		}
		
		return loginOutDto.pvpHomeDetailDto.pvpLeagueStatus[leagueId];
	}

	public int GetPvpRemainingMatches()
	{
		// These PVP getters return 0, or NA for the entry state, when there is no reply or no PVP
		// detail. The setters do nothing in that case.
		if (loginOutDto == null || loginOutDto.pvpHomeDetailDto == null)
			return 0;

		return loginOutDto.pvpHomeDetailDto.pvpRemainingMatches;
	}

	public FOX3api.PvpEntryState GetPvpEntryState()
	{
		if (loginOutDto == null || loginOutDto.pvpHomeDetailDto == null)
			return FOX3api.PvpEntryState.NA;
		
		return loginOutDto.pvpHomeDetailDto.pvpState;
	}

	public int GetPvpCurrentSeason()
	{
		if (loginOutDto == null || loginOutDto.pvpHomeDetailDto == null)
			return 0;
		
		return loginOutDto.pvpHomeDetailDto.pvpCurrentSeason;
	}

	public int GetPvpPreviusSeason()
	{
		if (loginOutDto == null || loginOutDto.pvpHomeDetailDto == null)
			return 0;
		
		return loginOutDto.pvpHomeDetailDto.pvpLastPlayedSeason;
	}

	public void SetPvpCurrentSeason(int season)
	{
		if (loginOutDto == null || loginOutDto.pvpHomeDetailDto == null)
			return;
		
		loginOutDto.pvpHomeDetailDto.pvpCurrentSeason = season;
	}

	public void SetPvpPreviusSeason(int season)
	{
		if (loginOutDto == null || loginOutDto.pvpHomeDetailDto == null)
			return;
		
		loginOutDto.pvpHomeDetailDto.pvpLastPlayedSeason = season;
	}

	/// get pvpleagueid.
	public int  GetPvpPreviusLeague()
	{
		// Reads the league id from PvpLeagueProxy, not from the home data.
		return Torravan.SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
	}

	public FOX3api.UserRanking GetPvpGlobalRanking()
	{
		if (loginOutDto == null || loginOutDto.pvpHomeDetailDto == null)
		{
			return null;
		}

		return loginOutDto.pvpHomeDetailDto.pvpLeagueRanking;
	}
	
	// local save unlockInfo
	private void KeepUnlockInfo(System.Collections.Generic.Dictionary<string,int> unlockInfo){
		// Builds a fresh dictionary so the cache does not share the reply's dictionary instance;
		// the source is a dictionary, so Add never sees a duplicate key.
		if (unlockInfo == null){
			return;
		}
		keepUnlockInfo = new System.Collections.Generic.Dictionary<string,int>();
		foreach (var unlock in unlockInfo){
			keepUnlockInfo.Add(unlock.Key,unlock.Value);
		}
	}
	public int GetKeepUnlockInfo(string key){
		if (keepUnlockInfo == null || !keepUnlockInfo.ContainsKey(key)){
			return 0;
		}
		
		return keepUnlockInfo[key];
	}

	// LeagueDivision
	private void KeepLeagueDivisions(List<FOX3api.LeagueDivision> srcList)
	{
		// Copies only id, name and numberOfDivisions into new objects; other fields of
		// LeagueDivision stay at their defaults.
		if (srcList == null)
			return;

		leagueDivisionList = new List<FOX3api.LeagueDivision>();

		for (int i = 0; i < srcList.Count; ++i)
		{
			FOX3api.LeagueDivision leagueDivision = new FOX3api.LeagueDivision();
			leagueDivision.id = srcList[i].id;
			leagueDivision.name = srcList[i].name;
			leagueDivision.numberOfDivisions = srcList[i].numberOfDivisions;
			leagueDivisionList.Add(leagueDivision);
		}
	}

	public FOX3api.LeagueDivision GetLeagueDivision(int leagueId)
	{
		// Linear search returning the first entry with the id, or null.
		if (leagueDivisionList == null)
			return null;

		for (int i = 0; i < leagueDivisionList.Count; ++i)
		{
			if (leagueDivisionList[i].id == leagueId)
			{
				return leagueDivisionList[i];
			}
		}

		return null;
	}

	public int GetIndexFromLeagueId(int leagueId)
	{
		// Returns 0 both for the first entry and for an unknown id or missing list, so callers
		// cannot tell these apart.
		if (leagueDivisionList == null)
			return 0;

		for (int i = 0; i < leagueDivisionList.Count; ++i)
		{
			if (leagueDivisionList[i].id == leagueId)
			{
				return i;
			}
		}

		return 0;
	}

	public int GetNextLeagueId(int leagueId)
	{
		// Uses list order. With ids [3, 5, 8], 5 gives 8, while 8 (the last) and any unknown id
		// give -1.
		if (leagueDivisionList == null)
			return -1;
	
		for (int i = 0; i < leagueDivisionList.Count; ++i)
		{
			if (leagueDivisionList[i].id == leagueId)
			{
				int nextArrayNumber = i + 1;
				if (nextArrayNumber >= leagueDivisionList.Count)
				{
					return -1;
				}
				else
				{
					int nextLeagueId = leagueDivisionList[nextArrayNumber].id;
					return nextLeagueId;
				}
			}
		}

		return -1;
	}

	// クエスト難易度ボード用 allDivisions
	private int DivisionInfoCompareByID(FOX3api.Division a, FOX3api.Division b)
	{
		// Sorts by descending order. Example: orders 1, 3, 2 become 3, 2, 1.
		return b.order - a.order;
	}

	public void KeepAllDivisions(List<FOX3api.Division> allDivisions)
	{
		if (allDivisions == null)
			return;

		// Sorts the caller's list in place before copying id, leagueDivisionid, name and order, so
		// the caller also sees the new order.
		allDivisionsList = new List<FOX3api.Division>();
		allDivisions.Sort(DivisionInfoCompareByID);
		for (int i = 0; i < allDivisions.Count; ++i)
		{
			FOX3api.Division division = new FOX3api.Division();
			division.id = allDivisions[i].id;
			division.leagueDivisionid = allDivisions[i].leagueDivisionid;
			division.name = allDivisions[i].name;
			division.order = allDivisions[i].order;
			allDivisionsList.Add(division);
		}
	}

	public FOX3api.Division GetDivisionInfo(int divisionId)
	{
		if (allDivisionsList == null)
			return null;

		// Same first-match search as SearchDivisionFromAllDivisions.
		for (int i = 0; i < allDivisionsList.Count; ++i)
		{
			if (allDivisionsList[i].id == divisionId)
			{
				return allDivisionsList[i];
			}
		}

		return null;
	}

	// 入力される値はleaguseId
	public int GetDivisionIdOnLeagueTop(int leagueId)
	{
		if (allDivisionsList == null)
			return 0;

		// Because the list is sorted by descending order, this returns the division with the
		// highest order in that league, or 0 when none matches.
		for (int i = 0; i < allDivisionsList.Count; ++i)
		{
			if (allDivisionsList[i].leagueDivisionid == leagueId)
			{
				return allDivisionsList[i].id;
			}
		}

		return 0;
	}

	public int GetDivisionInfoIndex(int id)
	{
		// -1 means no list or no division with that id.
		if (allDivisionsList == null)
			return -1;

		for (int i = 0; i < allDivisionsList.Count; ++i)
		{
			if (allDivisionsList[i].id == id)
			{
				return i;
			}
		}

		return -1;
	}

	// Divisionidで渡されてくる place の隣の PlaceID を返す。
	public int GetNextDivisionId(int currentDivisionId)
	{
		if (allDivisionsList == null)
			return -1;

		// The loop does not stop at the match, so if an id appears more than once the last
		// occurrence decides. The result is the id that follows it in descending-order sequence,
		// or -1 at the end.
		int nextId = -1;
		for (int i = 0; i < allDivisionsList.Count; ++i)
		{
			if (allDivisionsList[i].id == currentDivisionId)
			{
				int nextArrayNumber = i + 1;
				if (nextArrayNumber >= allDivisionsList.Count)
				{
					nextId = -1;
				}
				else
				{
					nextId = allDivisionsList[nextArrayNumber].id;
				}
			}
		}

		return nextId;
	}

	// 配列に入ってる全キャラのデータから対象を抜き出して返す
	public Division SearchDivisionFromAllDivisions(int divisionId)
	{
		if (allDivisionsList == null)
			return null;

		for (int i = 0; i < allDivisionsList.Count; ++i)
		{
			if (allDivisionsList[i].id == divisionId)
			{
				return allDivisionsList[i];
			}
		}
		
		return null;
	}
	
	// 特定のキャラのDivisionIdからLeagueIdを抜き出す
	public int SearchLeagueIdFromAllDivisions(int divisionId)
	{
		// 1 is returned both when nothing is cached and when the division is not found.
		if (allDivisionsList == null)
			return 1;

		Division division = SearchDivisionFromAllDivisions(divisionId);
		if (division != null)
			return division.leagueDivisionid;

		return 1;
	}
	
	//@ AutoマッチBonus報酬更新
	public void SetKeepPlayerBonusEvents(List<FOX3api.ClientPlayerBonusEvent> playerBonusEvents)
	{
		if (playerBonusEvents == null)
			return;
		
		// New list with the same element objects, so later changes to the reply's list do not add
		// or remove entries here.
		keepPlayerBonusEvents = new List<FOX3api.ClientPlayerBonusEvent>(playerBonusEvents);
	}

	//@ AutoマッチBonus報酬取得
	public List<FOX3api.ClientPlayerBonusEvent> GetKeepPlayerBonusEvents()
	{
		// May be null when no reply has carried bonus events yet.
		return keepPlayerBonusEvents;
	}

	/// the Info Button was pressed
	public void OnClickInfoButton(System.Object param)
	{
		// Looks up the URL with the type that InfoURLExists last stored and indexes infoUrls
		// without a check, so that check must have succeeded first.
		InfoWebViewDialog.InitParam webViewParam = InfoWebViewDialog.InitParam.Create(
			InfoWebViewDialog.InitParam.defaultSize,
			SingletonMono<LocalizationProxy>.instance.GetKey("InformationButton.Webview.Title"),
			SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
			new SimpleButtonBase.buttonCallBack(OnInfoWebViewButton),
			LoginOutDto.infoUrls[ infoName[ currentInfoType ] ],
			// InfoWebView External browser jump
			true,
			"Normal"
			);
		infoWebViewDialog = InfoWebViewDialog.Create(SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), webViewParam);
	}
	/// <summary>
	/// Closes the dialog; the close callback then drops the reference.
	/// </summary>
	private void OnInfoWebViewButton(System.Object param){infoWebViewDialog.Close(OnCloseDialog);}
	private void OnCloseDialog(System.Object param){infoWebViewDialog = null;}
	/// check for the InfoButton
	public bool InfoURLExists(INFO_TYPE infoType)
	{
		// Returns true and stores the type only when the reply has a URL for it; on false,
		// currentInfoType keeps its earlier value.
		if (LoginOutDto != null && LoginOutDto.infoUrls != null && LoginOutDto.infoUrls.ContainsKey(infoName[infoType]) )
		{
			currentInfoType = infoType;
			return true;
		}
		return false;
	}
	/// getting the url to show
	public string GetInfoURL(INFO_TYPE infoType)
	{
		if (InfoURLExists(infoType))
		{
			// Gives string.Empty when the reply or the URL is missing.
			return LoginOutDto.infoUrls[infoName[currentInfoType]];
		}
		return string.Empty;
	}

	// New表示したいボタンのリストを作る
	List<int> newHomeEventButtonList = null;
	public void MakeNewEventButtonList()
	{
		// Records the event ids of the sorted banners so CheckNewEventButton and
		// MarkNewEventButton work on the same set.
		newHomeEventButtonList = new List<int>();
		List<BannerProperty> bannerList = Torravan.SingletonMono<EventProxy>.instance.GetEventBannerSortedList();
		for (int i = 0, num = bannerList.Count; i < num; i++)
		{
			BannerProperty bannerProperty = bannerList[i];
			newHomeEventButtonList.Add(bannerProperty.GetEventId());
		}
	}
	public bool CheckNewEventButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomeEventButtonList == null) {
			return false;
		}
		
		// チュートリアル中はEventボタンを非表示にする。
		if (TutorialProxy.IsEventsLocked()) {
			return false;
		}
		
		// True as soon as any listed event still has its "new" flag in EventProxy.
		for (int i = 0; i < newHomeEventButtonList.Count; i++)
		{
			if (Torravan.SingletonMono<EventProxy>.instance.GetNewHomeEventFlag(newHomeEventButtonList[i])){
				return true;
			}
		}
		return false;
	}
	public void MarkNewEventButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomeEventButtonList == null) {
			return;
		}
		// Passes all listed ids to EventProxy in one call.
		Torravan.SingletonMono<EventProxy>.instance.MarkNewHomeEventFlags(newHomeEventButtonList.ToArray());
	}
	
	// New表示したいボタンのリストを作る
	List<int> newHomeGachaButtonList = null;
	public void MakeNewGachaButtonList()
	{
		// If GachaProxy returns null the list stays empty, so the check is false and the mark
		// passes an empty array.
		newHomeGachaButtonList = new List<int>();
		List<ClientGachaEvent> clientGachaEvents = Torravan.SingletonMono<GachaProxy>.instance.GetClientGachaEventFromGroupDetails();
		if (clientGachaEvents != null){
			for (int i = 0; i < clientGachaEvents.Count; i++)
			{
				newHomeGachaButtonList.Add(clientGachaEvents[i].id);
			}
		}
	}
	public bool CheckNewGachaButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomeGachaButtonList != null) {
			for (int i = 0; i < newHomeGachaButtonList.Count; i++)
			{
				if (Torravan.SingletonMono<EventProxy>.instance.GetNewHomeGachaFlag(newHomeGachaButtonList[i])){
					return true;
				}
			}
		}
		return false;
	}
	public void MarkNewGachaButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomeGachaButtonList == null) {
			return;
		}
		Torravan.SingletonMono<EventProxy>.instance.MarkNewHomeGachaFlags(newHomeGachaButtonList.ToArray());
	}
	
	// New表示したいボタンのリストを作る
	List<int> newHomeCampainButtonList = null;
	public void MakeNewCampainButtonList()
	{
		// Only campaigns that EventProxy reports as activated are listed, so inactive ones never
		// show a badge.
		newHomeCampainButtonList = new List<int>();
		List<ClientCampaignEvent> clientCampainEvents = Torravan.SingletonMono<EventProxy>.instance.GetCampaignEvents();
		if (clientCampainEvents != null){
			for (int i = 0; i < clientCampainEvents.Count; i++)
			{
				if (Torravan.SingletonMono<EventProxy>.instance.IsEventActivated(clientCampainEvents[i].eventMeta))
				{
					newHomeCampainButtonList.Add(clientCampainEvents[i].id);
				}
			}
		}
	}
	public bool CheckNewCampainButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomeCampainButtonList != null) {
			for (int i = 0; i < newHomeCampainButtonList.Count; i++)
			{
				if (Torravan.SingletonMono<EventProxy>.instance.GetNewHomeCampainFlag(newHomeCampainButtonList[i])){
					return true;
				}
			}
		}
		return false;
	}
	public void MarkNewCampainButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomeCampainButtonList == null) {
			return;
		}
		Torravan.SingletonMono<EventProxy>.instance.MarkNewHomeCampainFlags(newHomeCampainButtonList.ToArray());
	}
	
	List<int> newHomePvpButtonList = null;
	
	// New表示したいボタンのリストを作る(今は何もデータ作らない)
	public void MakeNewPvpButtonList()
	{
		// The list is always empty, so CheckNewPvpButton returns false and MarkNewPvpButton passes
		// an empty array.
		newHomePvpButtonList = new List<int>();
	}
	
	public bool CheckNewPvpButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomePvpButtonList == null) {
			return false;
		}
		for (int i = 0; i < newHomePvpButtonList.Count; i++)
		{
			if ( Torravan.SingletonMono<EventProxy>.instance.GetNewHomePvpFlag(newHomePvpButtonList[i]) )
			{
				return true;
			}
		}
		return false;
	}
	
	public void MarkNewPvpButton()
	{
		// 作る前から呼ばれることがあるので
		if (newHomePvpButtonList == null) {
			return;
		}
		Torravan.SingletonMono<EventProxy>.instance.MarkNewHomePvpFlags(newHomePvpButtonList.ToArray());
	}
	
	public void MakeNewAllButtonList()
	{
		// Rebuilds all four lists; each check or mark call made before this returns false or does
		// nothing.
		MakeNewEventButtonList();
		MakeNewGachaButtonList();
		MakeNewCampainButtonList();
		MakeNewPvpButtonList();
	}

	public bool CheckNewHomeNews()
	{
		//@ endpointで截られてたらホームニュースのNewを表示しない
		if (!Torravan.SingletonMono<EventProxy>.instance.IsShowNewFeature(NEW_HOME_NEWS_KEY))
		{
			return false;
		}
		
		// 大元がおかしかったら表示しない
		FOX3api.LoginOutDto loginDto = LoginOutDto;
		if(loginDto == null)
		{
			return true; //@ AM1の多重呼び出し対策
		}
		
		if (string.IsNullOrEmpty(loginDto.newsUrl))
		{
			return true;
		}
		
		// get loginout
		int mValue = UnityEngine.PlayerPrefs.GetInt(NEW_HOME_NEWS_KEY);
		int nValue = loginDto.newsUrl.GetHashCode();
		if (mValue != nValue){
			return true;
		}else{
			return false;
		}
	}

	public void SaveNewHomeNews()
	{
		FOX3api.LoginOutDto loginDto = LoginOutDto;
		if(loginDto == null)
		{
			return;
		}
		
		if (string.IsNullOrEmpty(loginDto.newsUrl))
		{
			return; //@ 無いので何もしない
		}
		
		// get loginout
		int nValue = loginDto.newsUrl.GetHashCode();
		// Stores the hash that CheckNewHomeNews compares against, and saves at once so it survives
		// a restart.
		UnityEngine.PlayerPrefs.SetInt(NEW_HOME_NEWS_KEY, nValue);
		UnityEngine.PlayerPrefs.Save();
	}

	
	const long TICKET_DISP_LIMIT = 999;
	public int GetGachaTieckNumForNewMark()
	{
		long localNum = Torravan.SingletonMono<UserProxy>.instance.GetLocalCurrencyAllGachaTicket();
		
		// Clamps the count for display. Example: 1500 tickets give 999; smaller values pass
		// through unchanged.
		if ( localNum > TICKET_DISP_LIMIT){
			localNum = TICKET_DISP_LIMIT;
		}
		return (int)localNum;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// Runs only when the app loses focus. It schedules a local notification for each recovery
		// time still in the future, and only if its localized text exists and is not empty.
		if (!focusStatus)
		{
			long cur = HttpSendRequest.GetCurrentTime();

			if (cur < staminaRecoverTime)
			{
				bool localeFound;
				string msg = SingletonMono<LocalizationProxy>.instance.GetKey(
					"LocalNotifications.StaminaFull", out localeFound);
				if (localeFound && !string.IsNullOrEmpty(msg))
				{
					SingletonMono<NotificationsProxy>.instance.RegisterMessage(msg, staminaRecoverTime);
				}
			}

			if (cur < ticketRecoverTime)
			{
				bool localeFound;
				string msg = SingletonMono<LocalizationProxy>.instance.GetKey(
					"LocalNotifications.TicketFull", out localeFound);
				if (localeFound && !string.IsNullOrEmpty(msg))
				{
					SingletonMono<NotificationsProxy>.instance.RegisterMessage(msg, ticketRecoverTime);
				}
			}
		}
	}
	
	/// ディセーブルの機能があるかどうか確認するメソッド, この値があったら機能を非表示にすることを想定
	/// true=>disable false->else
	public bool GetDisabledFeatures(FOX3api.GameFeature gameFeature)
	{
		FOX3api.LoginOutDto loginDto = LoginOutDto;
		if(loginDto == null)
		{
			// No stored reply or no disabled list counts as enabled.
			return false; //@ AM1の多重呼び出し対策
		}
		
		if(loginDto.disabledFeatures == null)
		{
			return false;
		}

		// Linear scan; true if the feature appears anywhere in the list.
		for (int i=0; i<loginDto.disabledFeatures.Count; i++)
		{
			if(loginDto.disabledFeatures[i] == gameFeature)
			{
				return true;
			}	
		}
		return false;
	}

	HttpSendRequest httpSendRequestManifest = null;
	public void CallManifest()
	{
		// Uses its own request object, separate from the shared one, and destroys it after success
		// or failure.
		httpSendRequestManifest = HttpSendRequest.Create(
			getHttpGameObject(), 
			(object response) => { 
				UnityEngine.Object.Destroy(httpSendRequestManifest); 	
			}, 
			(HttpResponseError response) => {
				UnityEngine.Object.Destroy(httpSendRequestManifest); 
			}, 
			new HttpSendRequest.Options(3));

		DeviceInDto dto = new DeviceInDto();
		dto.clientVersion = "1.7.1";
		dto.eaDeviceId = NimbleInformationProxy.eaDeviceId;
		dto.deviceType = FOX3api.DeviceType.IOS;
		// Marks a first download when UserData has no clientId yet.
		dto.isFirstTimeDownload = Torravan.SingletonMono<UserData>.instance.clientId == null;
		
		httpSendRequestManifest.Send<FOX3api.GetManifestOutDto>(HttpCommand.manifest, dto);
	}
};
