/*
 * Tracks one card being trained and the list of material cards used for it. It works out the
 * training-point cost, checks whether training can go ahead, sends the player_evolve request and
 * keeps the result. SetEvolutionPlayer and SetEvolutionPartners fill in the state, then
 * CanPlayerEvolve checks it, and then ExecuteEvolution sends it. Start must have run first,
 * because it creates httpSendRequest. OnHttpSuccess replaces trainedPlayer with the card the
 * server returns, records whether training succeeded, and forwards the response to
 * completedCallback. CleanProxy is the only member that clears this state, since ResetProxy and
 * DestroyProxy are empty.
 */
using System.Collections.Generic;
using Torravan;
using FOX3api;
using UnityEngine;

/// <summary>
/// 育成畫面的Proxy
/// </summary>
public class EvolutionProxy : BaseProxy<EvolutionProxy>
{
	public static int WARNING_KADAI_RARITY_LEVEL = 3; //卡片彙整及結果畫面呈現警告文字的稀有度等級
	public Player trainedPlayer;
	
	/// <summary>
	/// Raw response of the last player_evolve call. It is null before the first success and again
	/// after CleanProxy.
	/// </summary>
	private object lastResult;
	
	private bool evolutionSuccess;
	
	/// <summary>
	/// SetEvolutionPartners stores the caller's list by reference, so Clear in CleanProxy also
	/// empties that caller's list.
	/// </summary>
	private List<Player> playerMaterialIds = new List<Player>();
	
	public bool EvolutionSuccess
	{
		get { return evolutionSuccess;}
	}
	
	private void Start ()
	{
		// Passes no option flags, unlike FriendProxy, which passes HIDE_SPINNER.
		HttpSendRequest.Options httpPlayerOptions = new HttpSendRequest.Options(0);
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(),
												 new HttpSendRequest.SuccessCallback (OnHttpSuccess),
												 new HttpSendRequest.FailedCallback (DefaultOnHttpFailed),
												 httpPlayerOptions);
	}
	
	//------------------------------------------------------
	// SET
	//------------------------------------------------------
	
	/// <summary>
	/// 設置進行育成的玩家卡
	/// </summary>
	public void SetEvolutionPlayer(Player player)
	{
		trainedPlayer = player;
	}
	
	
	/// <summary>
	/// API回呼
	/// </summary>
	private void OnHttpSuccess (object param)
	{
		// Only player_evolve updates state here, but completedCallback is invoked for every
		// command.
		HttpCommand cmd = httpSendRequest.lastCommand;
		switch(cmd)
		{
			case HttpCommand.player_evolve:
				lastResult = param;
				// The card is swapped for the server's copy, so later cost and requirement checks
				// use its updated rarity.
				trainedPlayer = (param as PlayerEvolutionOutDto).trainedPlayer;
				evolutionSuccess = (param as PlayerEvolutionOutDto).success;
				break;
		}
		
		// Callbackの呼び出し
		if(completedCallback != null)
		{
			completedCallback(httpSendRequest.lastCommand, (param as PlayerEvolutionOutDto));
		}
	}
	
	/// <summary>
	/// 設置用來進行育成的玩家卡的清單
	/// </summary>
	public void SetEvolutionPartners(List<Player> materialIds)
	{
		playerMaterialIds = materialIds;
	}
	
	/// <summary>
	/// 執行育成動作的API
	/// </summary>
	public void ExecuteEvolution()
	{
		PlayerTrainingInDto inDto = new PlayerTrainingInDto ();
		// The tutorial flag is read when the request is sent, not when the card is chosen.
		inDto.isTutorial = SingletonMono<TutorialProxy>.instance.IsInTutorial;
		inDto.trainedPlayerInventoryId = trainedPlayer.inventoryId;
		List<int> inventoryIds = GetPlayerMaterialIds ();
		inDto.usedPlayersInventoryId = inventoryIds;
		httpSendRequest.Send<PlayerEvolutionOutDto> (HttpCommand.player_evolve, inDto);
	}
	
	/// <summary>
	/// 取得執行育成的花費
	/// </summary>
	/// <returns>花費的TP</returns>
	public int GetEvolutionCost()
	{
		// With no card the cost is 0, so IsTPEnough returns true, but CanPlayerEvolve still fails
		// because hasMaterials stays false.
		if(trainedPlayer == null )
		{
			return 0;
		}
		
		// 育成に掛かるコスト
		float evolutionCostRate = 1.0f;
		// 現在育成コスト変更が適用されているかを確認
		ConfigRarity configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId (trainedPlayer.rarity);
		// Only the first EvolutionCost event counts. A missing event list leaves the rate at 1.0.
		List<ClientTrainingEvent> trainingEvents = SingletonMono<EventProxy>.instance.GetCachedEvents().events.trainingEvents;
		if(trainingEvents == null )
		{
			trainingEvents = new List<ClientTrainingEvent>();
		}
		for(int i = 0; i < trainingEvents.Count ; i++)
		{
			if(trainingEvents[i].eventType == ConfigTrainingEventType.EvolutionCost)
			{
				evolutionCostRate = trainingEvents[i].coefficient;
				break;
			}
		}
		
		ServerMasterDatabase metaDatabase = ServerMasterData.GetDatabase ();
		// Cost is the ceiling of evolutionBaseValue × maxLevel × rate. For example, 1.5 × 35 × 0.5
		// gives 26.25, which rounds up to 27 TP.
		for(int i = 0; i < metaDatabase.ConfigTraining.configTrainingRarityBonus.Count ; i++)
		{
			ConfigTrainingRarityBonus bonus = metaDatabase.ConfigTraining.configTrainingRarityBonus[i];
			if(bonus.rarity == trainedPlayer.rarity)
			{
				// 育成時消費されるTPの計算
				return Mathf.CeilToInt( bonus.evolutionBaseValue * configRarity.maxLevel * evolutionCostRate);
			}
		}
		
		// A rarity with no bonus row costs 0 TP.
		return 0;
	}
	
	/// <summary>
	/// 取得最後的回復結果
	/// </summary>
	/// <returns>
	/// 最後的回復結果
	/// </returns>
	/// <typeparam name='T'>
	/// 要轉換成的類型
	/// </typeparam>
	public T GetLastResult<T>() where T : BaseDto
	{
		return (T)lastResult;
	}
	
	
	/// <summary>
	/// 玩家卡是否可以進行育成
	/// </summary>
	/// <returns>
	/// 是否可以育成
	/// </returns>
	public bool CanPlayerEvolve()
	{
		bool hasMaterials = false;
		
		if(trainedPlayer != null)
		{
			ConfigRarity configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId (trainedPlayer.rarity);
			
			// The count must match exactly, so both too few and too many materials fail.
			hasMaterials = (configRarity.reqNumForEvolution == playerMaterialIds.Count);
		}
		
		// Because && short-circuits, the TP check and cost lookup only run when the material count
		// matches.
		return hasMaterials && IsTPEnough ();
	}
	
	/// <summary>
	/// 取得所擁有的TP是否足夠來進行此次育成
	/// </summary>
	/// <returns>
	/// 是否足夠
	/// </returns>
	public bool IsTPEnough()
	{
		return SingletonMono<UserProxy>.instance.GetLocalTrainingPoints() >= GetEvolutionCost ();
	}
	
	/// <summary>
	/// 玩家卡片套包中是否有要進行育成的玩家卡
	/// </summary>
	/// <returns>
	/// 是否有
	/// </returns>
	public bool HasDeckPlayer()
	{
		// Returns true as soon as any material is found in a deck. An empty material list always
		// returns false.
		Player[] playersInDecks = SingletonMono<PlayerProxy>.instance.GetLocalPlayersInDecks();
		List<int> inventoryIds = GetPlayerMaterialIds();
		for(int i=0;i<playersInDecks.Length;i++)
		{
			if(inventoryIds.Contains(playersInDecks[i].inventoryId))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// 取得分解成的玩家卡ID
	/// </summary>
	/// <returns>
	/// 玩家卡ID
	/// </returns>
	private List<int> GetPlayerMaterialIds()
	{
		List<int> inventoryIds = new List<int>();
		
		// Ids keep the same order as the material list.
		playerMaterialIds.ForEach(obj =>
			{
				inventoryIds.Add(obj.inventoryId);
			});
		
		return inventoryIds;
	}
	
	protected override void DestroyProxy ()
	{
		
	}
	
	public void CleanProxy()
	{
		trainedPlayer = null;
		lastResult = null;
		playerMaterialIds.Clear ();
		evolutionSuccess = false;
	}
	
	protected override void ResetProxy ()
	{
		
	}
}
