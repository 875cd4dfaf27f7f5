/*
 * Builds minimal master data directly into a ServerMasterDatabase and makes players and a deck for
 * tests. Cards replaces the card, training, player, game and formation tables as whole objects.
 * Player builds a card whose experience matches the level table, and Own hands players to a user
 * and sets deck 1 as current.
 */
using System.Collections.Generic;
using System.Linq;
using FOX3api;

// Small master data built with the game's Config classes: two rarities (max level 11 and 21, level
// n needs 100*(n-1) xp), three players (positions 1 and 2 share a group, 5 is in another).
public static class Fixtures
{
	public static void Cards(ServerMasterDatabase db)
	{
		var levels = new List<ConfigCardLevelsPerRarity>();
		// 11 + 21 = 32 level rows; level 1 needs 0 xp and level 21 needs 2000.
		foreach (var (rarity, max) in new[] { (1, 11), (2, 21) })
			levels.AddRange(Enumerable.Range(1, max).Select(l => new ConfigCardLevelsPerRarity { rarity = rarity, level = l, experience = 100 * (l - 1) }));
		db.ConfigCardTable = new ConfigCardTable
		{
			configCardLevelsPerRarity = levels,
			configGrowthType = new List<ConfigGrowthType>(),
			configRarity = new List<ConfigRarity>
			{
				new ConfigRarity { id = 1, stars = 1, maxLevel = 11, to = 100 },
				new ConfigRarity { id = 2, stars = 2, maxLevel = 21, to = 150 },
			},
		};
		// The rarity-2 rows sit at index 1 here and in configRarity, the index that CardTests
		// writes through.
		db.ConfigTraining = new ConfigTraining
		{
			configTrainingBase = new ConfigTrainingBase { tpCoefficientByLevel = 1.5f, xpCoefficientBySamePosition = 1.5f },
			configTrainingRarityBonus = new List<ConfigTrainingRarityBonus>
			{
				new ConfigTrainingRarityBonus { rarity = 1, minXp = 100, maxXp = 300, coachXp = 500, tpExtraCoefficient = 1f },
				new ConfigTrainingRarityBonus { rarity = 2, minXp = 200, maxXp = 600, coachXp = 900, tpExtraCoefficient = 2f },
			},
			configRebirthParameters = new ConfigRebirthParameters { maxRebirth = 5 },
		};
		db.ConfigPlayers = new ConfigPlayers
		{
			configPlayer = new List<ConfigPlayer>
			{
				new ConfigPlayer { id = 101, position1 = 1, position2 = -1, position3 = -1, position4 = -1, position5 = -1 },
				new ConfigPlayer { id = 102, position1 = 2 },
				new ConfigPlayer { id = 103, position1 = 5 },
			},
			configPlayerLeague = new List<ConfigPlayerLeague>(),
			configPlayerTeam = new List<ConfigPlayerTeam>(),
			configPlayerNationality = new List<ConfigPlayerNationality>(),
		};
		db.ConfigGame = new ConfigGame { configClientParams = new ConfigClientParams { highRarityPlayer = 3, highRarityKadai = 3 } };
		// Positions 1 and 3 fall in sub group 1 and position 2 in sub group 2, both under group 1;
		// position 5 alone is under group 2.
		db.ConfigFormation = new ConfigFormation
		{
			configPlayerPositionGroup = new() { new ConfigPlayerPositionGroup { id = 1 }, new ConfigPlayerPositionGroup { id = 2 } },
			configPlayerPosition = new[] { (1, 1), (3, 1), (2, 2), (5, 5) }.Select(p => new ConfigPlayerPosition { id = p.Item1, subGroupId = p.Item2 }).ToList(),
			configFormationParameters = new ConfigFormationParameters { primaryPositionMatchMult = 1f, subMult = 0.9f, noMatchMult = 0.75f },
			configPlayerPositionSubGroup = new List<ConfigPlayerPositionSubGroup>
			{
				new ConfigPlayerPositionSubGroup { id = 1, groupId = 1 },
				new ConfigPlayerPositionSubGroup { id = 2, groupId = 1 },
				new ConfigPlayerPositionSubGroup { id = 5, groupId = 2 },
			},
		};
	}

	/// <summary>
	/// Experience is the level table's entry value for the level, so a level-21 player holds 2000
	/// xp and nothing towards the next level.
	/// </summary>
	public static Player Player(int inventoryId, int id, int rarity, int level, int rebirths = 0) => new Player
	{
		inventoryId = inventoryId, id = id, rarity = rarity, level = level, rebirths = rebirths, experience = 100 * (level - 1),
		parameters = new PlayerStats { parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>() },
	};

	// The user's players, and deck 1 (current) holding the first one as a starter.
	public static void Own(FoxUser user, params Player[] players)
	{
		// ToDictionary throws on a repeated inventory id, and players[0] below needs at least one
		// player.
		user.players.playersByInventoryId = players.ToDictionary(p => p.inventoryId);
		user.players.currentTeamDeckId = 1;
		user.players.decks = new Dictionary<int, Deck>
		{
			{ 1, new Deck { deckId = 1, formationId = 1, playersInvIdToPositions = new() { { players[0].inventoryId, 1 } }, substitutesByInvId = new List<int>() } }
		};
	}
}
