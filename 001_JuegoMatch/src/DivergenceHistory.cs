using Torravan;
using System.Collections.Generic;

public class DivergenceHistory
{
	public class HistoryHeader
	{
		public HistoryHeader() {
			infoList = new List<DifficultyInfo>();
			eventId = -1;
			stageLocked = false;
			stageNo = 0;
		}
		
		public List<DifficultyInfo> infoList{ get; set; }
		public int eventId{ get; set; }
		public bool stageLocked { get; set; }
		public int stageNo{ get; set; }
	};

	public class InfoBase {
		public InfoBase() {}

		public int id{ get; set; }
		public bool dispCondition{ get; set; }
		public bool unlocked{ get; set; }
		public string bannerUrl{ get; set; }
		public bool notDataComplete{ get; set; }	// load未完成(ServerDataが未到着）
	};
	
	public class DifficultyInfo : InfoBase
	{
		public DifficultyInfo() {
			list = new List<LeagueInfo>();
		}
		public List<LeagueInfo> list{ get; set; }
	};
	
	public class LeagueInfo : InfoBase
	{
		public LeagueInfo() {
			list = new List<StageInfo>();
		}
		public List<StageInfo> list{ get; set; }
	};

	public class StageInfo : InfoBase
	{
		public StageInfo() {
		}
	};

	public class UnlockDifficultyAndLeague {
		public FOX3api.DivergenceMatchDifficultyConfig difficulty;
		public FOX3api.DivergenceMatchLeagueConfig league;
	};

	public DivergenceHistory(){
	}
	
	public List<HistoryHeader> historyList{ get; set; }

	// 該当EventIdを探す
	public HistoryHeader SearchByEventId(int eventId) {
		if(null == historyList) {
			return null;
		}
		for(int i = 0; i < historyList.Count; ++i) {
			if(historyList[i].eventId == eventId ) {
				return historyList[i];
			}
		}
		return null;
	}

	// 該当難易度情報
	public DifficultyInfo SearchByDifficultyId(int eventId, int difficultyId) {
		HistoryHeader header = SearchByEventId (eventId);
		if(null == header) {
			return null;
		}
		return SearchByDifficultyId (header, difficultyId);
	}

	// 該当難易度情報
	public DifficultyInfo SearchByDifficultyId(HistoryHeader header, int difficultyId) {
		if(null == header) {
			return null;
		}
		if(null == header.infoList) {
			return null;
		}
		for(int i = 0; i < header.infoList.Count; ++i) {
			if(header.infoList[i].id == difficultyId ) {
				return header.infoList[i];
			}
		}
		return null;
	}

	public LeagueInfo SearchByLeagueId(DifficultyInfo difficultyInfo, int leagueId) {
		if(null == difficultyInfo) {
			return null;
		}
		if(null == difficultyInfo.list) {
			return null;
		}
		for(int i = 0; i < difficultyInfo.list.Count; ++i) {
			if(difficultyInfo.list[i].id == leagueId ) {
				return difficultyInfo.list[i];
			}
		}
		return null;
	}

	public LeagueInfo SearchByLeagueId(int eventId, int difficultyId, int leagueId){
		DifficultyInfo difficultyInfo = SearchByDifficultyId (eventId, difficultyId);
		if(null == difficultyInfo) {
			return null;
		}

		LeagueInfo leaguesInfo = SearchByLeagueId (difficultyInfo, leagueId);
		return leaguesInfo;
	}

	public StageInfo SearchByStageId(LeagueInfo leaguesInfo, int stageId) {
		if(null == leaguesInfo) {
			return null;
		}
		if(null == leaguesInfo.list) {
			return null;
		}
		for(int i = 0; i < leaguesInfo.list.Count; ++i) {
			if(leaguesInfo.list[i].id == stageId ) {
				return leaguesInfo.list[i];
			}
		}
		return null;
	}

	// 現在の難易度が開けられるようになったか
	public bool IsUnlockedNowDifficultyAndUpdate(FOX3api.DivergenceMatchDifficultyConfig nowConfig){
		if (null == nowConfig) {
			return false;
		}

		if (SingletonMono<DivergenceProxy>.instance.IsUnlockedDifficulty (nowConfig.difficulty.id) == true) {
			DifficultyInfo difficultyInfo = SearchByDifficultyId
					( SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId
									, nowConfig.difficulty.id);
			if (null != difficultyInfo) {
				if(difficultyInfo.unlocked == true){
					return false;		// 前に開いている
				}
				difficultyInfo.unlocked = true;
				return true;
			}
		}
		return false;
	}
	
	// 現在のリーグが開けられるようになったか
	public bool IsUnlockedNowLeagueAndUpdate(FOX3api.DivergenceMatchLeagueConfig nowConfig){
		if (null == nowConfig) {
			return false;
		}

		if (SingletonMono<DivergenceProxy>.instance.IsUnlockedLeague (nowConfig.league.id) == true) {
			LeagueInfo leaguesInfo = SearchByLeagueId 
					(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId
					, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId
					, nowConfig.league.id);
			if (null != leaguesInfo) {
				if(leaguesInfo.unlocked == true){
					return false;		// 前に開いている
				}
				leaguesInfo.unlocked = true;
				return true;
			}
		}
		return false;
	}

	// Stageが開けられるようになったか
	public bool IsUnlockedNowStageAndUpdate(FOX3api.DivergenceMatchStageConfig nowConfig){
		if (null == nowConfig) {
			return false;
		}
		
		if (SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage
		    (nowConfig.stage.stageId) == true) 
		{
			LeagueInfo leaguesInfo = SearchByLeagueId 
			(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId
			 , SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId
			 , SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId);

			if (null != leaguesInfo) {
				StageInfo stageInfo
					= SearchByStageId(leaguesInfo, nowConfig.stage.stageId);
				if (null != stageInfo) {
					if (stageInfo.unlocked == true) {
						return false; //前に開いている
					}
					stageInfo.unlocked = true;
					return true;
				}
			}
		}
		return false;
	}

	// 難易度追加
	public bool RegisterDifficultyAndLeagues(int eventId){
		HistoryHeader header = SearchByEventId(eventId);
		if (null != header) {
			return false;							// 登録済み
		}
		
		header = new HistoryHeader();		// empty
		header.eventId = eventId;

		int num 
			= SingletonMono<DivergenceProxy>.instance.GetDifficlutyNum ();
		for (int i = 0; i < num; ++i) {
			FOX3api.DivergenceMatchDifficultyConfig difficultyConfig
				= SingletonMono<DivergenceProxy>.instance.GetDifficlutyConfigByIndex (i);
			if (null == difficultyConfig) {
				continue;
			}

			RegisterDifficluty(header, difficultyConfig);

		}
		if (null == historyList) {
			historyList = new List<HistoryHeader>();
		}
		
		historyList.Add (header);
		
		return true;
	}

	// 難易度追加
	void RegisterDifficluty(HistoryHeader header
		, FOX3api.DivergenceMatchDifficultyConfig difficultyConfig){

		DifficultyInfo difficultyInfo = new DifficultyInfo ();
		difficultyInfo.id = difficultyConfig.difficulty.id;
		difficultyInfo.unlocked 
			= SingletonMono<DivergenceProxy>.instance.IsUnlockedDifficulty (difficultyInfo.id);
		difficultyInfo.dispCondition 
			= SingletonMono<DivergenceProxy>.instance.IsAllDispConditions (difficultyConfig.unlockConditions);
		difficultyInfo.bannerUrl = difficultyConfig.banner;

		foreach(var leagueConfig in difficultyConfig.leaguesMap) {
			LeagueInfo leaguesInfo = new LeagueInfo ();
			leaguesInfo.id = leagueConfig.Value.league.id;
			leaguesInfo.unlocked 
				= SingletonMono<DivergenceProxy>.instance.IsUnlockedLeague (leaguesInfo.id);
			leaguesInfo.dispCondition 
				= SingletonMono<DivergenceProxy>.instance.IsAllDispConditions (leagueConfig.Value.unlockConditions);
			leaguesInfo.bannerUrl = leagueConfig.Value.banner;
	
			difficultyInfo.list.Add (leaguesInfo);
		}
		header.infoList.Add (difficultyInfo);
	}

	// Stage追加
	public void RegisterStage(FOX3api.DivergenceMatchStageConfig matchStageConfig){
		LeagueInfo leaguesInfo = SearchByLeagueId 
				(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId
				, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId
				, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId);

		RegisterStage (leaguesInfo, matchStageConfig);
	}

	// Stage追加
	public void RegisterStage(LeagueInfo leagueInfo, FOX3api.DivergenceMatchStageConfig matchStageConfig){		
		if (null == leagueInfo) {
			return;
		}

		if (null == matchStageConfig) {
			return;
		}

		StageInfo stageInfo = new StageInfo ();
		stageInfo.id = matchStageConfig.stage.stageId;
		stageInfo.unlocked = SingletonMono<DivergenceProxy>.instance.IsUnlockedEntryStage (stageInfo.id);
		stageInfo.dispCondition = SingletonMono<DivergenceProxy>.instance.IsAllDispConditions
					(matchStageConfig.unlockConditions);
		stageInfo.bannerUrl = matchStageConfig.banner;

		leagueInfo.list.Add (stageInfo);
	}

	// NowSelectedInfoにあるIDを信じて、不足データを補う
	public bool RecoverDataInRoadMap() {
		bool result = false;

		if (null == historyList) {
			historyList = new List<HistoryHeader> (); // empty
			result = true;		// データが作られた
		}

		HistoryHeader header = SearchByEventId 
				(SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId);
		if (null == header) {
			header = new HistoryHeader ();		// empty
			header.eventId = SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId;
			historyList.Add (header);
			result = true;		// データが作られた
		}

		DifficultyInfo difficultyInfo = SearchByDifficultyId
				(header.eventId
				, SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId);
		if (null == difficultyInfo) {
			difficultyInfo = new DifficultyInfo ();
			difficultyInfo.id = SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId;
			difficultyInfo.unlocked = true;
			difficultyInfo.dispCondition = false;		// 不明
			difficultyInfo.bannerUrl = string.Empty;
			difficultyInfo.notDataComplete = true;
			header.infoList.Add (difficultyInfo);
			result = true;		// データが作られた
		}

		LeagueInfo leaguesInfo = SearchByLeagueId 
			(difficultyInfo
			 , SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId);
		if (null == leaguesInfo) {
			leaguesInfo = new LeagueInfo ();
			leaguesInfo.id = SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId;
			leaguesInfo.unlocked = true;
			leaguesInfo.dispCondition = false;		// 不明
			leaguesInfo.bannerUrl = string.Empty;
			leaguesInfo.notDataComplete = true;
			difficultyInfo.list.Add (leaguesInfo);
			result = true;		// データが作られた
		}

		FOX3api.DivergenceMatchStageConfig matchStageConfig;
		matchStageConfig = SingletonMono<DivergenceProxy>.instance.GetMatchStageConfigCurrentStage ();
		if (null != matchStageConfig && null != leaguesInfo) {
			StageInfo stageInfo = null;
			stageInfo = SearchByStageId(leaguesInfo, matchStageConfig.stage.stageId);
			if(null == stageInfo){
				stageInfo = new StageInfo();
				stageInfo.id = matchStageConfig.stage.stageId;
				stageInfo.unlocked = true;
				stageInfo.dispCondition = false;		// 不明
				stageInfo.bannerUrl = matchStageConfig.banner;
				stageInfo.notDataComplete = true;
				leaguesInfo.list.Add(stageInfo);
				result = true;		// データが作られた
			}
		}

		return result;
	}


	// Serverデータと、Clientデータを一致させる。
	public bool RefreshData(int nowEventId) {
		if (null == historyList) {
			historyList = new List<HistoryHeader> (); // empty
		}

		FOX3api.ClientDivergentMatchEvent divergeMatchEvtInfo;

		int num = SingletonMono<EventProxy>.instance.GetDivergentMatchEventNum ();
		for (int i = 0; i < num; ++i) {
			divergeMatchEvtInfo = SingletonMono<EventProxy>.instance.GetDivergentMatchEventByIndex (i);
			if (true == RegisterDifficultyAndLeagues (divergeMatchEvtInfo.id)) {
			}
		}

		divergeMatchEvtInfo = SingletonMono<EventProxy>.instance.GetDivergentMatchEventById(nowEventId);
		HistoryHeader header = SearchByEventId (nowEventId);

		if (null == divergeMatchEvtInfo || null == header) {
		} else {
			int difficultyNum 
				= SingletonMono<DivergenceProxy>.instance.GetDifficlutyNum ();
			for (int i = 0; i < difficultyNum; ++i) {
				FOX3api.DivergenceMatchDifficultyConfig difficultyConfig
					= SingletonMono<DivergenceProxy>.instance.GetDifficlutyConfigByIndex (i);
				DifficultyInfo difficultyInfo = SearchByDifficultyId (header.eventId, difficultyConfig.difficulty.id);
				if (null != difficultyInfo) {
					if(difficultyInfo.notDataComplete == true){
						difficultyInfo.unlocked 
							= SingletonMono<DivergenceProxy>.instance.IsUnlockedDifficulty (difficultyInfo.id);
						difficultyInfo.dispCondition 
							= SingletonMono<DivergenceProxy>.instance.IsAllDispConditions (difficultyConfig.unlockConditions);
						difficultyInfo.notDataComplete = false;
					}
					difficultyInfo.bannerUrl = difficultyConfig.banner;

					foreach(var leagueConfig in difficultyConfig.leaguesMap) {
						LeagueInfo leaguesInfo = SearchByLeagueId (difficultyInfo, leagueConfig.Value.league.id);
						if (null != leaguesInfo) {
							if(leaguesInfo.notDataComplete == true){
								leaguesInfo.unlocked 
									= SingletonMono<DivergenceProxy>.instance.IsUnlockedLeague (leaguesInfo.id);
								leaguesInfo.dispCondition 
									= SingletonMono<DivergenceProxy>.instance.IsAllDispConditions (leagueConfig.Value.unlockConditions);
								leaguesInfo.bannerUrl = leagueConfig.Value.banner;
								leaguesInfo.notDataComplete = false;
							}
						} else {
							
							leaguesInfo = new LeagueInfo();
							leaguesInfo.id = leagueConfig.Value.league.id;
							leaguesInfo.unlocked = SingletonMono<DivergenceProxy>.
								instance.IsUnlockedLeague(leaguesInfo.id);
							leaguesInfo.dispCondition = SingletonMono<DivergenceProxy>.
								instance.IsAllDispConditions(leagueConfig.Value.unlockConditions);
							leaguesInfo.bannerUrl = leagueConfig.Value.banner;

							difficultyInfo.list.Add(leaguesInfo);
						}
					}

				} else {
					RegisterDifficluty (header, difficultyConfig);
				}
			}
		}

		// 終了したEventの履歴を削除する
		for(int i = historyList.Count - 1; i >= 0; --i) {
			header = historyList[i];
			if(header.eventId != nowEventId) {
				divergeMatchEvtInfo = SingletonMono<EventProxy>.instance.GetDivergentMatchEventById(header.eventId);
				if(null == divergeMatchEvtInfo) {
					historyList.RemoveAt(i);
				}
			}
		}

		return true;
	}

	// 難易度、リーグ開放を確認する
	public List<UnlockDifficultyAndLeague> CheckUnlockDifficultyAndLeague() {
		if(null == historyList){
			return null;
		}

		List<UnlockDifficultyAndLeague> list = new List<UnlockDifficultyAndLeague> ();
		
		HistoryHeader header = SearchByEventId (SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.eventId);
		if(null == header){
			return list;
		}
		
		for(int i = 0; i < header.infoList.Count; ++i){
			DifficultyInfo difficultyInfo = header.infoList[i];
			FOX3api.DivergenceMatchDifficultyConfig difficultly = 
				SingletonMono<DivergenceProxy>.instance.GetDifficlutyConfigById(difficultyInfo.id);

			if(difficultyInfo.unlocked == false 
			   && SingletonMono<DivergenceProxy>.instance.IsUnlockedDifficulty(difficultyInfo.id)){
				UnlockDifficultyAndLeague info = new UnlockDifficultyAndLeague();
				info.difficulty = difficultly; 
				list.Add(info);
			}

			for(int j = 0; j < header.infoList[i].list.Count; ++j){
				LeagueInfo leagueInfo = header.infoList[i].list[j];
				FOX3api.DivergenceMatchLeagueConfig league = 
					SingletonMono<DivergenceProxy>.instance.GetDivergenceMatchLeagueConfig(difficultly, leagueInfo.id);
				if(leagueInfo.unlocked == false 
				   && SingletonMono<DivergenceProxy>.instance.IsUnlockedLeague(leagueInfo.id)) {
					UnlockDifficultyAndLeague info = new UnlockDifficultyAndLeague();
					info.league = league;
					list.Add(info);
				}
			}
		}
		return list;
	}

	public List<string> GetAllBannerList(){
		if(null == historyList){
			return null;
		}

		List<string> bannerUrlList = new List<string>();

		for(int i=0; i<historyList.Count; ++i){
			List<DifficultyInfo> infoList = historyList[i].infoList;
			for(int k=0; k<infoList.Count; ++k){
				if(!string.IsNullOrEmpty(infoList[k].bannerUrl)){
					bannerUrlList.Add(infoList[k].bannerUrl);
				}
				List<LeagueInfo> leagueInfoList = infoList[k].list;
				for(int l=0; l<leagueInfoList.Count; ++l){
					if(!string.IsNullOrEmpty(leagueInfoList[l].bannerUrl)){
						bannerUrlList.Add(leagueInfoList[l].bannerUrl);
					}
					List<StageInfo> stageInfoList = leagueInfoList[l].list;
					for(int m=0; m<stageInfoList.Count; ++m){
						if(!string.IsNullOrEmpty(stageInfoList[m].bannerUrl)){
							bannerUrlList.Add(stageInfoList[m].bannerUrl);
						}
					}
				}
			}
		}
		return bannerUrlList;
	}
	
	public List<string> GetBannerListOfStageByLeagueInfo(LeagueInfo leagueInfo){
		if(null != leagueInfo){
			List<string> bannerUrlList = new List<string>();
			for(int i=0; i<leagueInfo.list.Count; ++i){
				if(!string.IsNullOrEmpty(leagueInfo.list[i].bannerUrl)){
					bannerUrlList.Add(leagueInfo.list[i].bannerUrl);
				}
			}
			return bannerUrlList;
		}else{
			return null;
		}
	}
	
	public List<string> GetBannerListOfStageByLeagueId(int eventId, int difficultyId, int leagueId){
		LeagueInfo leagueInfo = SearchByLeagueId(eventId, difficultyId, leagueId);
		return GetBannerListOfStageByLeagueInfo(leagueInfo);
	}

	public List<string> GetBannerListOfLeagueByDifficultyId(int eventId, int difficultyId){
		DifficultyInfo difficultyInfo = SearchByDifficultyId(eventId, difficultyId);
		if(null != difficultyInfo){
			List<string> bannerUrlList = new List<string>();
			for(int i=0; i<difficultyInfo.list.Count; ++i){
				if(!string.IsNullOrEmpty(difficultyInfo.list[i].bannerUrl)){
					bannerUrlList.Add(difficultyInfo.list[i].bannerUrl);
				}
			}
			return bannerUrlList;
		}else{
			return null;
		}
	}
	
	public List<string> GetBannerListOfDifficlutyByEventId(int eventId){
		HistoryHeader header = SearchByEventId(eventId);
		if(null != header && null != header.infoList){
			List<string> bannerUrlList = new List<string>();
			for(int i=0; i<header.infoList.Count; ++i){
				if(!string.IsNullOrEmpty(header.infoList[i].bannerUrl)){
					bannerUrlList.Add(header.infoList[i].bannerUrl);
				}
			}
			return bannerUrlList;
		}else{
			return null;
		}
	}

	// ****************************************
	// デバッグ函数
	// ****************************************
	// Stage情報をdebug表示する
	public void debugDispStage(StageInfo stageInfo){
		if (null == stageInfo) {
			return;
		}
		Log ("    StageId=" + stageInfo.id);
		Log ("      dispCondition=" + stageInfo.dispCondition);
		Log ("      unlocked=" + stageInfo.unlocked);
	}

	// Leagues情報をdebug表示する
	public void debugDispLeague(LeagueInfo leaguesInfo){
		if (null == leaguesInfo) {
			return;
		}
		Log ("  LeaguesId=" + leaguesInfo.id);
		Log ("    dispCondition=" + leaguesInfo.dispCondition);
		Log ("    unlocked=" + leaguesInfo.unlocked);
		Log ("    leagues=" + leaguesInfo.list.Count);

		for (int i = 0; i < leaguesInfo.list.Count; ++i) {
			debugDispStage (leaguesInfo.list[i]);
		}
	}

	// Difficulty情報をdebug表示する
	public void debugDispDifficulty(DifficultyInfo difficultyInfo){
		if(null == difficultyInfo){
			return;
		}


		Log ("DifficultyId=" + difficultyInfo.id);
		Log ("  dispCondition=" + difficultyInfo.dispCondition);
		Log ("  unlocked=" + difficultyInfo.unlocked);
		Log ("  leagues=" + difficultyInfo.list.Count);

	}
	
	// 全Eventの全難易度、リーグ、Stageをdebug表示する
	public void debugDispTreeAllEvent() {
		if (null == historyList) {
			Log("HISTORY IS NONE");
			return;
		}
		Log ("HISTORY Event count=" + historyList.Count);

		for (int i = 0; i < historyList.Count; ++i) {
			Log ("********** index " + i + " ************");
			debugDispTreeEvent (historyList[i].eventId);
		}
	}
	
	// 該当Event配下の全難易度、リーグ、Stageをdebug表示する
	public void debugDispTreeEvent(int eventId) {
		HistoryHeader header = SearchByEventId (eventId);
		for (int i = 0; i < header.infoList.Count; ++i) {
			debugDispDifficulty (header.infoList[i]);
			for (int j = 0; j < header.infoList[i].list.Count; ++j) {
				debugDispLeague(header.infoList[i].list[j]);
			}
		}
	}


	public void Log(string buf){
#if !UNITY_METRO && !UNITY_ANDROID
		DebugUtils.Log (buf, DebugUtils.Hockey.SEND_NEVER);
#endif
	}
}
