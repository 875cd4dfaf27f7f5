/*
 * Drives proxy components against a canned server and checks the user state they leave behind:
 * present counts, edited decks, position-scaled stats and stamina that refills over time. Each
 * test calls Serve or SetDummyResponse to set up a reply, then triggers a request. It waits with
 * Pump until the completion callback that Listen installed fills got, then reads the result back
 * through proxy getters.
 */
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using Xunit;

// Jobs that end in the user's saved state: present box, deck edit, stamina refill.
public class UserTests : GameTest
{
	/// <summary>
	/// Last completion result. xUnit builds a fresh instance per test, so it starts null and Pump
	/// can wait on it.
	/// </summary>
	object got;

	void Listen<T>(BaseProxy<T> proxy) where T : Component => proxy.SetCompleteCallback((c, r) => got = r);

	[Fact]
	public void Claim_present_updates_the_box()
	{
		user.status.presentCount = 3;
		Db.ConfigUser = new ConfigUser { configMaxUser = new ConfigMaxUser { maxPresentBoxSize = 100 } };
		PresentProxy presents = Add<PresentProxy>();
		Listen(presents);
		Serve("claim_present", "{\"foxUser\":{\"status\":{\"presentCount\":2}}}");
		presents.ClaimPresent(new Present { presentId = 9 });
		Pump(() => got != null);
		// The request goes out as form text, service name first, then the payload as JSON.
		Assert.StartsWith("service=claim_present&data={\"presentId\":9", server.sent[0]);
		// The local count was 3 before the call, so 2 shows that the size comes from the reply's
		// foxUser status.
		Assert.Equal(2, presents.GetLocalPresentBoxSize());

		// Expired gifts count as claimed.
		var all = new ClaimAllPresentsOutDto { presents = new() { new Present() }, expiredPresents = new() { new Present() } };
		// No Pump follows, so the callback is expected to have already stored this same instance
		// before the assertion.
		Http(presents).SetDummyResponse(HttpCommand.claim_all_presents, all);
		presents.ClaimAllPresents();
		Assert.Same(all, got);
		Assert.True(presents.IsAllPresentsClaimed(all));
		// 100 is the maxPresentBoxSize set on the config at the top of this test.
		Assert.Equal(100, presents.GetMaxPresentBoxSize());
	}

	[Fact]
	public void Change_deck_sends_the_edited_deck_and_keeps_the_answer()
	{
		// Twelve owned players, inventory ids 1 to 12, each rated 10, so 11 starters plus one
		// spare are available.
		Player[] players = Enumerable.Range(1, 12).Select(i => Fixtures.Player(i, 101, 1, 1)).ToArray();
		foreach (Player p in players) p.potentialRating = 10;
		Fixtures.Own(user, players);
		Add<PlayerProxy>();
		DeckProxy decks = Add<DeckProxy>();
		Listen(decks);

		Dictionary<int, Deck> editing = decks.GetEditingDecksAndReset();
		Deck deck = editing[1];
		// A fresh editing deck fails validation until it has a formation and a position map.
		Assert.False(decks.IsValidDeck(deck));
		deck.formationId = 2;
		deck.playersInvIdToPositions = Enumerable.Range(1, 11).ToDictionary(i => i, i => i);
		Assert.True(decks.IsValidDeck(deck));
		Assert.Equal(new[] { 1 }, decks.LocallyChangedDecks(editing));
		// The map holds 11 players, each rated 10, which gives 110.
		Assert.Equal(110, decks.GetDeckPotentialRating(deck));
		deck.playersInvIdToPositions.Remove(11);
		// Moving player 11 to key -1 makes the deck invalid again.
		deck.playersInvIdToPositions[-1] = 11;
		Assert.False(decks.IsValidDeck(deck));
		deck.playersInvIdToPositions.Remove(-1);
		// Player 12 takes position 11. The expected JSON below shows key 12 last, in insertion
		// order.
		deck.playersInvIdToPositions[12] = 11;

		// The server stand-in holds deck 1 with starters 1-11 and substitute 12; the deck that comes back is the sent one.
		var sent = new DeckChangeInDto { deckId = 1, formationId = deck.formationId, playersInvIdToPositions = deck.playersInvIdToPositions, substitutesByInvId = deck.substitutesByInvId };
		Serve("change_formation", Server.StandIn("change_formation", sent));
		decks.ChangeDeck(sent);
		Pump(() => got != null);
		Assert.Contains("\"deckId\":1,", server.sent[0]);
		Assert.Contains("\"formationId\":2,\"playersInvIdToPositions\":{\"1\":1,\"2\":2,\"3\":3,\"4\":4,\"5\":5,\"6\":6,\"7\":7,\"8\":8,\"9\":9,\"10\":10,\"12\":11}", server.sent[0]);
		Deck back = decks.GetLocalDeck(1);
		Assert.Equal(2, back.formationId);
		// Sorted by key, so the check does not depend on dictionary enumeration order.
		Assert.Equal(sent.playersInvIdToPositions.OrderBy(p => p.Key), back.playersInvIdToPositions.OrderBy(p => p.Key));
		Assert.Equal(sent.substitutesByInvId, back.substitutesByInvId);
		Assert.True(decks.IsValidDeck(back));
	}

	// Stats in a deck slot scale by position fit: a position in the same subgroup as one of the
	// player's, a substitute slot (-1), or out of position.
	[Theory]
	[InlineData(3, PlayerProxy.PositionStatus.PLAYER_IN_RIGHT_POSITION, 80)]
	[InlineData(-1, PlayerProxy.PositionStatus.PLAYER_IN_SUB_POSITION, 72)]
	[InlineData(5, PlayerProxy.PositionStatus.PLAYER_OUT_OF_POSITION, 60)]
	public void Stats_in_position(int position, PlayerProxy.PositionStatus status, int pass)
	{
		Fixtures.Cards(Db);
		Player p = Fixtures.Player(1, 101, 1, 1);
		// Base pass is 80. The expected values are 100% in position, 90% as a substitute (72) and
		// 75% out of position (60).
		p.parameters.parameters[ConfigPlayerPrimaryParameter.PASS] = 80;
		p.baseParameters = p.parameters;
		Fixtures.Own(user, p);
		Add<DeckProxy>();
		PlayerProxy players = Add<PlayerProxy>();
		Assert.Equal(status, players.GetPlayerPositionStatus(p, position));
		Assert.Equal(pass, players.GetPlayerStatsInPosition(p, position).parameters[ConfigPlayerPrimaryParameter.PASS]);
	}

	// After use_recovery_item the stamina refills locally with the server clock,
	// one point per secondsToRecoverOneStamina, capped at max (also the challenge tickets).
	[Fact]
	public void Recovery_item_then_stamina_refills_with_server_time()
	{
		Db.ConfigGame = new ConfigGame
		{
			configStamina = new ConfigStamina { secondsToRecoverOneStamina = 60 },
			configChallengeTickets = new ConfigChallengeTickets { secondsToRecoverOneTicket = 600 },
		};
		Add<UserProxy>();
		ItemProxy items = Add<ItemProxy>();
		Listen(items);
		// Times are in milliseconds. Stamina was last restored 125 s ago, giving 2 whole points at
		// 60 s each, so 5 + 2 = 7.
		long now = 1_700_000_000_000L;
		Serve("use_recovery_item", "{\"serverTime\":" + now + ",\"foxUser\":{\"status\":{\"stamina\":{\"currentValue\":5,\"maxValue\":10,\"lastRestoreTime\":" + (now - 125_000)
			+ "},\"challengeTickets\":{\"currentValue\":0,\"maxValue\":3,\"lastRestoreTime\":" + (now - 1_000) + "}}}}");
		items.RequestUseRecoveryItem();
		Pump(() => got != null);
		Assert.StartsWith("service=use_recovery_item&data={\"type\":\"special\"", server.sent[0]);
		Assert.Equal(7, UserProxy.instance.GetNowStamina());
		Assert.Equal(0, UserProxy.instance.GetLocalChallengeTickets());
		// 125 + 180 = 305 s gives 5 points, but 5 + 5 is held at the cap of 10. Tickets have had
		// 181 s, short of 600, so they stay at 0.
		StandIn.Step(180f);
		Assert.Equal(10, UserProxy.instance.GetNowStamina());
		Assert.Equal(0, UserProxy.instance.GetLocalChallengeTickets());
		StandIn.Step(3600f);
		// After 3781 s, six tickets have accrued, and the maximum of 3 caps the count.
		Assert.Equal(3, UserProxy.instance.GetLocalChallengeTickets());
	}
}
