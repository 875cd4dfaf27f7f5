/*
 * Checks a match start and the objects built from its data. A started exhibition match's served
 * scenario becomes TurnSummary turns and player positions. Other tests cover MatchWork's player
 * tables built from an opponent deck, a ChallengeEffect trail across a pause, and
 * JsonParser.DeepCopy on a class with a computed property. Private members are reached by
 * reflection where a test must seed them.
 */
using System.Collections.Generic;
using System.Reflection;
using FOX3api;
using JuegoMatch;
using UnityEngine;
using Xunit;

// Start a match, then the turn summary is built from the server's scenario.
public class MatchTests : GameTest
{
	/// <summary>
	/// One scenario with two turns. First the user's turn, with gauge, navigator ids and player 1
	/// keeping goal at y 0. Then the opponent's turn, with player 9 moving from y 12 to 11.
	/// </summary>
	const string Scenario = "{\"scenarios\":[{\"id\":1,\"time\":600,\"turns\":["
		+ "{\"side\":\"USER\",\"navigatorDetailIds\":\"3,4\",\"gauge\":{\"maxPoints\":10,\"userPoints\":3},"
		+ "\"userPlayerStatuses\":{\"1\":{\"x\":2,\"y\":0,\"staminaPercentage\":90,\"active\":{\"action\":\"GOALKEEPING\"}}},"
		+ "\"opponentPlayerStatuses\":{\"9\":{\"x\":2,\"y\":12,\"staminaPercentage\":80}}},"
		+ "{\"side\":\"OPPONENT\",\"userPlayerStatuses\":{\"1\":{\"x\":2,\"y\":0}},\"opponentPlayerStatuses\":{\"9\":{\"x\":2,\"y\":11}}}]}]}";

	[Fact]
	public void Started_match_turns_come_from_the_scenario()
	{
		Fixtures.Own(user, Fixtures.Player(1, 101, 1, 1));
		Add<DeckProxy>();
		Add<MatchSummaryProxy>();
		MatchProxy match = Add<MatchProxy>();
		match.matchType = MatchProxy.MatchTypes.Exhibition;
		object got = null;
		match.SetCompleteCallback((c, r) => got = r);
		// The start_exhibition_match request is answered with Scenario.
		Http(match).SetDummyResponse(HttpCommand.start_exhibition_match, Scenario);
		match.StartMatch(false);
		Pump(() => got != null);
		// The object given to the callback is the one the proxy keeps.
		Assert.Same(got, match.StartMatchOutDto);

		root.AddComponent<Torravan.SceneManager>();
		var go = new GameObject("TurnSummary");
		go.transform.parent = root.transform;
		TurnSummary ts = TurnSummary.Create(go, root);
		// turnData[0] holds the first scenario's two turns.
		TurnSummary.TurnData[] turns = ts.turnData[0];
		Assert.Equal(2, turns.Length);
		// USER maps to the Player side and OPPONENT to the Opponent side.
		Assert.Equal(MatchDef.TeamSide.Player, turns[0].teamSide);
		Assert.Equal(MatchDef.TeamSide.Opponent, turns[1].teamSide);
		Assert.Equal(3, turns[0].chanceGauge.userPoints);
		// The comma-separated "3,4" is split into ints.
		Assert.Equal(new[] { 3, 4 }, turns[0].navigatorDetailIds);
		TurnSummary.PlayerInfo keeper = turns[0].playerInfo[MatchDef.TeamSide.Player][1];
		// Player 1 holds the ball because its active action is GOALKEEPING, which is also the
		// ball's param and puts the ball at the keeper's position.
		Assert.True(keeper.isBallHolder);
		Assert.Equal(PlayerActionType.GOALKEEPING, turns[0].ballInfo.param);
		Assert.Equal(keeper.pos, turns[0].ballInfo.pos);
		Assert.Equal(90, keeper.staminaPercentage);
		// Both players share scenario x 2 and differ in y (0 and 12); the local x separates them,
		// with the user's keeper on the smaller side.
		Assert.True(keeper.pos.x < turns[0].playerInfo[MatchDef.TeamSide.Opponent][9].pos.x);
		// The keeper's transform is placed at the turn's computed position.
		Assert.Equal(keeper.pos, ts.playerData[MatchDef.TeamSide.Player][1].playerTransform.localPosition);
	}

	// The match's players: an opponent deck sent without substitutes gives none; an inventory id not in the
	// opponent's deck has position -1, as on the player's side.
	[Fact]
	public void Opponent_deck_without_substitutes_builds_the_match_players()
	{
		Fixtures.Cards(Db);
		Fixtures.Own(user, Fixtures.Player(1, 101, 1, 1));
		Add<PlayerProxy>();
		Add<DeckProxy>();
		MatchProxy match = Add<MatchProxy>();
		match.matchType = MatchProxy.MatchTypes.Exhibition;
		Player rival = Fixtures.Player(9, 102, 1, 1);
		match.exhibitionOpponent = new PublicUser { players = new Players
		{
			playersByInventoryId = new() { { 9, rival } },
			decks = new() { { 1, new Deck { deckId = 1, playersInvIdToPositions = new() { { 9, 4 } } } } },
		} };
		// UpdateDeck fills the match tables from both sides' decks; the opponent deck has no
		// substitutesByInvId at all.
		MatchWork work = MatchWork.Create(root);
		work.UpdateDeck();
		Assert.Same(rival, work.matchPlayerData[MatchDef.TeamSide.Opponent][9].player);
		Assert.Empty(work.subPlayerData[MatchDef.TeamSide.Opponent]);
		Assert.Equal(4, work.GetPositionId(MatchDef.TeamSide.Opponent, 9));
		// Inventory id 1 belongs to the user, not the opponent deck, so it gets -1; likewise 9 on
		// the user's side.
		Assert.Equal(-1, work.GetPositionId(MatchDef.TeamSide.Opponent, 1));
		Assert.Equal(-1, work.GetPositionId(MatchDef.TeamSide.Player, 9));
	}

	// A challenge effect's trail keeps its time through a pause and resume.
	[Fact]
	public void Challenge_effect_trail_keeps_its_time_through_a_pause()
	{
		ChallengeEffect effect = root.AddComponent<ChallengeEffect>();
		var shown = new GameObject("Effect");
		shown.transform.parent = root.transform;
		TrailRenderer trail = shown.AddComponent<TrailRenderer>();
		trail.time = 0.5f;
		// effectList is private; the trail's object is added to it so SetPause acts on it.
		var effects = (List<GameObject>)typeof(ChallengeEffect).GetField("effectList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(effect);
		effects.Add(shown);
		effect.SetPause(true);
		effect.SetPause(false);
		// 0.5 is the time set before the pause.
		Assert.Equal(0.5f, trail.time);
	}

	// The copy the match start keeps (JsonParser.DeepCopy) takes the settable properties of a class that
	// also has a computed one.
	[Fact]
	public void Deep_copy_of_a_class_with_a_computed_property()
	{
		Copied copy = JsonParser.DeepCopy(new Copied { level = 3 });
		// nextLevel is computed from the copied level 3, so 4 shows that level came through.
		Assert.Equal(4, copy.nextLevel);
	}

	/// <summary>
	/// Copy target with one settable property and one read-only property computed from it.
	/// </summary>
	public class Copied
	{
		public int level { get; set; }
		public int nextLevel { get { return level + 1; } }
	}
}
