/*
 * Keeps the client-side state of a challenge (the selected kadai members, the latest reply of each
 * challenge command and an XP display calculation) and sends the challenge commands through the
 * inherited httpSendRequest. Start must run before any Request method, because httpSendRequest is
 * created there. Each Request method sends one command; OnHttpSuccess stores the reply in the
 * field that matches lastCommand and then calls the completion callback. A failure goes once to
 * failedCallback or, when none is set, may open an error dialog whose close returns to the Title
 * scene. The remaining methods are lookups over PlayerProxy, KadaiProxy and the server master
 * database.
 */
using UnityEngine;
using System.Collections.Generic;

using FOX3api;
using Torravan;

public class ChallengeProxy : BaseProxy<ChallengeProxy>
{
	// チャレンジ中のメンバー
	public List<ChallengeKadai> 				SelectedChallengeKadaiList;
	/// <summary>
	/// Snapshot of SelectedChallengeKadaiList, filled by CopySlectedChallengeKadaiListToPreList.
	/// </summary>
	public List<ChallengeKadai> 				PreSelectedChallengeKadaiList;
	public ChallengeKadai 						TrainingChallengeKadai;
	
	// チャレンジ情報（枠）
	public ChallengeProgressOutDto 				challengeProgressOutDto;
	
	// チャレンジ情報（実）
	private ChallengeStatusOutDto 				_challengeStatusOutDto;
	
	/// <summary>
	/// Reset to None by RequestFinalizeChallenge and RequestDiscontinueChallenge.
	/// </summary>
	public ChangeTraining						ChallengeChangeTraining;
	
	public KadaiTrainingOutDto					kadaiTrainingOutDto;
	public RestChallengeOutDto					restChallengeOutDto;
	public FinalizeChallengeOutDto				finalizeChallengeOutDto;
	
	public TrainingOption						selectedTrainingOption;

	/// <summary>
	/// Builds a new list of new ChallengeKadai objects with their four fields copied, so later
	/// changes to entries of the selected list (such as newAchieved) do not reach the snapshot; the
	/// playerKadai objects themselves are shared. A null selected list leaves the previous snapshot
	/// in place.
	/// </summary>
	public void CopySlectedChallengeKadaiListToPreList()
	{
		if( SelectedChallengeKadaiList != null ) {
			PreSelectedChallengeKadaiList = new List<ChallengeKadai>();
			for( int i = 0; i < SelectedChallengeKadaiList.Count; i++ ) {
				ChallengeKadai challengeKadai = new ChallengeKadai();
				challengeKadai.playerKadai = SelectedChallengeKadaiList[i].playerKadai;
				challengeKadai.preAchieved = SelectedChallengeKadaiList[i].preAchieved;
				challengeKadai.preXp = SelectedChallengeKadaiList[i].preXp;
				challengeKadai.newAchieved = SelectedChallengeKadaiList[i].newAchieved;
				PreSelectedChallengeKadaiList.Add(challengeKadai);
			}
		}
	}
	
	public ChallengeStatusOutDto challengeStatusOutDto
	{
		get
		{
			return this._challengeStatusOutDto;
		}
		
		set
		{
		    this._challengeStatusOutDto = value;
		}
	}
	
	void Start()
	{
		HttpSendRequest.Options options = new HttpSendRequest.Options(1);
		// The success and failure handlers here replace the base defaults for every command this
		// proxy sends.
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, OnHttpFailed, options);
		
	}
	public void RequestChallengeProgress(int storyId)
	{
		ChallengeProgressInDto dto = new ChallengeProgressInDto();
		dto.storyId = storyId;
		// Cleared so that, until the reply arrives, readers see null rather than the progress of
		// an earlier story.
		challengeProgressOutDto = null;
		
		httpSendRequest.Send<ChallengeProgressOutDto>(HttpCommand.challenge_progress, dto);
	}

	protected override void DestroyProxy(){}
	protected override void ResetProxy(){}
	
	private void OnHttpSuccess(object param)
	{
		DebugUtils.Log("ChallengeProxy:OnHttpSuccess: paramType=" + param.GetType());

		// The `as` casts give null when param has another type. challenge_status and
		// start_challenge both write challengeStatusOutDto; discontinue_challenge and
		// challenge_shuffling match none of these tests, so their replies only reach the callback.
		if(httpSendRequest.lastCommand == HttpCommand.challenge_progress)
			challengeProgressOutDto = param as ChallengeProgressOutDto;
		
		if(httpSendRequest.lastCommand == HttpCommand.challenge_status)
			challengeStatusOutDto = param as ChallengeStatusOutDto;
		
		if(httpSendRequest.lastCommand == HttpCommand.start_challenge)
			challengeStatusOutDto = param as ChallengeStatusOutDto;
		
		if(httpSendRequest.lastCommand == HttpCommand.kadai_training)
			kadaiTrainingOutDto = param as KadaiTrainingOutDto;
		
		if(httpSendRequest.lastCommand == HttpCommand.rest_challenge)
			restChallengeOutDto = param as RestChallengeOutDto;
		
		if(httpSendRequest.lastCommand == HttpCommand.finalize_challenge)
			finalizeChallengeOutDto = param as FinalizeChallengeOutDto;
		
		// The callback is not cleared, so it receives every later reply as well.
		if( completedCallback != null )
			completedCallback(httpSendRequest.lastCommand, param);
	}

	private void OnHttpFailed(object param)
	{
		DebugUtils.Log("ChallengeProxy:OnHttpFailed:" + param);
		HttpResponseError error = (HttpResponseError)param;
		// failedCallback is fired and then cleared, so each registration handles one failure.
		if (this.failedCallback != null) {
			this.failedCallback(error);
			this.failedCallback = null;
		} else {
			// With no failed callback, CUSTOM and IGNORE errors show an OK dialog with a localized
			// title and the server message; other handling values do nothing here.
			switch (error.handling) {
			case HttpResponseError.Handling.CUSTOM:
			case HttpResponseError.Handling.IGNORE:
				DialogOk.InitParam ip = DialogOk.InitParam.Create(
					DialogBase.InitParam.defaultSize,
					SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle"),
					error.message,
					this.OnClickDialogButton
				);
				DialogOk.Create(this.gameObject, ip);
				break;
			}
		}
	}
	
	// OK
	public void OnClickDialogButton(object param)
	{
		Debug.Log("OnClickDialogButton:" + param);
		DialogBase.currentDialog.Close(this.DialogCloseCallback);
	}

	public void DialogCloseCallback(object param)
	{
		SingletonMono<CommMarkPanel>.instance.SetDispForceOff(false);
		// Runs after the error dialog closes: resets the comm mark force-off flag and leaves for
		// the Title scene.
		SingletonMono<SceneManager>.instance.ChangeScene(SceneManager.SceneName.Title, true);
	}

	public void RequestStartChallenge(StartChallengeInDto inDto)
	{
		httpSendRequest.Send<ChallengeStatusOutDto>(HttpCommand.start_challenge, inDto);
	}
	
	public void RequestChallengeStatus()
	{
		httpSendRequest.Send<ChallengeStatusOutDto>(HttpCommand.challenge_status, null);
	}

	/// <summary>
	/// Sends the same command as RequestChallengeStatus, but with an input DTO instead of null.
	/// </summary>
	public void RequestChallengeSpecial(ChallengeStatusInDto inDto)
	{
		httpSendRequest.Send<ChallengeStatusOutDto>(HttpCommand.challenge_status, inDto);
	}

	public void RequestKadaiTraining(KadaiTrainingInDto inDto)
	{
		httpSendRequest.Send<KadaiTrainingOutDto>(HttpCommand.kadai_training, inDto);
	}

	public void RequestRestChallenge(RestChallengeInDto inDto)
	{
		httpSendRequest.Send<RestChallengeOutDto>(HttpCommand.rest_challenge, inDto);
	}
	
	public void RequestFinalizeChallenge()
	{
		ChallengeChangeTraining = ChallengeProxy.ChangeTraining.None;
		httpSendRequest.Send<FinalizeChallengeOutDto>(HttpCommand.finalize_challenge, null);
	}
	
	public void RequestDiscontinueChallenge()
	{
		ChallengeChangeTraining = ChallengeProxy.ChangeTraining.None;
		// The reply is typed as FinalizeChallengeOutDto, but OnHttpSuccess does not store it in
		// finalizeChallengeOutDto because lastCommand is discontinue_challenge.
		httpSendRequest.Send<FinalizeChallengeOutDto>(HttpCommand.discontinue_challenge, null);
	}

	public void RequestShuffleChallenge()
	{
		httpSendRequest.Send<ChallengeStatusOutDto>(HttpCommand.challenge_shuffling, null);
	}
	
	/// <summary>
	/// Returns the index in SelectedChallengeKadaiList, or -1 when either argument is null or
	/// nothing matches. A kadaiSkillId above 0 matches a skill entry by kadai id and player;
	/// otherwise the first non-skill entry of the player matches. Example: kadaiSkillId 0 and
	/// playerInvId 7 give the first non-skill entry of player 7.
	/// </summary>
	public int GetChallengeKadaiBySkillIdAndPlayerInvId(FOX3api.KadaiSelectedForTraining kadaiSelectedForTraining)
	{
		if( this.SelectedChallengeKadaiList == null )
		{
			return (-1);
		}
		
		if( kadaiSelectedForTraining == null )
		{
			return (-1);
		}
		
		int cnt = this.SelectedChallengeKadaiList.Count;
		for( int i = 0; i < cnt; i++ )
		{
			if( kadaiSelectedForTraining.kadaiSkillId > 0 )
			{
				if( (this.SelectedChallengeKadaiList[i].playerKadai.isSkill) &&
				    (this.SelectedChallengeKadaiList[i].playerKadai.kadai.id == kadaiSelectedForTraining.kadaiSkillId) &&
				    (this.SelectedChallengeKadaiList[i].playerKadai.player.inventoryId == kadaiSelectedForTraining.playerInvId) )
				{
					return (i);
				}
			}
			else
			{
				if( (this.SelectedChallengeKadaiList[i].playerKadai.isSkill == false ) &&
				    (this.SelectedChallengeKadaiList[i].playerKadai.player.inventoryId == kadaiSelectedForTraining.playerInvId) )
				{
					return (i);
				}
			}
		}
		
		return (-1);
	}

	public bool IsChallengeInTrainingKadai(Player player)
	{
		if( player == null )
		{
			return (false);
		}
		
		return( IsChallengePlayer(player.inventoryId) );
	}
	
	public bool IsChallengePlayer(int playerInvId)
	{
		Kadai kadai = GetChallengeKadaiFromPlayerInvId(playerInvId);
		if( kadai != null )
		{
			return (true);
		}
		return (false);
	}
	
	/// <summary>
	/// An in-training kadai flagged inChallenge wins over skill kadais; among skills, the first
	/// flagged one in the dictionary's value order is returned. Null when the local player is not
	/// found or nothing is flagged.
	/// </summary>
	public Kadai GetChallengeKadaiFromPlayerInvId(int playerInvId)
	{
		Player player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(playerInvId);
		if( player == null )
		{
			return (null);
		}
		
		if( (player.inTrainingKadai != null) && player.inTrainingKadai.inChallenge )
		{
			// 選手能力チャレンジ
			return( player.inTrainingKadai );
		}
		
		if( player.kadaiSkills != null )
		{
			foreach( Kadai kadai in player.kadaiSkills.Values )
			{
				if( (kadai != null) && kadai.inChallenge )
				{
					// 技カダイチャレンジ
					return (kadai);
				}
			}
		}
		
		return (null);
	}
	
	public enum ChangeTraining
	{
		None = 0,
		Index0,
		Index1,
		Index2,
		All,
	}
	
	public class ChallengeKadai
	{
		public KadaiProxy.PlayerKadai playerKadai;
		
		public bool preAchieved;
		public int preXp;
		
		public bool newAchieved;
	}
	
	// 経験値
	public XpCalc xpCalc;
	/// <summary>
	/// Drives the XP display of one kadai toward its activation threshold, from xpStart by xpDelta
	/// as xpRate goes from 0 to 1.
	/// </summary>
	public class XpCalc
	{
		public float xpToActivate; // 素材化に必要な経験値
		
		public float xpStart; // 結果表示開始時の経験値
		public float xpDelta; // 獲得できる経験値
		public float xpRate; // 進行率(0..1f)
		
		public float dispXp; // 表示している経験値
		
		public bool bNewAchieved;
		
		public KadaiProxy.PlayerKadai playerKadai;
		public int addPts;
		
		public XpCalc(KadaiProxy.PlayerKadai _playerKadai, int _addPts, int _preXp, bool _preAchieved)
		{
			this.playerKadai = _playerKadai;
			this.xpToActivate = this.playerKadai.configKadaiItemRarity.xpToActivate;
			
			// Example with xpToActivate 100: preXp 80 and addPts 30 give newXp 110, so the
			// achieved branch sets delta 20 (80 to 100). preXp 40 and addPts 30 stay below and
			// keep delta 30 (40 to 70), unless psuedoXpAchieved is set, which gives delta 60. When
			// the kadai was already achieved or preXp is already 100 or more, it starts at 100
			// with delta 0.
			int newXp = _preXp + _addPts;
			this.bNewAchieved = false;
			
			int curPts = _addPts;
			this.xpStart = (float)_preXp;
			this.xpRate = 0f;
			
			if( _preAchieved )
			{
				this.xpStart = (float)this.playerKadai.configKadaiItemRarity.xpToActivate;
				curPts = 0;
			}
			else if( _preXp >= this.playerKadai.configKadaiItemRarity.xpToActivate )
			{
				this.xpStart = (float)this.playerKadai.configKadaiItemRarity.xpToActivate;
				curPts = 0;
			}
			else if( (newXp >= this.playerKadai.configKadaiItemRarity.xpToActivate) || this.playerKadai.kadai.psuedoXpAchieved )
			{
				this.bNewAchieved = true;
				curPts = this.playerKadai.configKadaiItemRarity.xpToActivate - _preXp;
			}
			
			this.xpDelta = (float)curPts;
			this.dispXp = this.xpStart + this.xpDelta * this.xpRate;
		}
		
		/// <summary>
		/// dispXp is not recomputed here; it keeps its old value until the next UpdateXp.
		/// </summary>
		public void Reset()
		{
			this.xpRate = 0f;
		}
		
		/// <summary>
		/// The rate adds up across calls and is capped at 1 but has no lower bound. Example: four
		/// calls with 0.25 reach 1, the end value. A call with the default 0 only recomputes
		/// dispXp.
		/// </summary>
		public float UpdateXp(float rate = 0f)
		{
			this.xpRate += rate;
			if( this.xpRate >= 1f )
			{
				this.xpRate = 1f;
			}
			
			this.dispXp = this.xpStart + this.xpDelta * this.xpRate;
			
			return (this.dispXp);
		}
	}
	
	public static int GetKadaiXpWithPsuedo(KadaiProxy.PlayerKadai playerKadai)
	{
		return( playerKadai.kadai.xp + playerKadai.kadai.psuedoXp );
	}
	
	/// <summary>
	/// Filled on first use by SearchPlayerKadaiByTrainingKadai; the indexes it returns point into
	/// this list, so the list must not be cleared between the search and its use.
	/// </summary>
	private List<KadaiProxy.PlayerKadai> playerKadaiListForSearch;
	public void ClearSearchPlayerKadai()
	{
		this.playerKadaiListForSearch = null;
	}
	
	/// <summary>
	/// kadaiSelect must be non-null. Entries without a player are skipped. Skill entries match by
	/// kadaiSkill flag and kadai id. For other entries, checkInTraining also requires the kadai not
	/// to be achieved and the player's in-training kadai to have the same id.
	/// </summary>
	public int SearchPlayerKadaiByTrainingKadai(KadaiSelectedForTraining kadaiSelect, bool checkInTraining)
	{
		if( this.playerKadaiListForSearch == null )
		{
			this.playerKadaiListForSearch = SingletonMono<KadaiProxy>.instance.GetPlayerKadaisAllWithSkills();
		}
		
		int cnt = this.playerKadaiListForSearch.Count;
		for( int i = 0; i < cnt; i++ )
		{
			if( this.playerKadaiListForSearch[i].player == null )
			{
				continue;
			}
			
			if( this.playerKadaiListForSearch[i].player.inventoryId == kadaiSelect.playerInvId )
			{
				if( kadaiSelect.kadaiSkill )
				{
					if( this.playerKadaiListForSearch[i].isSkill )
					{
						if( this.playerKadaiListForSearch[i].kadai.id == kadaiSelect.kadaiSkillId )
						{
							return (i);
						}
					}
				}
				else
				{
					KadaiProxy.PlayerKadai pkadai = this.playerKadaiListForSearch[i];
					
					if( checkInTraining )
					{
						if( ( pkadai.isAchieved == false ) && ( pkadai.kadaiId == kadaiSelect.kadaiId ) &&
						 	( pkadai.player.inTrainingKadai != null ) && ( pkadai.player.inTrainingKadai.id == kadaiSelect.kadaiId ) )
						{
							return (i);
						}
					}
					else
					{
						if( pkadai.kadaiId == kadaiSelect.kadaiId )
						{
							return (i);
						}
					}
				}
			}
		}
		
		return (-1);
	}
	
	/// <summary>
	/// Rebuilds SelectedChallengeKadaiList with at most one entry: it tries the strict in-training
	/// match first, then a plain kadaiId match. The entry's pre fields keep their defaults.
	/// </summary>
	public void ResumePlayerKadai(ChallengeStatusReport repo)
	{
		// ロード設定
		SelectedChallengeKadaiList = new List<ChallengeKadai>();
		
		// 訓練中Kadai選択
		KadaiSelectedForTraining kadaiSelect = repo.kadaiSelectedForTraining;
		int pkadaiIdx = SearchPlayerKadaiByTrainingKadai(kadaiSelect, true);
		if( pkadaiIdx < 0 )
		{
			pkadaiIdx = SearchPlayerKadaiByTrainingKadai(kadaiSelect, false);
		}
		if( pkadaiIdx >= 0 )
		{
			KadaiProxy.PlayerKadai pkadai = this.playerKadaiListForSearch[pkadaiIdx];
		
			ChallengeKadai cKadai = new ChallengeKadai();
			cKadai.playerKadai = pkadai;
			
			this.SelectedChallengeKadaiList.Add(cKadai);
		}
		
		// The cache is dropped only after pkadaiIdx has been used, because that index points into
		// it.
		this.ClearSearchPlayerKadai();
		
		// チャレンジストーリ再設定
		KadaiManager curKadaiManager = SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManager();
		List<ConfigChallengeStory> challengeStoryList = SingletonMono<KadaiProxy>.instance.GetChallengeStoryByManagerId(curKadaiManager.managerId);
		int challengeStoryCnt = challengeStoryList.Count;
		// Picks the story of the current kadai manager whose id equals repo.challengeId; when none
		// matches, selectedChallengeStory is left as it was.
		for( int i = 0; i < challengeStoryCnt; i++ )
		{
			if( challengeStoryList[i].id == repo.challengeId )
			{
				SingletonMono<MatchProxy>.instance.selectedChallengeStory = challengeStoryList[i];
				break;
			}
		}
	}
	
	/// <summary>
	/// Does nothing and returns false if a TrainingJuegoSceneManager already exists. Otherwise it
	/// sets a fixed stadium and lighting and passes the selected members' inventory ids, in list
	/// order, to the new scene manager. SelectedChallengeKadaiList must be non-null.
	/// </summary>
	public bool TrainingJuegoSteup()
	{
		if( SingletonMono<TrainingJuegoSceneManager>.instance != null )
		{
			return (false);
		}
		
		SingletonMono<JuegoMatch.MatchWork>.instance.stadiumType = JuegoMatch.StadiumType.BRITISH;
		SingletonMono<JuegoMatch.MatchWork>.instance.stdaiumLightingType = StadiumLightingType.SUNNY_1;
		
		List<int> joinPlayerInvIds = new List<int>();
		
		int memberCnt = SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList.Count;
		for( int i = 0; i < memberCnt; i++ )
		{
			KadaiProxy.PlayerKadai pkadai = SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[i].playerKadai;
			joinPlayerInvIds.Add( pkadai.player.inventoryId );
		}
		
		TrainingJuegoSceneManager.Create( null, joinPlayerInvIds );
		
		return (true);
	}
	
	public KadaiSelectedForTraining MakeKadaiSelectedForTrainingFromChallengeKadai(ChallengeKadai challengeKadai)
	{
		if( challengeKadai == null )
		{
			return null;
		}
		
		KadaiSelectedForTraining kadaiSelectedForTraining = new KadaiSelectedForTraining();
		
		// Non-skill entries get kadaiSkillId 0, which matches the above-0 test in
		// GetChallengeKadaiBySkillIdAndPlayerInvId, so the result finds the same entry again. Only
		// kadaiSkillId and playerInvId are set.
		if( challengeKadai.playerKadai.isSkill )
		{
			kadaiSelectedForTraining.kadaiSkillId = challengeKadai.playerKadai.kadai.id;
		}
		else
		{
			kadaiSelectedForTraining.kadaiSkillId = 0;
		}
		
		kadaiSelectedForTraining.playerInvId = challengeKadai.playerKadai.player.inventoryId;
		
		return( kadaiSelectedForTraining );
	}
	
	/// <summary>
	/// The two lookups are chained through turns.effectId; a missing turns or effect record gives
	/// null instead of partial info.
	/// </summary>
	public ChallengeSpecialInfo GetChallengeSpecialInfo(int id)
	{
		ChallengeSpecialInfo specialInfo = new ChallengeSpecialInfo();
		
		specialInfo.id = id;
		specialInfo.turns = GetConfigChallengeSpecialTurns(id);
		if( specialInfo.turns == null )
		{
			return null;
		}
		
		specialInfo.effect = GetConfigChallengeSpecialEffect(specialInfo.turns.effectId);
		if( specialInfo.effect == null )
		{
			return null;
		}
		
		return (specialInfo);
	}
	
	/// <summary>
	/// Linear search that returns the first record with that id, or null when the database, the
	/// system config or the list is missing. The next two methods work the same way.
	/// </summary>
	public ConfigChallengeSpecialTurns GetConfigChallengeSpecialTurns(int id)
	{
		ServerMasterDatabase db = ServerMasterData.GetDatabase();
		if( db == null )
		{
			return null;
		}
		
		if( (db.ConfigKadaiSystem != null) && (db.ConfigKadaiSystem.configChallengeSpecialTurns != null) )
		{
			int cnt = db.ConfigKadaiSystem.configChallengeSpecialTurns.Count;
			for( int i = 0; i < cnt; i++ )
			{
				if( db.ConfigKadaiSystem.configChallengeSpecialTurns[i].id == id )
				{
					return ( db.ConfigKadaiSystem.configChallengeSpecialTurns[i] );
				}
			}
		}
		
		return null;
	}
	
	public ConfigChallengeSpecialEffect GetConfigChallengeSpecialEffect(int effectId)
	{
		ServerMasterDatabase db = ServerMasterData.GetDatabase();
		if( db == null )
		{
			return null;
		}
		
		if( (db.ConfigKadaiSystem != null) && (db.ConfigKadaiSystem.configChallengeSpecialEffect != null) )
		{
			int cnt = db.ConfigKadaiSystem.configChallengeSpecialEffect.Count;
			for( int i = 0; i < cnt; i++ )
			{
				if( db.ConfigKadaiSystem.configChallengeSpecialEffect[i].id == effectId )
				{
					return ( db.ConfigKadaiSystem.configChallengeSpecialEffect[i] );
				}
			}
		}
		
		return null;
	}
	
	public ConfigTrainingSettings GetConfigTrainingSettings(int id)
	{
		ServerMasterDatabase db = ServerMasterData.GetDatabase();
		if( db == null )
		{
			return null;
		}
		
		if( (db.ConfigKadaiSystem != null) && (db.ConfigKadaiSystem.configTrainingSettings != null) )
		{
			int cnt = db.ConfigKadaiSystem.configTrainingSettings.Count;
			for( int i = 0; i < cnt; i++ )
			{
				if( db.ConfigKadaiSystem.configTrainingSettings[i].id == id )
				{
					return ( db.ConfigKadaiSystem.configTrainingSettings[i] );
				}
			}
		}
		
		return null;
	}
	
	public class ChallengeSpecialInfo
	{
		public int id;
		
		public ConfigChallengeSpecialTurns turns;
		public ConfigChallengeSpecialEffect effect;
	}
	
	// SpecialIcon反応
	public enum SpecialIconReaction
	{
		None = 0,
		Training,
		Rest,
		Day,
	}
	
	/// <summary>
	/// specialInfo and its effect must be non-null. The five stat effects map to Training, HP maps
	/// to Rest and DAY maps to Day; any other type gives None.
	/// </summary>
	static public SpecialIconReaction GetSpecialIconReaction(ChallengeSpecialInfo specialInfo)
	{
		switch (specialInfo.effect.effectType) {
		case ChallengeSpecialEffectType.SPD:
		case ChallengeSpecialEffectType.PAS:
		case ChallengeSpecialEffectType.SHO:
		case ChallengeSpecialEffectType.DEF:
		case ChallengeSpecialEffectType.STM:
			return( SpecialIconReaction.Training );
		case ChallengeSpecialEffectType.HP:
			return( SpecialIconReaction.Rest );
		case ChallengeSpecialEffectType.DAY:
			return( SpecialIconReaction.Day );
		}
		
		return( SpecialIconReaction.None );
	}
	
	public FOX3api.BoostActiveType[] prevSpecialButtonBoostActiveTypeList = null;
	
	/// <summary>
	/// Returns the first local player for whom IsChallengePlayer holds, or null; each check looks
	/// the player up again by inventory id.
	/// </summary>
	public Player GetCurrentChallengePlayer()
	{
		Player[] players = SingletonMono<PlayerProxy>.instance.GetLocalPlayers(false);
		int playersCnt = players.Length;
		for( int i = 0; i < playersCnt; i++ )
		{
			if( SingletonMono<ChallengeProxy>.instance.IsChallengePlayer(players[i].inventoryId) )
			{
				return( players[i] );
			}
		}
		
		return( null );
	}
	
	/// <summary>
	/// Rarity 1 to 5 maps to array index 0 to 4; example: rarity 3 with unique gives
	/// "Quest_UnlockUnique3". A rarity of 0 or less, or above 5, gives an empty string.
	/// </summary>
	public string GetKadaiIconSpriteName(int rarity, bool unique)
	{
		if( rarity <= 0 )
		{
			return( string.Empty );
		}
		
		string[] orderSpriteNames = { "Quest_UnlockOrder1", "Quest_UnlockOrder2", "Quest_UnlockOrder3", "Quest_UnlockOrder4", "Quest_UnlockOrder5" };
		string[] uniqueSpriteNames = { "Quest_UnlockUnique1", "Quest_UnlockUnique2", "Quest_UnlockUnique3", "Quest_UnlockUnique4", "Quest_UnlockUnique5" };
		
		if( unique )
		{
			int rareIdx = rarity - 1;
			if( rareIdx >= uniqueSpriteNames.Length )
			{
				return( string.Empty );
			}
			return (uniqueSpriteNames[rareIdx]);
		}
		
		int ioIdx = rarity - 1;
		if( ioIdx >= orderSpriteNames.Length )
		{
			return( string.Empty );
		}
		return ( orderSpriteNames[ioIdx] );
	}
	
}
