/*
 * Divergence and adventure proxies are answered through SetDummyResponse. The assertions right
 * after each request, with no Pump, show that the callback has already run by the time the request
 * method returns. The tests then check which difficulties, entry stages, conditions, divisions and
 * next stages the parsed status leaves unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Xunit;

// Divergence and adventure: what the status answers unlock.
public class UnlockTests : GameTest
{
	/// <summary>
	/// This holds the last callback's answer so each test can check its type.
	/// </summary>
	object got;

	// An entry-stage list alone decides; without it (mid-challenge) the next-tier flags do.
	// Only status-like conditions are shown on the road map.
	[Fact]
	public void Divergence_status_decides_what_is_unlocked()
	{
		Fixtures.Own(user, Fixtures.Player(1, 101, 1, 1));
		Add<MatchProxy>();
		DivergenceProxy div = Add<DivergenceProxy>();
		// While unlockedEntryStages is present, stage 11 stays locked even though its next-tier
		// flag is true.
		Http(div).SetDummyResponse(HttpCommand.get_divergence_status, new GetDivergenceMatchOutDto
		{
			currentDifficulty = 2, unlockedDifficulties = new() { 1, 2 },
			unlockedEntryStages = new() { 10 }, nextTierUnlock = new() { { 11, true } },
		});
		div.RequestGetDivergenceStatus((c, r) => got = r, null);
		Assert.IsType<GetDivergenceMatchOutDto>(got);
		Assert.Equal(2, div.NowSelectedInfo.difficultyId);
		Assert.True(div.IsUnlockedDifficulty(2));
		Assert.False(div.IsUnlockedDifficulty(3));
		Assert.True(div.IsUnlockedEntryStage(10));
		Assert.False(div.IsUnlockedEntryStage(11));

		// The reset answer has no entry-stage list, so the flags decide: 11 is true, 12 is false,
		// and 13 is absent and reads locked. The selected difficulty stays 2 even though this
		// answer carries none.
		Http(div).SetDummyResponse(HttpCommand.reset_divergence_status, new GetDivergenceMatchOutDto { nextTierUnlock = new() { { 11, true }, { 12, false } } });
		div.RequestResetDivergenceStatus((c, r) => got = r, null);
		Assert.True(div.IsUnlockedEntryStage(11));
		Assert.False(div.IsUnlockedEntryStage(12));
		Assert.False(div.IsUnlockedEntryStage(13));
		Assert.Equal(2, div.NowSelectedInfo.difficultyId);

		Assert.True(div.IsDispCondiiton(new ConfigDivergenceCondition { conditionType = ConfigDivergenceConditionType.WIN }));
		Assert.False(div.IsDispCondiiton(new ConfigDivergenceCondition { conditionType = ConfigDivergenceConditionType.OPEN_TIME }));
		// A null condition list reads false, while an empty list reads true.
		Assert.False(div.IsAllDispConditions(null));
		Assert.True(div.IsAllDispConditions(new List<ConfigDivergenceCondition>()));
	}

	// A history that holds no entry for the selected event has nothing to unlock.
	[Fact]
	public void Divergence_history_without_the_selected_event_unlocks_nothing()
	{
		DivergenceProxy div = Add<DivergenceProxy>();
		// The selected event 6 has no entry in a history that only holds event 5.
		div.NowSelectedInfo.eventId = 6;
		var history = new DivergenceHistory { historyList = new() { new DivergenceHistory.HistoryHeader { eventId = 5 } } };
		Assert.Empty(history.CheckUnlockDifficultyAndLeague());
	}

	// Divisions 1-5, 6-10, 11-20: the division follows the clear count; the next stage is the first not cleared.
	[Theory]
	[InlineData(4, RewardsGroup.DIVISION1, 4)]
	[InlineData(5, RewardsGroup.DIVISION2, 5)]
	[InlineData(10, RewardsGroup.DIVISION3, 10)]
	[InlineData(20, RewardsGroup.DIVISION3, -1)]
	public void Adventure_league_status_gives_division_and_next_stage(int cleared, RewardsGroup division, int next)
	{
		AdventureProxy adventure = Add<AdventureProxy>();
		// The stages are ids 100 to 119, and the first cleared ones are marked cleared. Worked: 5
		// clears fill DIVISION1's 5 stages, giving DIVISION2 and next index 5. With 20 clears,
		// every stage is done, giving -1.
		var stages = Enumerable.Range(0, 20).Select(i => new AdventureStage { id = 100 + i, cleared = i < cleared }).ToList();
		Http(adventure).SetDummyResponse(HttpCommand.get_adventure_league_status, new GetAdventureLeagueStatusOutDto
		{
			league = new AdventureLeague { id = 7, leagueId = 70 }, stages = stages,
			stagesCountByDivision = new() { { RewardsGroup.DIVISION1, 5 }, { RewardsGroup.DIVISION2, 5 }, { RewardsGroup.DIVISION3, 10 } },
		});
		adventure.RequestGetAdventureLeagueStatus((c, r) => got = r);
		Assert.IsType<GetAdventureLeagueStatusOutDto>(got);
		// NowLeagueId reads league.id 7, not leagueId 70.
		Assert.Equal(7, adventure.NowLeagueId);
		Assert.Equal(division, adventure.NowDivision);
		Assert.Equal(next, adventure.SearchNotClearAdventureStageIndex(stages));
	}
}
