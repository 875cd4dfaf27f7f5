/*
 * Every test starts from inventory players 1 and 2 owned through the constructor, then drives the
 * deck, player, coach and candy-rebirth proxies. Answers come either from SetDummyResponse on a
 * proxy's Http or from Serve. The checks read the state the answer leaves and, for Serve, the
 * request bodies in server.sent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using UnityEngine;
using Xunit;

// Auto deck, head coach, ability removal, candy rebirth: what is sent and what the answer leaves.
public class TeamTests : GameTest
{
	/// <summary>
	/// Complete callbacks store their answer here. A non-null value is what each Pump waits for.
	/// </summary>
	object got;

	/// <summary>
	/// The constructor runs before each test, so every test gets its own user holding inventory ids
	/// 1 and 2. Later tests rely on player 1 and on deck 1 existing.
	/// </summary>
	public TeamTests() => Fixtures.Own(user, Fixtures.Player(1, 101, 1, 1), Fixtures.Player(2, 102, 1, 1));

	[Fact]
	public void Auto_deck_is_built_by_the_server()
	{
		DeckProxy decks = Add<DeckProxy>();
		// cmd starts at 0 so that Pump can wait for the callback to store a non-zero command.
		HttpCommand cmd = 0;
		decks.SetCompleteCallback((c, r) => cmd = c);
		// The answer puts inventory id 2 at position 1 of deck 1 with formation 3. The asserts
		// read these values back through GetLocalDeck, which shows the answer is merged into the
		// local decks.
		Http(decks).SetDummyResponse(HttpCommand.auto_formation, "{\"foxUser\":{\"players\":{\"decks\":{\"1\":{\"deckId\":1,\"formationId\":3,\"playersInvIdToPositions\":{\"2\":1}}}}}}");
		decks.AutoDeck(1, OptimizationType.BALANCED);
		Pump(() => cmd != 0);
		Assert.Equal(HttpCommand.auto_formation, cmd);
		Assert.Equal(3, decks.GetLocalDeck(1).formationId);
		Assert.Equal(new[] { 2 }, decks.GetPlayerInvIdsFromDeck(decks.GetLocalDeck(1)));
	}

	// The deck's player list: owned players neither in the deck nor coaches, with the coach list built on first use.
	[Fact]
	public void Players_not_in_deck_leave_out_coaches()
	{
		// Of players 1, 2 and 3, only 2 is expected. Player 3 is left out because its card 104 has
		// a coach item type.
		Fixtures.Cards(Db);
		Db.ConfigPlayers.configPlayer.Add(new ConfigPlayer { id = 104, playerItemType = ConfigPlayerItemType.COACH_BOOST_12 });
		user.players.playersByInventoryId[3] = Fixtures.Player(3, 104, 1, 1);
		PlayerProxy players = Add<PlayerProxy>();
		Assert.Equal(new[] { 2 }, players.GetLocalPlayersNotInDeck(user.players.decks[1]).Select(p => p.inventoryId));
		// isPlayerCoach is checked after GetLocalPlayersNotInDeck, the call that builds the coach
		// list.
		Assert.True(players.isPlayerCoach(104));
	}

	// The deck's cards are drawn once onto shared textures; an empty slot counts as drawn, so the drawing ends.
	[Fact]
	public void Card_textures_are_drawn_past_an_empty_slot()
	{
		Camera Cam(string name) { var go = new GameObject(name); go.transform.parent = root.transform; return go.AddComponent<Camera>(); }
		var textures = new PlayerItemFlatTextures(Cam("ResidentPlayerItemCamera"), Cam("ResidentPlayerItemBGCamera"));
		textures.Init("TEAM_DECK");
		// The player with inventoryId -1 is the empty slot. The coroutine is stepped by hand and
		// capped at 100 steps, so a drawing that never ends fails the assert instead of hanging
		// the test.
		IEnumerator flatten = textures.Flatten(new List<Player> { new Player { inventoryId = -1 } });
		int steps = 0;
		while (flatten.MoveNext() && steps < 100) steps++;
		Assert.True(steps < 100, "the drawing never ended");
	}

	/// <summary>
	/// Priority sets the offer order. Division defaults to 0, and classification defaults to
	/// NORMAL.
	/// </summary>
	static ConfigKadaiManager Coach(int id, int priority, KadaiManagerClassification c = KadaiManagerClassification.NORMAL, int division = 0) =>
		new ConfigKadaiManager { id = id, priority = priority, classification = c, unlockWithDivision = division };

	// Offered coaches, by priority: normal ones unlocked by division (or unlocked by the user), event ones
	// while their event runs (with the event's end as contract); then change_manager.
	[Fact]
	public void Head_coach_is_offered_and_changed()
	{
		// Worked: the clock at 1.7e12 lies before event 4's end at 1.8e12, while event 5's end of
		// 1 has long passed. Of the event coaches, only 4 is running.
		long end = 1_800_000_000_000;
		Db.ConfigKadaiSystem = new ConfigKadaiSystem { configKadaiManager = new()
		{
			Coach(1, 3), Coach(2, 1, division: 2), Coach(3, 2, division: 5), Coach(4, 4, KadaiManagerClassification.EVENT), Coach(5, 5, KadaiManagerClassification.EVENT),
		} };
		user.players.kadaiManager = new KadaiManager { managerId = 1 };
		user.players.unlockedManagersId = new() { 3 };
		Add<MatchProxy>();
		Clock(1_700_000_000_000);
		Add<EventProxy>().SetEventsDataFromHomeData(new LoginOutDto { events = new GetEventsOutDto { events = new ClientEvents { kadaiSystemEvents = new()
		{
			new ClientKadaiSystemEvent { managerId = 4, eventMeta = new EventMeta { end = end } },
			new ClientKadaiSystemEvent { managerId = 5, eventMeta = new EventMeta { end = 1 } },
		} } } });
		KadaiProxy kadai = Add<KadaiProxy>();
		// Worked: 3 (priority 2, unlocked by the user), 1 (priority 3), then 4 (priority 4,
		// running event). Coach 2, which unlocks at division 2, is not offered. With false, coach
		// 1, the current manager set above, also drops out.
		Assert.Equal(new[] { 3, 1, 4 }, kadai.GetAvailableKadaiManagers(true).Select(m => m.id));
		Assert.Equal(new[] { 3, 4 }, kadai.GetAvailableKadaiManagers(false).Select(m => m.id));
		// The event coach's contract is its event's end. A normal coach's contract is 0.
		Assert.Equal(end, kadai.GetCoachContractLength(kadai.GetConfigKadaiManagerById(4)));
		Assert.Equal(0, kadai.GetCoachContractLength(kadai.GetConfigKadaiManagerById(1)));

		// SelectedManagerId must be set before RequestChangeManager, because that value is sent as
		// newManagerId. The answer's managerId 3 is what currentKadaiManagerId reads afterwards.
		Serve("change_manager", "{\"foxUser\":{\"players\":{\"kadaiManager\":{\"managerId\":3}}}}");
		kadai.SetCompleteCallback((c, r) => got = r);
		kadai.SelectedManagerId = 3;
		kadai.RequestChangeManager();
		Pump(() => got != null);
		Assert.Contains("data={\"newManagerId\":3", server.sent[0]);
		Assert.Equal(3, kadai.currentKadaiManagerId);
	}

	// A coach's abilities: the item and rarity tables skip their id 0 (navigation) rows and read on; an item the
	// coach's filter names but the table lacks is left out of the counts and the list.
	[Fact]
	public void Coach_abilities_are_read_past_the_id_0_rows()
	{
		// Worked: coach 1's filter names items 5, 6 and 9. Item 9 has no table row, so the counts
		// are PASS 1 from item 5 and SHOOT 1 from item 6, and the list holds only 5 and 6.
		Fixtures.Cards(Db);
		Db.ConfigKadaiSystem = new ConfigKadaiSystem
		{
			configKadaiItem = new() { new() { id = 0 }, new() { id = 5, category = KadaiProxy.CategoryPASS, rarity = 3 }, new() { id = 6, category = KadaiProxy.CategorySHOOT, rarity = 3 } },
			configKadaiItemRarity = new() { new() { id = 0 }, new() { id = 3 } },
			configKadaiFilter = new() { new() { kadaiManagerId = 1, kadaiItemId = 5 }, new() { kadaiManagerId = 1, kadaiItemId = 6 }, new() { kadaiManagerId = 1, kadaiItemId = 9 } },
		};
		// Player 1 holds ability 6 in slot 1. That is why the list entry for 6 must point to this
		// exact player object.
		user.players.playersByInventoryId[1].kadais = new() { { 1, new Kadai { id = 6 } } };
		user.players.assignedKadaiIds = new() { 6, 9 };
		Add<PlayerProxy>();
		KadaiProxy kadai = Add<KadaiProxy>();
		KadaiProxy.KadaiManagerPrimaryParameter counts = kadai.GetKadaiManagerPrimaryParameter(1);
		Assert.Equal((1, 1), (counts.PASS, counts.SHOOT));
		Assert.Equal(1, kadai.GetDroppedKadaiNum(1));
		List<KadaiProxy.PlayerKadai> list = kadai.GetPlayerKadaisFromKadaiManager(1);
		Assert.Equal(new[] { 5, 6 }, list.Select(k => k.kadaiId).OrderBy(id => id));
		Assert.All(list, k => Assert.NotNull(k.configKadaiItemRarity));
		Assert.Same(user.players.playersByInventoryId[1], list.Single(k => k.kadaiId == 6).player);
	}

	// The training slot (-1) goes out as slot 0.
	[Theory]
	[InlineData(2, 2)]
	[InlineData(KadaiProxy.TRAINING_SLOT, 0)]
	public void Ability_is_removed_from_its_slot(int slot, int sent)
	{
		KadaiProxy kadai = Add<KadaiProxy>();
		// The answer leaves player 1 with empty kadais, which is what the final PlayerHasKadai
		// check reads.
		Serve("delete_kadai_from_slot", "{\"foxUser\":{\"players\":{\"playersByInventoryId\":{\"1\":{\"inventoryId\":1,\"kadais\":{}}}}}}");
		kadai.SetCompleteCallback((c, r) => got = r);
		kadai.DeleteKadaiFromSlot(new KadaiProxy.PlayerKadai { kadai = new Kadai { id = 50 }, player = user.players.playersByInventoryId[1], slotId = slot });
		Pump(() => got != null);
		// Worked: slot 2 goes out as 2, and TRAINING_SLOT goes out as 0.
		Assert.Contains("data={\"data\":[{\"kadaiId\":50,\"playerInvId\":1,\"slotId\":" + sent + "}]", server.sent[0]);
		Assert.False(kadai.PlayerHasKadai(GameWork.instance.foxUser.players.playersByInventoryId[1]));
	}

	// CanCandyRebirth: every level up to the target needs its requirement row, at most level 10, and the
	// candies of all their conditions; then candy_rebirth and candy_bonus_distribution.
	[Fact]
	public void Candy_rebirth_needs_rows_and_candies_then_distributes()
	{
		// Worked: level 1 needs condition 1 (2 candies of title 1). Level 2 adds conditions 1 and
		// 2, for a total of 4 of title 1 and 1 of title 2. Candy 70 is title 1 and candy 71 is
		// title 2.
		Db.ConfigCandyRebirth = new ConfigCandyRebirth
		{
			configCandyRebirthRequirement = new() { new() { id = 1, upgradeConditionIdCsv = "1" }, new() { id = 2, upgradeConditionIdCsv = "1, 2" } },
			configCandyRebirthCondition = new() { new() { id = 1, classTitleId = 1, candyCount = 2 }, new() { id = 2, classTitleId = 2, candyCount = 1 } },
		};
		Db.ConfigItems = new ConfigItems { configCandyItem = new() { new() { id = 70, candyTitleId = 1 }, new() { id = 71, candyTitleId = 2 } } };
		user.items = new Items { candyItems = new() { { 70, 3 }, { 71, 1 } } };
		Add<EventProxy>();
		Add<ItemProxy>();
		PlayerProxy players = Add<PlayerProxy>();
		Player p = user.players.playersByInventoryId[1];
		Assert.True(players.CanCandyRebirth(p));
		// Holding 3 of candy 70 covers level 1 but falls short of the 4 needed for level 2. Level
		// 3 has no requirement row.
		Assert.False(players.CanCandyRebirth(p, 2));
		user.items.candyItems[70] = 4;
		Assert.True(players.CanCandyRebirth(p, 2));
		Assert.False(players.CanCandyRebirth(p, 3));

		CandyRebirthProxy candy = Add<CandyRebirthProxy>();
		Serve("candy_rebirth", "{\"gainedBonusPoint\":5,\"candyRebirthLvAfter\":2}");
		candy.AddCandyRebirthCallback((c, r) => got = r);
		candy.ExecuteCandyRebirth(p, 2);
		Pump(() => got != null);
		Assert.Equal(5, Assert.IsType<CandyRebirthOutDto>(got).gainedBonusPoint);
		got = null;
		// The distribution dictionary goes out keyed by the parameter's name, as {"PASS":5}.
		candy.ExecuteCandyBonusDistribution(p, new() { { ConfigPlayerPrimaryParameter.PASS, 5 } });
		Pump(() => got != null);
		Assert.Contains("service=candy_rebirth&data={\"targetPlayerInventoryId\":1,\"rebirthLvCap\":2", server.sent[0]);
		Assert.Contains("service=candy_bonus_distribution&data={\"targetPlayerInventoryId\":1,\"distribution\":{\"PASS\":5}", server.sent[1]);
	}
}
