/*
 * Covers rules the client applies to its own data. AchievementProxy orders and marks achievements
 * built from events and the user's progress, and passes claim answers to the completion callback.
 * SortFilterHelper sorts and filters players by property, and GameWork splits user ids into a
 * prefix and the rest.
 */
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Xunit;

// Achievements, player sort and filter, user id prefix.
public class RulesTests : GameTest
{
	/// <summary>
	/// Stages are keyed from 1 in the order of reqs, and each one rewards item 900.
	/// </summary>
	static ClientAchievementEvent Ach(int id, ConfigLimitType limit, int priority, params int[] reqs) => new ClientAchievementEvent
	{
		id = id, limitType = limit, eventMeta = new EventMeta { priority = priority },
		stages = reqs.Select((r, i) => (r, i)).ToDictionary(x => x.i + 1, x => new ClientAchievementStage { req = x.r, rewardId = 900 }),
	};

	// Sorted by limit type (PERMANENT, DAILY, WEEKLY, MONTHLY, SHORT_TERM), then claimable first, then priority.
	[Fact]
	public void Achievements_sorted_then_claimed()
	{
		// Registers item 900, the reward every Ach stage names, which list[0].rewardItem resolves
		// to.
		Db.ConfigItems = new ConfigItems { configCurrencyItem = new() { new ConfigCurrencyItem { id = 900 } } };
		Add<ItemProxy>();
		EventProxy events = Add<EventProxy>();
		AchievementProxy achievements = Add<AchievementProxy>();
		events.SetEventsDataFromHomeData(new LoginOutDto { events = new GetEventsOutDto { events = new ClientEvents { achievementEvents = new List<ClientAchievementEvent>
		{
			Ach(1, ConfigLimitType.DAILY, 1, 5), Ach(2, ConfigLimitType.PERMANENT, 9, 5, 10), Ach(3, ConfigLimitType.PERMANENT, 5, 5, 7),
			Ach(4, ConfigLimitType.PERMANENT, 1, 3), Ach(5, ConfigLimitType.SHORT_TERM, 0, 1), Ach(6, ConfigLimitType.WEEKLY, 0, 1),
		} } } });
		user.achievements = new Achievements { achievementMap = new Dictionary<int, Achievement>
		{
			{ 1, new Achievement { count = 10 } }, { 3, new Achievement { count = 7, lastClaimedStage = 1 } },
			{ 4, new Achievement { count = 3, lastClaimedStage = 1 } }, { 5, new Achievement { count = 1 } },
		} };
		List<AchievementProxy.UserAchievement> list = achievements.GetLocalAchievements();
		// Among the PERMANENT ones, 3 leads because it is claimable (count 7, stage 1 claimed,
		// stage 2 needs 7). Next comes 4, which is cleared because its only stage is claimed,
		// ahead of 2, which has no record (priority 1 before 9). Then come DAILY 1 (10 of 5),
		// WEEKLY 6 and SHORT_TERM 5 (1 of 1).
		Assert.Equal(new[] { 3, 4, 2, 1, 6, 5 }, list.Select(a => a.clientAchievementEvent.id));
		Assert.Equal(new[] { true, false, false, true, false, true }, list.Select(a => a.achievementStage.isClaimable));
		Assert.True(list[1].isCleared);
		Assert.Equal(7, list[0].achievementStage.countNextRequirement);
		Assert.Equal(900, list[0].rewardItem.id);

		object got = null;
		achievements.SetCompleteCallback((c, r) => got = r);
		Http(achievements).SetDummyResponse(HttpCommand.claim_achievement, new LeagueEmblemsOutDto());
		achievements.ClaimAchievement(list[0]);
		Assert.IsType<LeagueEmblemsOutDto>(got);
	}

	// A completion callback that sets a new one and claims again gets the second answer to it.
	[Fact]
	public void Achievement_claimed_again_from_its_callback()
	{
		AchievementProxy achievements = Add<AchievementProxy>();
		// Every claim_achievement gets an empty object, so both claims complete, and the count of
		// sent bodies shows that the nested claim went out.
		Serve("claim_achievement", "{}");
		var claim = new AchievementProxy.UserAchievement { clientAchievementEvent = Ach(4, ConfigLimitType.PERMANENT, 1, 3) };
		object second = null;
		achievements.SetCompleteCallback((c, r) =>
		{
			achievements.SetCompleteCallback((c2, r2) => second = r2);
			achievements.ClaimAchievement(claim);
		});
		achievements.ClaimAchievement(claim);
		Pump(() => second != null);
		Assert.Equal(2, server.sent.Count);
	}

	// Stable bubble sort on several properties (later ones break ties); descending reverses; the
	// filter compares ToString values.
	[Fact]
	public void Players_sort_and_filter_by_properties()
	{
		var players = new List<Player>
		{
			Fixtures.Player(1, 101, 2, 5), Fixtures.Player(2, 101, 1, 9), Fixtures.Player(3, 101, 2, 3), Fixtures.Player(4, 101, 1, 9),
		};
		// The four players have rarities 2,1,2,1 and levels 5,9,3,9. Ascending by rarity then
		// level gives 2 and 4 (tied, kept in input order), then 3 (level 3), then 1 (level 5).
		Assert.Equal(new[] { 2, 4, 3, 1 }, SortFilterHelper.SortListWithMultipleProperties(players, new[] { "rarity", "level" }).Select(p => p.inventoryId));
		// Descending is the exact reverse, so the tied 4 and 2 swap as well.
		Assert.Equal(new[] { 1, 3, 4, 2 }, SortFilterHelper.SortListWithMultipleProperties(players, new[] { "rarity", "level" }, false).Select(p => p.inventoryId));
		Assert.Equal(new[] { 1, 2, 3, 4 }, players.Select(p => p.inventoryId));
		Assert.Equal(new[] { 1, 3 }, SortFilterHelper.FilterObjectsByProperty(players, "rarity", "2").Select(p => p.inventoryId));
	}

	// "prefix-id" ids; a 5-character first part of two is an id, not a prefix.
	[Theory]
	[InlineData("abc-12345", "abc", "12345")]
	[InlineData("12345-xyz", null, "12345-xyz")]
	[InlineData("a-b-c", "a", "b-c")]
	[InlineData("12345", null, "12345")]
	[InlineData("a-b-c-d", null, "a-b-c-d")]
	public void User_id_prefix(string id, string prefix, string rest)
	{
		// A three-part id splits at its first hyphen. The four-part id, and the one whose first
		// part has 5 characters, get no prefix and come back whole.
		Assert.Equal(prefix, GameWork.GetUserIdPrefix(id));
		Assert.Equal(rest, GameWork.RemoveUserIdPrefix(id));
	}
}
