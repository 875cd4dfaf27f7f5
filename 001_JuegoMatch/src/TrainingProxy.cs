/*
 * Prepares and sends player training requests, and computes client-side predictions of their
 * outcome for display. SetTrainingPlayer must run first: on its first call it builds the level and
 * rarity-bonus lookup tables, then it snapshots the target's experience, level, stats and
 * normalized progress. Partners are set separately. TrainPlayer sends either a preview or a real
 * training command, and for real training it records the deck rating beforehand. OnHttpSuccess
 * stores the static result and the rating change before invoking completedCallback. The
 * experience, level and normalization helpers read those tables and trainingPlayer, so they depend
 * on that setup order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Player = FOX3api.Player;

public class TrainingProxy : BaseProxy<TrainingProxy>
{
	/// <summary>
	/// -1 means no target is selected. CanDoTraining requires a value above -1, and ResetProxy
	/// restores -1.
	/// </summary>
	private int trainedPlayerInventoryId = -1;
	private List<int> partnerInventories = new List<int>();
	/// <summary>
	/// Static, so it is shared by every instance. ResetProxy does not clear it, so it keeps the
	/// last real training's value.
	/// </summary>
	private static int lastTrainedMyDeckPotentialRatingIncrese;
	
	/// <summary>
	/// Set only by a successful real (non-preview) training and cleared on any failure or reset.
	/// GetLastTrainedPlayer, GetNormalizedPlayerExperience and IsMaxExperience dereference it
	/// without a null check.
	/// </summary>
	private static FOX3api.PlayerTrainingOutDto lastTrainedResult = null;
	
	//前経験値、前レベル
	private int prevExperience;
	private int prevLevel;
	//正規化した前経験値
	private float normalizedPrevExperience;
	
	// MyDeckのレーティングを保存
	private int beforeMyDeckRating;
	private int afterMyDeckRating;
	
	//プレイヤー利用出来ておかしくならないように
	private bool hasPlayerInDeck = false;
	
	//訓練直前のプレイヤー統計
	private FOX3api.PlayerStats beforeStats = null;
	//訓練をプレビュー(結果画面を使って表示)したい時に設定する
	private bool showTrainedPlayerImmediately;
	
	/// <summary>
	/// Keyed by the string rarity + "_" + level, so rarity 3 at level 10 is stored under "3_10".
	/// Filled lazily by SetTrainingPlayer.
	/// </summary>
	private Dictionary<string, FOX3api.ConfigCardLevelsPerRarity> configLevelsPerRarity = null;
	private Dictionary<int, FOX3api.ConfigTrainingRarityBonus> configBonusByRarity = null;
	/// <summary>
	/// Highest rarity found while filling configLevelsPerRarity.
	/// </summary>
	private int maxRarity = 0;
	public FOX3api.Player trainingPlayer = null;
	
	
	
	public FOX3api.PlayerStats BeforeStats { get { return this.beforeStats; } } 
	
	public TrainingProxy() {
	}
	
	public int TrainedPlayerInventoryId { get { return this.trainedPlayerInventoryId; } }
	public bool ShowTrainedPlayerImmediately { get { return this.showTrainedPlayerImmediately; } set { this.showTrainedPlayerImmediately = value; } }
	public int LastTrainedMyDeckPotentialRatingIncrese { get { return TrainingProxy.lastTrainedMyDeckPotentialRatingIncrese; } }
	
	// Use this for initialization
	void Start ()
	{
		var v = new HttpSendRequest.Options(1);
		// Routes every response for this proxy through OnHttpSuccess or OnHttpFailed, which
		// forward to completedCallback or failedCallback.
		this.httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, OnHttpFailed, v);
	}
	
	public void SetTrainingPlayerId(int playerInventoryId) {
		this.trainedPlayerInventoryId = playerInventoryId;
	}
	
	public void SetTrainingPlayer(int playerInventoryId) {
		// Both tables are built only once, on the first call; later calls reuse them as they are.
		if (this.configLevelsPerRarity == null) {
			ServerMasterDatabase db = ServerMasterData.GetDatabase();
			this.configLevelsPerRarity = new Dictionary<string, FOX3api.ConfigCardLevelsPerRarity>();
			db.ConfigCardTable.configCardLevelsPerRarity.ForEach(delegate(FOX3api.ConfigCardLevelsPerRarity obj) {
				this.configLevelsPerRarity[obj.rarity + "_" + obj.level] = obj;
				if (obj.rarity > this.maxRarity) {
					this.maxRarity = obj.rarity;
				}
			});
			
			this.configBonusByRarity = new Dictionary<int, FOX3api.ConfigTrainingRarityBonus>();
			db.ConfigTraining.configTrainingRarityBonus.ForEach(delegate(FOX3api.ConfigTrainingRarityBonus obj) {
				this.configBonusByRarity[obj.rarity] = obj;
			});
		}
		
		
		// The id must be stored before GetLocalPlayer reads it. The snapshots below are taken
		// before any training so the result screen can compare before and after.
		this.SetTrainingPlayerId(playerInventoryId);
		this.trainingPlayer = PlayerProxy.instance.GetLocalPlayer(this.trainedPlayerInventoryId);
		this.prevExperience = this.trainingPlayer.experience;
		this.prevLevel = this.trainingPlayer.level;
		this.beforeStats = this.trainingPlayer.parameters.CloneStats();
		// Runs last because it needs both the lookup table and trainingPlayer to be set.
		this.normalizedPrevExperience = this.GetNormalizedExperienceForLevel(this.prevLevel, this.prevExperience);
	}
	
	public void SetTrainingPlayerAndShowImmediately(int playerInventoryId) {
		this.ShowTrainedPlayerImmediately = true;
		this.SetTrainingPlayer(playerInventoryId);
	}
	
	public void SetTrainingPartners(List<int> partnersIds) {
		// Keeps the caller's list reference rather than a copy, so ResetProxy's Clear empties the
		// caller's list too.
		this.partnerInventories = partnersIds;
	}
	public List<int> GetTrainingPartners() {
		return this.partnerInventories;
	}
	
	/// <summary>
	/// Does nothing without a target. A preview uses a separate command and skips the deck rating
	/// snapshot, so only real training updates the rating increase.
	/// </summary>
	public void TrainPlayer(bool isPreview = false) {
		if (this.trainingPlayer == null) {
			return;
		}
		FOX3api.PlayerTrainingInDto param = new FOX3api.PlayerTrainingInDto();
		param.isTutorial = TutorialProxy.instance.IsInTutorial;
		param.trainedPlayerInventoryId = this.trainedPlayerInventoryId;
		param.usedPlayersInventoryId = this.partnerInventories;
		// Recomputed before sending so HasPartnersInDecks reflects the partners at the time of the
		// request.
		CheckPlayersInDeck();
		HttpCommand commandId = isPreview ?  HttpCommand.player_training_preview : HttpCommand.player_training;
		if (!isPreview) {
			FOX3api.Deck myDeck = Torravan.SingletonMono<DeckProxy>.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
			this.beforeMyDeckRating = DeckProxy.instance.GetDeckPotentialRating(myDeck);
		}
		this.httpSendRequest.Send<FOX3api.PlayerTrainingOutDto>(commandId, param);
	}
	
	private void OnHttpSuccess(object param) {
		Debug.Log("TrainingSuccess:OnHttpSuccess");
		FOX3api.PlayerTrainingOutDto proxyResponseData = null;
		switch (this.httpSendRequest.lastCommand) {
			case HttpCommand.player_training:
				proxyResponseData = param as FOX3api.PlayerTrainingOutDto;
				lastTrainedResult = param as FOX3api.PlayerTrainingOutDto;
				// Replaces the local target with the server's trained player, so later getters see
				// its updated level and experience.
				this.trainingPlayer = lastTrainedResult.trainedPlayer;
			
				FOX3api.Deck myDeck = Torravan.SingletonMono<DeckProxy>.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
				this.afterMyDeckRating = DeckProxy.instance.GetDeckPotentialRating(myDeck);
				// The rating read now minus the one recorded in TrainPlayer, e.g. 1540 - 1500 =
				// 40.
				lastTrainedMyDeckPotentialRatingIncrese = this.afterMyDeckRating - this.beforeMyDeckRating;
			break;
			case HttpCommand.player_training_preview:
				proxyResponseData = param as FOX3api.PlayerTrainingOutDto;
				// A preview response without trainedPlayer falls back to the current target, so
				// the callback still receives a player.
				proxyResponseData.trainedPlayer = proxyResponseData.trainedPlayer == null ? this.trainingPlayer : proxyResponseData.trainedPlayer;
			break;
		}
		if(this.completedCallback != null)
		{
			this.completedCallback(this.httpSendRequest.lastCommand, proxyResponseData);
		}
	}
	
	private void OnHttpFailed(HttpResponseError err)
	{
		Debug.Log("TrainingFailed:OnHttpFailed");
		switch (this.httpSendRequest.lastCommand) {
			case HttpCommand.player_training:
				Torravan.DebugUtils.Log("player_training", Torravan.DebugUtils.Hockey.SEND_NEVER);
			break;
		}
		err.Log();
		// Cleared so a stale result is not read after a failure.
		TrainingProxy.lastTrainedResult = null;
		if(this.failedCallback != null)
		{
			this.failedCallback (err);
		}
	}
	
	public FOX3api.PlayerTrainingOutDto GetLastResult() {
		return TrainingProxy.lastTrainedResult;
	}
	
	public FOX3api.Player GetLastTrainedPlayer() {
		return TrainingProxy.lastTrainedResult.trainedPlayer;
	}
	
	/// <summary>
	/// Experience granted by one partner. A non-coach-item partner gets a base value from its own
	/// rarity and level (or its coach value), multiplied by a same-position coefficient and
	/// floored.
	/// </summary>
	private int GetAcquirableExperienceForPlayer(int inventoryId) {
		if (this.trainingPlayer == null) {
			return 0;
		}
		
		float acquirableExperience = 0;
		Player usedPlayer = PlayerProxy.instance.GetLocalPlayer(inventoryId);
		FOX3api.ConfigPlayer trainedConfigPlayer = PlayerProxy.instance.GetPlayerByConfigId(this.trainingPlayer.id);
		FOX3api.ConfigPlayer configPlayer = PlayerProxy.instance.GetPlayerByConfigId(usedPlayer.id);
		
		// A COACH_PLAYER partner grants exactly the experience the target still needs to reach
		// its max level, or 0 once the target is already at max level; rarity bonus, position and
		// floor are skipped.
		if (configPlayer.playerItemType == FOX3api.ConfigPlayerItemType.COACH_PLAYER) {
			int maxLevel = this.GetMaxLevelForRarity(this.trainingPlayer.rarity);
			if (this.trainingPlayer.level >= maxLevel) {
				return 0;
			} else {
				return this.GetMaxExperienceForRarityAndLevel(this.trainingPlayer.rarity, maxLevel) - this.trainingPlayer.experience;
			}
		} else {
			int minXp = this.configBonusByRarity[usedPlayer.rarity].minXp;
			int maxXp = this.configBonusByRarity[usedPlayer.rarity].maxXp;
			float usedPlayerMaxLevel = this.GetMaxLevelForRarity(usedPlayer.rarity);
			// Linear between minXp and maxXp across the partner's level range. With minXp 100,
			// maxXp 500 and level 5 of max 9: 100 + 400 * (4 / 8) = 300. The float max level keeps
			// the division fractional.
			float baseExperience = (float)Math.Floor((double)(minXp + (maxXp - minXp) * ((usedPlayer.level - 1) / (usedPlayerMaxLevel - 1f))));
			if (PlayerProxy.isPlayerCoach(configPlayer)) {
				// Coach partners replace the interpolated value with their rarity's coachXp, or 0
				// if the rarity has no bonus entry.
				baseExperience = this.GetCoachExperienceForRarity(usedPlayer.rarity);
			}
			
			Dictionary<int, List<int>> positionsMapping = PlayerProxy.instance.GetGroupsAndSubGroupsMap();
			float positionCoefficient = 1f;
			ServerMasterDatabase db = ServerMasterData.GetDatabase();
			// The first group containing both players' primary positions sets the coefficient. If
			// no group holds both, it stays 1.
			foreach(KeyValuePair<int, List<int>> pair in positionsMapping) {
				if (pair.Value.Contains(trainedConfigPlayer.position1)) {
					if (pair.Value.Contains(configPlayer.position1)) {
						positionCoefficient = db.ConfigTraining.configTrainingBase.xpCoefficientBySamePosition;
						break;
					}
				}
			}
			acquirableExperience = baseExperience * positionCoefficient;
		}
		
		return (int)Math.Floor((double)(acquirableExperience));
	}
	
	public int GetTotalAcquirableExperience() {
		float acquirableExperience = 0;
		for (int i = 0, n = this.partnerInventories.Count; i < n; i++) {
			acquirableExperience += this.GetAcquirableExperienceForPlayer(this.partnerInventories[i]);
		}
		// The event coefficient applies to the summed total, then the cast truncates. For example,
		// 300 + 200 = 500, and 500 * 1.5 = 750.
		acquirableExperience *= EventProxy.instance.GetEventsExpCoefficient();
		return (int)acquirableExperience;
	}
	
	private int GetCoachExperienceForRarity(int rarity) {
		if (this.configBonusByRarity.ContainsKey(rarity)) {
			return this.configBonusByRarity[rarity].coachXp;
		}
		return 0;
	}
	
	public int GetTrainingCost() {
		if (this.trainingPlayer == null) {
			return 0;
		}
		ServerMasterDatabase db = ServerMasterData.GetDatabase();
		float cost = 0;
		// baseCost is the target's level times the TP coefficient, rounded. With level 10 and
		// coefficient 1.5 that is 15; then 3 partners at a rarity coefficient of 1.2 give 54,
		// which is scaled by the event coefficient.
		int baseCost = (int)Math.Round((double)(this.trainingPlayer.level * db.ConfigTraining.configTrainingBase.tpCoefficientByLevel));
		float rarityCoeff = 1f;
		// The last entry matching the target's rarity wins. If none matches, the coefficient stays
		// 1.
		db.ConfigTraining.configTrainingRarityBonus.ForEach(delegate(FOX3api.ConfigTrainingRarityBonus obj) {
			if (obj.rarity == this.trainingPlayer.rarity) {
				rarityCoeff = obj.tpExtraCoefficient;
			}
		});
		cost += baseCost * this.partnerInventories.Count * rarityCoeff; 
		cost *= EventProxy.instance.GetEventsTpCoefficient(FOX3api.ConfigTrainingEventType.NORMAL);
		return Mathf.RoundToInt(cost);
	}
	
	/* 事前にチェック */
	public bool CanDoTraining() {
		// Requires a selected target, at least one partner, and enough training points for the
		// current cost.
		return this.trainedPlayerInventoryId > -1
			&& this.partnerInventories.Count > 0
			&& UserProxy.instance.GetLocalTrainingPoints() >= (this.GetTrainingCost());//TP足りない
	}
	
	public void CleanProxy() {
		this.ResetProxy();
	}
	
	public int GetPrevExperience() {
		return this.prevExperience;
	}
	
	public int GetPrevLevel() {
		return this.prevLevel;
	}
	
	/// <summary>
	/// Progress between this level's threshold and the next, clamped to 0..1. With thresholds 200
	/// and 300, experience 250 gives 0.5. At max level it uses the previous-to-max band unclamped.
	/// It always uses trainingPlayer's rarity, whatever player the arguments come from.
	/// </summary>
	public float GetNormalizedExperienceForLevel(int level, int experience) {
		int nextLevel = level + 1;
		if (level == this.GetMaxLevelForRarity(trainingPlayer.rarity)) {
			nextLevel = level - 1;
			float min = this.configLevelsPerRarity[this.trainingPlayer.rarity + "_" + nextLevel].experience;
			float max = this.configLevelsPerRarity[this.trainingPlayer.rarity + "_" + level].experience;
			return ((experience - min)/(max-min));
		} else {
			float min = this.configLevelsPerRarity[this.trainingPlayer.rarity + "_" + level].experience;
			float max = this.configLevelsPerRarity[this.trainingPlayer.rarity + "_" + nextLevel].experience;
			return Math.Min(Math.Max((experience - min)/(max-min), 0f), 1f);
		}
		
	}
	
	public float GetNormalizedPrevExperience() {
		return this.normalizedPrevExperience;
	}
	
	public float GetNormalizedPlayerExperience() {
		FOX3api.Player player = lastTrainedResult.trainedPlayer;
		return this.GetNormalizedExperienceForLevel(player.level, player.experience);
	}
	
	private int GetMaxLevelForRarity(int rarityId) {
		return PlayerProxy.instance.GetConfigRarityForId (rarityId).maxLevel;
	}
	
	public bool IsMaxExperience() {
		// Compares experience with the threshold stored under the player's own level key.
		int experience = this.configLevelsPerRarity[lastTrainedResult.trainedPlayer.rarity + "_" + lastTrainedResult.trainedPlayer.level].experience;
		return lastTrainedResult.trainedPlayer.experience >= experience;
	}
	
	public int GetMaxLevelExperienceForPlayer(FOX3api.Player player) {
		return GetMaxExperienceForRarityAndLevel(player.rarity, player.level);
	}
	
	public int GetMaxExperienceForRarityAndLevel(int rarity, int level) {
		int maxLevel = this.GetMaxLevelForRarity(rarity);
		// Returns the threshold of level + 1 capped at maxLevel. With max level 50, level 49 and
		// level 50 both return the level-50 threshold.
		int nextLevel = System.Math.Min(maxLevel, level + 1);
		
		return this.configLevelsPerRarity[rarity + "_" + nextLevel].experience;
	}
	
	public int GetLevelForExperienceAndRarity(int rarity, int exp) {
		int maxLevel = this.GetMaxLevelForRarity(rarity);
		
		// Experience at or above the max-level threshold caps at maxLevel; otherwise the first level
		// whose next-level threshold exceeds exp is returned.
		if (GetMaxExperienceForRarityAndLevel(rarity, maxLevel) <= exp) {
			return maxLevel;
		}
		
		// Thresholds level2 = 100 and level3 = 250 with exp 120: level 1 checks 100, which is not
		// above 120; level 2 checks 250, so it returns 2.
		for (int level = 1; level <= maxLevel; level++) {
			int levelExp = this.GetMaxExperienceForRarityAndLevel(rarity, level);
			if (levelExp > exp) {
				return level;
			}
		}
		// Reached only when no level qualifies.
		return 0; 
	}
	
	public bool HasHighRarityPartners() {
		FOX3api.Player[] partners =  PlayerProxy.instance.GetLocalPlayersWithInventoryIds(this.partnerInventories);
		for (int i = 0; i < partners.Length; i++) {
			FOX3api.ConfigRarity confirRarity = PlayerProxy.instance.GetConfigRarityForId(partners[i].rarity);
			if (confirRarity.stars >= PlayerProxy.WARNING_RARITY_LEVEL) {
				return true;
			}
		}
		return false;
	}
	
	public bool HasHighRarityKadaiPartners() {
		FOX3api.Player[] partners =  PlayerProxy.instance.GetLocalPlayersWithInventoryIds(this.partnerInventories);
		for (int i = 0; i < partners.Length; i++) {
			if (PlayerProxy.instance.PlayerHasRarityKadai(partners[i], EvolutionProxy.WARNING_KADAI_RARITY_LEVEL)) {
				return true;
			}
		}
		return false;
	}
	
	
	#region DECK_PLAYERS
	private void CheckPlayersInDeck() {
		// The flag is reset, then set if any partner's inventory id belongs to a player in any
		// deck. The scan does not stop early.
		FOX3api.Player[] players = PlayerProxy.instance.GetLocalPlayersInDecks();
		hasPlayerInDeck = false;
		for(int index = 0; index < players.Length; index++) {
			if(partnerInventories.Contains(players[index].inventoryId)) {
				hasPlayerInDeck = true;
			}
		}
	}
	
	public bool HasPartnersInDecks() {
		return hasPlayerInDeck;
	}
	#endregion DECK_PLAYERS
	
	
	/// <summary>
	/// Builds a new map on each call. During the tutorial, every player except the tutorial gacha
	/// player is disabled. Afterwards only coaches and max-level players are.
	/// </summary>
	public Dictionary<int, FOX3api.Player> BasePlayersToBeDisabled() {
		Dictionary<int, FOX3api.Player> playersDict = new Dictionary<int, FOX3api.Player>();
		FOX3api.Player[] players = PlayerProxy.instance.GetLocalPlayers(true);
		PlayerProxy playerProxy = PlayerProxy.instance;
		
		if (!TutorialProxy.instance.IsTutorialFinished) {
			int tutorialPlayerId = TutorialProxy.instance.TutorialGachaPlayerInventoryId;
			for (int i = 0; i < players.Length; i++) {
				FOX3api.Player player = players[i];
				if (player.inventoryId != tutorialPlayerId) {
					playersDict.Add(player.inventoryId, player);
				}
			}
		} else {
			for (int i = 0, n = players.Length; i < n; i++) {
				FOX3api.Player player = players[i];
				bool isCoach = playerProxy.isPlayerCoach(player.id);
				if (isCoach || playerProxy.IsMaxLevelPlayer(player)) {
					playersDict.Add(player.inventoryId, player);
				} 
			}
		}
		
		return playersDict;
	}


	public bool IsLocalPlayerTrainable(FOX3api.Player player) {
		// Rebuilds the whole disabled map on each call.
		return !BasePlayersToBeDisabled().ContainsKey(player.inventoryId);
	}
	

	protected override void DestroyProxy ()
	{
	}
	
	/// <summary>
	/// Does not reset ShowTrainedPlayerImmediately, the snapshots, or the static rating increase.
	/// </summary>
	protected override void ResetProxy ()
	{
		SetTrainingPlayerId(-1);
		partnerInventories.Clear();
		trainingPlayer = null;
		TrainingProxy.lastTrainedResult = null;
	}
}
