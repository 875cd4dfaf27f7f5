using System.Collections.Generic;
using FOX3api;
using Torravan;
using UnityEngine;

/// <summary>
/// Builds full Player records from the lighter player data of the API (config players, rewards,
/// presents, ranking captains) and keeps the players' "new" marks.
/// </summary>
public static class PlayerAPIUtility
{
	private const string SEEN_PLAYERS_KEY = "PlayerAPIUtility.SeenPlayers";

	/// <summary>
	/// A player of the config at the given rarity, its parameters taken from init toward max by
	/// the rarity's percentage.
	/// </summary>
	public static Player ConvertConfigPlayerToPlayer(ConfigPlayer configPlayer, int rarity)
	{
		var reward = new SceneShopGacha.GachaPlayerReward();
		reward.id = configPlayer.id;
		reward.rarity = rarity;
		Player player = GachaProxy.MakePlayer(reward);
		player.level = 1;
		player.baseParameters = PlayerExtensions.CloneStats(player.parameters);
		return player;
	}

	public static Player ConvertPlayerRewardToPlayer(PlayerReward reward)
	{
		var player = new Player();
		player.id = reward.playerId;
		player.level = reward.level;
		player.limitBreaks = reward.limitBreak;
		player.parameters = reward.parameters;
		player.baseParameters = reward.parameters;
		player.potentialRating = reward.potentialRating;
		player.rarity = reward.rarity;
		player.skillLevel = reward.skillLevel;
		return player;
	}

	public static Player ConvertSimplePlayerToPlayer(SimplePlayer simplePlayer)
	{
		ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(simplePlayer.id);
		Player player = ConvertConfigPlayerToPlayer(configPlayer, simplePlayer.rarity);
		player.level = simplePlayer.level;
		return player;
	}

	/// <summary>
	/// A player present: its item is a player item (whose type is the config player) or, with no
	/// item information, the config player itself.
	/// </summary>
	public static Player ConverPresentToPlayer(Present present)
	{
		ItemProxy.ItemInformation info = SingletonMono<ItemProxy>.instance.GetInformationById(present.itemId);
		ConfigPlayerItem playerItem = info == null ? null : info.configItem as ConfigPlayerItem;
		int playerId = playerItem != null ? playerItem.typeId : present.itemId;
		Player player;
		if (SingletonMono<PlayerProxy>.instance.IsConfigPlayer(playerId))
		{
			player = ConvertConfigPlayerToPlayer(SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(playerId), present.rarityId);
		}
		else
		{
			player = new Player();
			player.id = playerId;
			player.rarity = present.rarityId;
		}
		player.level = present.level;
		player.limitBreaks = present.breakLevel;
		player.skillLevel = present.skillLevel;
		player.boost = present.statsBoost;
		return player;
	}

	public static Player GetUsersPlayer(this Players players, int inventoryId)
	{
		Player player;
		players.playersByInventoryId.TryGetValue(inventoryId, out player);
		return player;
	}

	/// <summary>
	/// Raises the per-slot maximum (slots 0 to 4: param1 to param5) to the player's maxima.
	/// </summary>
	public static void SetSkillsMaxValues(ConfigPlayer configPlayer, Dictionary<int, int> skillsMaxValues)
	{
		int[] max = { configPlayer.param1Max, configPlayer.param2Max, configPlayer.param3Max, configPlayer.param4Max, configPlayer.param5Max };
		for (int i = 0; i < max.Length; i++)
		{
			skillsMaxValues[i] = Mathf.Max(skillsMaxValues[i], max[i]);
		}
	}

	private static HashSet<int> SeenPlayers()
	{
		var seen = new HashSet<int>();
		foreach (string s in PlayerPrefs.GetString(SEEN_PLAYERS_KEY, "").Split(','))
		{
			int id;
			if (int.TryParse(s, out id)) seen.Add(id);
		}
		return seen;
	}

	/// <summary>
	/// A player is new until its details have been looked at.
	/// </summary>
	public static bool IsNewPlayer(Player player)
	{
		return player.inventoryId > 0 && !SeenPlayers().Contains(player.inventoryId);
	}

	public static void SetPlayerAsNew(this Player player, bool isNew)
	{
		HashSet<int> seen = SeenPlayers();
		if (isNew) seen.Remove(player.inventoryId);
		else seen.Add(player.inventoryId);
		PlayerPrefs.SetString(SEEN_PLAYERS_KEY, string.Join(",", seen));
		PlayerPrefs.Save();
	}
}
