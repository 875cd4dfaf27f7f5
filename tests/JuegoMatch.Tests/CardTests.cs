/*
 * Drives the evolution and transfer proxies against the Fixtures card tables: the constructor,
 * which xUnit runs anew for each test, loads those tables and adds the player, user and tutorial
 * proxies. Each request test then writes its own config and events, owns players through
 * Fixtures.Own, queues a server answer with Serve, starts the request and pumps until the complete
 * callback fills got. It then checks both the body recorded in server.sent and the proxy's result.
 */
using System.Collections.Generic;
using FOX3api;
using Xunit;

// Evolution and transfer of players.
public class CardTests : GameTest
{
	/// <summary>
	/// Filled by the proxy's complete callback; each request test pumps until it is non-null before
	/// reading results.
	/// </summary>
	object got;

	public CardTests()
	{
		Fixtures.Cards(Db);
		Add<PlayerProxy>();
		Add<UserProxy>();
		Add<TutorialProxy>();
	}

	// GetEvolutionCost = ceil(evolutionBaseValue * maxLevel * EvolutionCost event coefficient);
	// exactly reqNumForEvolution materials and enough TP are needed.
	[Fact]
	public void Evolution_cost_materials_and_result()
	{
		// Index 1 is the rarity-2 row in both lists, which is the target's rarity, so these are
		// the values the cost and material count read.
		Db.ConfigTraining.configTrainingRarityBonus[1].evolutionBaseValue = 5;
		Db.ConfigCardTable.configRarity[1].reqNumForEvolution = 2;
		// The target is rarity 2 at level 21, its max level; the two materials are rarity 1.
		Player target = Fixtures.Player(1, 101, 2, 21), a = Fixtures.Player(2, 102, 1, 1), b = Fixtures.Player(3, 103, 1, 1);
		Fixtures.Own(user, target, a, b);
		// 53 training points, exactly the cost checked below.
		user.points = new Points { training = 53 };
		EventProxy events = Add<EventProxy>();
		events.SetEventsDataFromHomeData(new LoginOutDto { events = new GetEventsOutDto { events = new ClientEvents { trainingEvents = new List<ClientTrainingEvent>
		{
			new ClientTrainingEvent { eventType = ConfigTrainingEventType.EvolutionCost, coefficient = 0.5f, eventMeta = new EventMeta() },
		} } } });
		EvolutionProxy evolution = Add<EvolutionProxy>();
		evolution.SetEvolutionPlayer(target);
		evolution.SetEvolutionPartners(new List<Player> { a });
		// 5 * 21 * 0.5 = 52.5, rounded up to 53.
		Assert.Equal(53, evolution.GetEvolutionCost());
		// One material is fewer than the two required.
		Assert.False(evolution.CanPlayerEvolve());
		evolution.SetEvolutionPartners(new List<Player> { a, b });
		Assert.True(evolution.CanPlayerEvolve());
		// With 52 points, one below the cost, evolution is refused even with both materials.
		user.points.training = 52;
		Assert.False(evolution.CanPlayerEvolve());

		Serve("player_evolve", "{\"success\":true,\"trainedPlayer\":{\"inventoryId\":1,\"level\":1}}");
		evolution.SetCompleteCallback((c, r) => got = r);
		evolution.ExecuteEvolution();
		Pump(() => got != null);
		// The body names the target's inventory id 1 and the materials 2 and 3 in the order they
		// were set.
		Assert.StartsWith("service=player_evolve&data={\"trainedPlayerInventoryId\":1,\"usedPlayersInventoryId\":[2,3]", server.sent[0]);
		Assert.True(evolution.EvolutionSuccess);
		// These values come from the served trainedPlayer, not from the target as it was before.
		Assert.Equal((1, 1), (evolution.trainedPlayer.inventoryId, evolution.trainedPlayer.level));
	}

	// GetTotalTP = sum per card of (int)((baseTP[stars] + level * bonusPerLv + mastered kadai bonus) * first transfer event coefficient).
	[Fact]
	public void Transfer_points_and_result()
	{
		Db.ConfigTransfer = new ConfigTransfer
		{
			configTransferTrainingPoints = new List<ConfigTransferTrainingPoints>
			{
				new ConfigTransferTrainingPoints { raretyLevel = 1, baseTP = 50, bonusPerLv = 10 },
				new ConfigTransferTrainingPoints { raretyLevel = 2, baseTP = 100, bonusPerLv = 20 },
			},
			configTransferKadaiTrainingPoints = new() { new ConfigTransferKadaiTrainingPoints { raretyId = 3, masterBonusTP = 30 } },
		};
		Db.ConfigKadaiSystem = new ConfigKadaiSystem
		{
			configKadaiItem = new() { new ConfigKadaiItem { id = 50, rarity = 3 }, new ConfigKadaiItem { id = 51, rarity = 3 } },
			configKadaiItemRarity = new() { new ConfigKadaiItemRarity { id = 3 } },
		};
		Player p1 = Fixtures.Player(1, 101, 2, 5), p2 = Fixtures.Player(2, 102, 1, 4);
		// Only kadai 50 is achieved, so p1 earns one masterBonusTP of 30; kadai 51 shares rarity 3
		// but adds nothing.
		p1.kadais = new() { { 1, new Kadai { id = 50, achieved = true } }, { 2, new Kadai { id = 51 } } };
		Fixtures.Own(user, p1, p2);
		Add<KadaiProxy>();
		EventProxy events = Add<EventProxy>();
		// The second event's 3 would give a far larger total, so the expected 399 also shows that
		// the second coefficient is not used.
		events.SetEventsDataFromHomeData(new LoginOutDto { events = new GetEventsOutDto { events = new ClientEvents { transferEvents = new List<ClientTransferEvent>
		{
			new ClientTransferEvent { coefficient = 1.25f, eventMeta = new EventMeta() }, new ClientTransferEvent { coefficient = 3f, eventMeta = new EventMeta() },
		} } } });
		TransferProxy transfer = Add<TransferProxy>();
		transfer.SetPlayersToTransfer(new[] { p1, p2 });
		// (100 + 5*20 + 30) * 1.25 = 287.5 -> 287; (50 + 4*10) * 1.25 = 112.5 -> 112
		Assert.Equal(399, transfer.GetTotalTP());

		Serve("player_transfer", "{\"bonusItems\":[900]}");
		transfer.SetCompleteCallback((c, r) => got = r);
		transfer.ExecuteTransfer();
		Pump(() => got != null);
		Assert.StartsWith("service=player_transfer&data={\"transferedPlayersInventoryId\":[1,2]", server.sent[0]);
		Assert.Equal(new[] { 900 }, transfer.GetBonusItemsIds());
		// A finished transfer clears the selection.
		Assert.Empty(transfer.GetPlayersToTransfer());
	}

	// With no selection (none set yet, or reset after a transfer or ResetPlayersList) the total is 0.
	[Fact]
	public void Transfer_points_without_a_selection_are_zero()
	{
		TransferProxy transfer = Add<TransferProxy>();
		Assert.Equal(0, transfer.GetTotalTP());
	}
}
