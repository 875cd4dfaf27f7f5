/*
 * Tracks the players chosen for transfer, estimates the training points the transfer yields, and
 * sends the transfer request. The selection comes from SetPlayersToTransfer, or
 * ExecuteSinglePlayerTransfer for one player; ExecuteTransfer sends only the inventory ids. On
 * success, bonusItems is stored, completedCallback runs, and the selection is reset. On failure, a
 * registered failedCallback is used once; otherwise an error dialog appears whose close returns to
 * the title scene. Warning checks cover high rarity, high-rarity kadai and deck membership.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using FOX3api;

public class TransferProxy : BaseProxy<TransferProxy> {
	
	/** 転生させよう!のリスト **/
	private FOX3api.Player[] playersToTransfer;
	/// <summary>
	/// ExecuteSinglePlayerTransfer replaces only these ids, leaving playersToTransfer as it was.
	/// </summary>
	private List<int> playersToTransferIds = new List<int>();
	
	/** 強化選手の転生結果 **/
	private List<int> bonusItems;
	
	public TransferProxy() {
	}
	
	
	// Use this for initialization
	void Start ()
	{
		var v = new HttpSendRequest.Options(1);
		this.httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, OnHttpFailed, v);
	}
	
	private void OnHttpSuccess(object param) {
		// ResetProxy does not clear bonusItems, so GetBonusItemsIds still returns them after the
		// reset below.
		this.bonusItems = ((PlayerTransferOutDto)param).bonusItems;
		
		if (this.completedCallback != null) {
			this.completedCallback(this.httpSendRequest.lastCommand, param as FOX3api.PlayerTransferOutDto);
		}
		
		// Resets after the callback so the callback can still read the selection.
		this.ResetProxy();
	}
	
	private void OnHttpFailed(HttpResponseError err)
	{
		
		if (this.failedCallback != null) {
			this.failedCallback (err);
			// Cleared after one use, so a later failure without a new callback shows the dialog
			// instead.
			this.failedCallback = null;
		}  else {
			// Only CUSTOM and IGNORE show a dialog; other handling values do nothing here.
			switch (err.handling) {
			case HttpResponseError.Handling.CUSTOM:
			case HttpResponseError.Handling.IGNORE:
				DialogOk.InitParam initParam = DialogOk.InitParam.Create(DialogOk.InitParam.defaultSize, LocalizationProxy.instance.GetKey("Common.ErrorTitle"), err.message, OnClickDialogButton, null, "Normal", null);
				DialogOk.Create(gameObject, initParam);
				break;
			}
		}
	}
	
	public void OnClickDialogButton(object param) 
	{
		Debug.Log("OnClickDialogButton:" + param);
		DialogBase.currentDialog.Close(DialogCloseCallback);
	}
	
	public void DialogCloseCallback(object param)
	{
		Torravan.SingletonMono<CommMarkPanel>.instance.SetDispForceOff(false);
		Torravan.SingletonMono<Torravan.SceneManager>.instance.ChangeScene(Torravan.SceneManager.SceneName.Title, true);
	}
	
	public int GetTotalTP() {
		int total = 0;
		ServerMasterDatabase db = ServerMasterData.GetDatabase();
		for (int i = 0; i < this.GetPlayersToTransfer().Length; i++) {
			FOX3api.Player transferPlayer = this.playersToTransfer[i];
			ConfigRarity configRarity = PlayerProxy.instance.GetConfigRarityForId(transferPlayer.rarity);
			ConfigTransferTrainingPoints transferItem = this.GetTransferItem(db, configRarity.stars);
			List<KadaiProxy.PlayerKadai> masteredKadais = KadaiProxy.instance.GetMasteredPlayerKadaisFromPlayer(transferPlayer);
			int kadaisBonus = this.GetKadaiBonusForPlayerKadais(masteredKadais);
			// Per player, (baseTP + level * bonusPerLv + kadaiBonus) times the event coefficient,
			// truncated per player. With baseTP 100, level 20, bonusPerLv 5 and a kadai bonus of
			// 50, that is 250 * 1.2 = 300.
			int toAdd = (int)((transferItem.baseTP + transferPlayer.level * transferItem.bonusPerLv + kadaisBonus) * this.GetTransferCoefficient());
			total += toAdd;
		}
		return total;
	}
	
	private int GetKadaiBonusForPlayerKadais(List<KadaiProxy.PlayerKadai> kadais) {
		int bonus = 0;
		ServerMasterDatabase db = ServerMasterData.GetDatabase();
		for (int i = 0; i < kadais.Count; i++) {
			for (int j = 0; j < db.ConfigTransfer.configTransferKadaiTrainingPoints.Count; j++) {
				// Each mastered kadai adds the bonus of the first entry matching its rarity, or
				// nothing if none matches.
				if (db.ConfigTransfer.configTransferKadaiTrainingPoints[j].raretyId == kadais[i].rarity) {
					bonus += db.ConfigTransfer.configTransferKadaiTrainingPoints[j].masterBonusTP;
					break;
				}
			}
		}
		return bonus;
	}
	
	private ConfigTransferTrainingPoints GetTransferItem(ServerMasterDatabase db, int rarity) {
		foreach (ConfigTransferTrainingPoints item in db.ConfigTransfer.configTransferTrainingPoints) {
			if (item.raretyLevel == rarity) {
				return item;
			}
		}
		return null;
	}
	
	private float GetTransferCoefficient() {
		List<ClientTransferEvent> eventList = EventProxy.instance.GetCachedEvents().events.transferEvents;
		// Only the first transfer event's coefficient is used; it is 1 when there are no events.
		return (eventList != null &&  eventList.Count > 0) ? eventList[0].coefficient : 1.0f;
	}
	
	protected override void DestroyProxy ()
	{
	}

	protected override void ResetProxy ()
	{
		this.playersToTransferIds = new List<int>();
		this.playersToTransfer = null;
	}
	
	/** プレイヤー詳細画面からの転生 **/
	public void ExecuteSinglePlayerTransfer(FOX3api.Player player) {
		this.playersToTransferIds = new List<int>();
		this.playersToTransferIds.Add(player.inventoryId);
		this.ExecuteTransfer();
	}
	
	public void ExecuteTransfer() {
		if (this.playersToTransferIds.Count <= 0) {
			return;
		}
		FOX3api.PlayerTransferInDto param = new FOX3api.PlayerTransferInDto();
		param.transferedPlayersInventoryId = this.playersToTransferIds;
		
		this.httpSendRequest.Send<FOX3api.PlayerTransferOutDto>(HttpCommand.player_transfer, param);
	}
	
	public void SetPlayersToTransfer(FOX3api.Player[] players) {
		this.playersToTransfer = players;
		this.playersToTransferIds = new List<int>();
		foreach (FOX3api.Player player in players) {
			this.playersToTransferIds.Add(player.inventoryId);
		}
	}
	
	public FOX3api.Player[] GetPlayersToTransfer() {
		if (this.playersToTransfer == null) {
			this.playersToTransfer = new FOX3api.Player[0];
		}
		return this.playersToTransfer;
	}
	
	public bool IsLocalPlayerTransferrable(FOX3api.Player player) {
		// Checks only the current deck, whereas HasDeckPlayer checks every deck.
		return !DeckProxy.instance.IsPlayerInCurrentDeck(player);
	}
	
	public bool HasRelevantPlayers() {
		FOX3api.Player[] players = GetPlayersToTransfer();
		bool returnVal = false;
		for (int i = 0; i < players.Length; i++) {
			FOX3api.ConfigRarity pr =  PlayerProxy.instance.GetConfigRarityForId(players[i].rarity);
			bool isCoach = PlayerProxy.isPlayerCoach(PlayerProxy.instance.GetPlayerByConfigId(players[i].id));
			// Coaches need strictly more stars than the warning level, while other players need at
			// least that many.
			bool coachOrNormal = isCoach ? pr.stars > PlayerProxy.WARNING_RARITY_LEVEL : pr.stars >= PlayerProxy.WARNING_RARITY_LEVEL;
			if (coachOrNormal) {
				returnVal = true;
				break;
			}
		}
		return returnVal;
	}
	
	public bool HasHighRarityKadai() {
		FOX3api.Player[] players = GetPlayersToTransfer();
		for (int i = 0; i < players.Length; i++) {
			if (PlayerProxy.instance.PlayerHasRarityKadai(players[i], EvolutionProxy.WARNING_KADAI_RARITY_LEVEL)) {
				return true;
			}
		}
		return false;
	}
	
	public bool HasDeckPlayer() {
		List<int> invIds = this.GetPlayerInventories();
		FOX3api.Player[] deckPlayers = PlayerProxy.instance.GetLocalPlayersInDecks();
		for (int i = 0; i < deckPlayers.Length; i++) {
			if (invIds.Contains(deckPlayers[i].inventoryId)) {
				return true;
			}
		}
		return false;
	}
	
	private List<int> GetPlayerInventories() {
		List<int> invIds = new List<int>();
		FOX3api.Player[] players = this.GetPlayersToTransfer();
		for (int i = 0; i < players.Length; i++) {
			invIds.Add(players[i].inventoryId);
		}
		return invIds;
	}
	
	public void ResetPlayersList() {
		this.ResetProxy();
	}
	
	public List<int> GetBonusItemsIds() {
		return this.bonusItems;
	}
}
