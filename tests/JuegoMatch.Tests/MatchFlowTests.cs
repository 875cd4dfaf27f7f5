/*
 * Drives MatchProxy and MatchSummaryProxy through whole request round trips against the local test
 * server. Each test queues canned answers with Serve, triggers a start or end call, and pumps
 * until the completion callback fires. It then checks the request strings in server.sent and the
 * DTOs the proxies kept. The constructor gives the user twelve owned players, registers the
 * proxies these flows look up, and keeps the MatchProxy in a field. The shared got field is the
 * one slot the callbacks write into, so it must be cleared between waits. The last test reaches
 * SceneMatchTop's private plate setup by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using FOX3api;
using UnityEngine;
using Xunit;
using Done = BaseProxy<MatchProxy>.RequestCompleted;

// League, friendly and special matches (start_*, end_* against a local server), substitutions.
public class MatchFlowTests : GameTest
{
	/// <summary>
	/// The MatchProxy registered last in the constructor; Play and the tests drive this instance.
	/// </summary>
	readonly MatchProxy match;
	/// <summary>
	/// Last response handed to a completion callback; null means still waiting, which is what each
	/// Pump condition tests.
	/// </summary>
	object got;

	public MatchFlowTests()
	{
		// Inventory ids 1 to 12 are owned, so the substitution test can look up players 1, 2, 3,
		// 10, 11 and 12.
		Fixtures.Own(user, Enumerable.Range(1, 12).Select(i => Fixtures.Player(i, 101, 1, 1)).ToArray());
		Add<EventProxy>();
		Add<HomeProxy>();
		Add<DeckProxy>();
		Add<MatchSummaryProxy>();
		Add<NaviProxy>();
		match = Add<MatchProxy>();
	}

	// Starts a match of the type and ends it 2-1; returns the two requests sent.
	string[] Play(MatchProxy.MatchTypes type, string start, string startAnswer, string end, string endAnswer, Action<Done> ending)
	{
		// Both answers are queued before the start, so the end request finds its response already
		// registered.
		Serve(start, startAnswer, end, endAnswer);
		match.matchType = type;
		match.SetCompleteCallback((c, r) => got = r);
		match.StartMatch(false);
		Pump(() => got != null);
		// Cleared after the start's answer; without this the second Pump would stop at once on the
		// start response.
		got = null;
		// The ending delegate chooses which end call runs and may change state first, as the
		// friendly test does.
		ending((c, r) => got = r);
		Pump(() => got != null);
		// sent[0] is the start request and sent[1] the end request, in send order.
		return server.sent.ToArray();
	}

	[Fact]
	public void League_match_is_the_current_official_match()
	{
		// pointsWin of 3 gives the 6 checked below: two official matches times 3 points.
		Db.ConfigGame = new ConfigGame { configQuests = new ConfigQuests { pointsWin = 3 } };
		var status = new GetQuestStatusOutDto
		{
			currentDivisionId = 4, currentOfficialMatchId = 12,
			officialMatches = new() { new() { config = new() { id = 12 } }, new() { config = new() { id = 11 } } },
		};
		match.getQuestStatusOutDto = status;
		// The list comes back ordered 11 then 12, although the status holds 12 first.
		Assert.Equal(new[] { 11, 12 }, match.GetOfficalMatchList().Select(m => m.config.id));
		Assert.Equal(6, match.GetMaximumPointsWinInDivision(status));
		string[] sent = Play(MatchProxy.MatchTypes.QuestLeague, "start_official_match", "{}", "end_official_match", "{}", d => match.EndOfficialDivisionMatch(2, 1, d));
		// divisionId 4 and matchId 12 come from the status's current division and current official
		// match.
		Assert.StartsWith("service=start_official_match&data={\"divisionId\":4,\"matchId\":12,\"deckId\":1", sent[0]);
		Assert.StartsWith("service=end_official_match&data={\"divisionId\":4,\"matchId\":12", sent[1]);
		Assert.Contains("\"homeScore\":2", sent[1]);
		Assert.IsType<StartMatchOutDto>(match.StartMatchOutDto);
		Assert.IsType<EndOfficialDivisionMatchOutDto>(match.EndMatchOutDto);
		// After the end, the status held before it is kept as the previous one.
		Assert.Same(status, match.PrevGetQuestStatusOutDto);
	}

	// The friend's id goes out; edits made to the decks during the match are undone before the end is sent.
	[Fact]
	public void Friendly_match_against_the_selected_friend()
	{
		// F7 is the id start_friendly_match is expected to carry as friendId.
		Add<FriendProxy>().selectedId = "F7";
		string[] sent = Play(MatchProxy.MatchTypes.Friendly, "start_friendly_match", "{\"expectedResult\":{\"userScore\":3}}", "end_friendly_match", "{}",
			d => { user.players.decks[1].formationId = 9; match.EndFriendlyDivisionMatch(2, 1, d); });
		Assert.StartsWith("service=start_friendly_match&data={\"friendId\":\"F7\",\"deckId\":1", sent[0]);
		// The start's expectedResult.userScore of 3 is parsed from the served JSON into the kept
		// StartMatchOutDto.
		Assert.Equal(3, ((StartMatchOutDto)match.StartMatchOutDto).expectedResult.userScore);
		Assert.IsType<EndFriendlyMatchOutDto>(match.EndMatchOutDto);
		// 1 is the formation deck 1 had before the ending delegate set it to 9.
		Assert.Equal(1, GameWork.instance.foxUser.players.decks[1].formationId);
	}

	// The chosen stage goes out; the start's stamina is kept and the end's event counts go to Home.
	[Fact]
	public void Special_match_on_the_chosen_stage()
	{
		// A LoginOutDto must exist for the end's eventsCountStatus to be stored on it, which the
		// last assertion reads.
		HomeProxy.instance.LoginOutDto = new LoginOutDto();
		// Special match event 30 is loaded as if from home data; its id matches the stage chosen
		// next.
		EventProxy.instance.SetEventsDataFromHomeData(new LoginOutDto { events = new GetEventsOutDto { events = new ClientEvents { specialMatchEvents = new() { new ClientSpecialMatchEvent { id = 30 } } } } });
		match.SetSpecialMatchStageId(30);
		string[] sent = Play(MatchProxy.MatchTypes.Special, "start_special_quest", "{\"stamina\":{\"currentValue\":4}}", "end_special_quest", "{\"eventsCountStatus\":{}}",
			d => match.EndSpecialDivisionMatch(2, 1, d));
		Assert.StartsWith("service=start_special_quest&data={\"stageId\":30,\"deckId\":1", sent[0]);
		Assert.StartsWith("service=end_special_quest&data={\"stageId\":30", sent[1]);
		Assert.Equal(4, ((StartMatchOutDto)match.StartMatchOutDto).stamina.currentValue);
		Assert.NotNull(HomeProxy.instance.LoginOutDto.eventsCountStatus);
	}

	// A swap undone by its reverse leaves nothing pending; 3 per match in all; substitute_players sends
	// the saved lineup, whose deck becomes the chosen one (positions mapped by formation).
	[Fact]
	public void Substitutions_are_counted_and_sent()
	{
		// Formation 1 puts its first position at id 1 and formation 2 at id 20, so moving from one
		// to the other maps old position 1 to 20.
		Db.ConfigFormation = new ConfigFormation { configFormationDefinition = new()
		{
			new ConfigFormationDefinition { id = 1, position1Id = 1 }, new ConfigFormationDefinition { id = 2, position1Id = 20 },
		} };
		MatchSummaryProxy subs = MatchSummaryProxy.instance;
		// Looks up the owned player with that inventory id.
		Player P(int id) => user.players.playersByInventoryId[id];
		subs.BeginSubstututions();
		subs.UpdateSubstitutions(P(12), P(1));
		// Swapping the same pair back returns change data with no players in or out.
		JuegoMatch.MatchSummary.PlayerChangeData undone = subs.UpdateSubstitutions(P(1), P(12));
		Assert.Empty(undone.InPlayerInventoryIds.Concat(undone.OutPlayerInventoryIds));
		subs.UpdateSubstitutions(P(12), P(1));
		// One pending swap out of 3 leaves 2.
		Assert.Equal(2, subs.GetRemainingSubstitutions());
		var after = new Deck { deckId = 1, formationId = 2, playersInvIdToPositions = new() { { 12, 20 } }, substitutesByInvId = new() { 1 } };
		// The deck as edited: formation 2, player 12 at position 20, player 1 on the bench.
		subs.SavePendingSubs(new DeckChangeInDto { formationId = 2, playersInvIdToPositions = after.playersInvIdToPositions, substitutesByInvId = after.substitutesByInvId }, after);
		// Both flags follow from the saved lineup: formation 2, and player 1 among the
		// substitutes.
		Assert.True(subs.IsFormationChanged);
		Assert.True(subs.IsPlayerSubbed(1));

		Serve("substitute_players", "{\"remainingSubs\":2}");
		subs.SetCompleteCallback((c, r) => got = r);
		// 5 goes out as scenarioId, followed by the saved formation, positions and substitutes.
		subs.SendSubsToServer(5);
		Pump(() => got != null);
		Assert.StartsWith("service=substitute_players&data={\"scenarioId\":5,\"captainInvId\":0,\"formationId\":2,\"playersInvIdToPositions\":{\"12\":20},\"substitutesByInvId\":[1]", server.sent[0]);
		// Once sent, the saved deck object itself becomes the match's chosen deck.
		Assert.Same(after, match.GetChosenDeck());
		// Old position 1 (formation 1's position1Id) maps to 20 (formation 2's position1Id).
		Assert.Equal(20, subs.OldPositionsToNewPositions[1]);
		subs.UpdateSubstitutions(P(11), P(2));
		subs.UpdateSubstitutions(P(10), P(3));
		// Two more swaps use up the remaining 2, so none are left and substitutions are no longer
		// available.
		Assert.Equal(0, subs.GetRemainingSubstitutions());
		Assert.False(subs.IsSubsAvailable());
	}

	// The match top's swipe plates: page 0 is the league, page 1 the challenges.
	[Fact]
	public void Match_top_plates_are_titled_by_their_page()
	{
		SceneMatchTop top = root.AddComponent<SceneMatchTop>();
		// CallbackSetupPlate is private, so it is fetched by reflection and invoked with the page
		// number and a plate built for it.
		MethodInfo setup = typeof(SceneMatchTop).GetMethod("CallbackSetupPlate", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (var (no, key) in new[] { (0, "Match.Quest.League.PlateName"), (1, "Match.Challenge.CategorySelect.PlateNameNoMatch") })
		{
			var plate = new GameObject("Plate");
			plate.transform.parent = root.transform;
			// The plate gets a TitleLabel label and an Icon sprite as children before the setup
			// runs.
			UILabel title = new GameObject("TitleLabel").AddComponent<UILabel>();
			title.transform.parent = plate.transform;
			new GameObject("Icon").AddComponent<UISprite>().transform.parent = plate.transform;
			setup.Invoke(top, new object[] { no, plate });
			// The title text comes out as the page's key wrapped in braces.
			Assert.Equal("{" + key + "}", title.text);
		}
	}
}
