using System.Collections.Generic;
using FOX3api;
using Xunit;

// Gacha draw, step-up meta and discount.
public class GachaTests : GameTest
{
	readonly HomeProxy home;
	readonly GachaProxy gacha;
	readonly TutorialProxy tutorial;
	readonly List<GachaConfigMeta> metas = new List<GachaConfigMeta>
	{
		new GachaConfigMeta { id = 11, costAmount = 300, discountValue = 0.15f },
		new GachaConfigMeta { id = 12, costAmount = 1000 },
		new GachaConfigMeta { id = 13, costAmount = 3000 },
	};
	readonly ClientGachaEvent ev;

	public GachaTests()
	{
		Add<EventProxy>();
		tutorial = Add<TutorialProxy>();
		home = Add<HomeProxy>();
		gacha = Add<GachaProxy>();
		Db.ConfigGame = new ConfigGame { configClientParams = new ConfigClientParams { newTutorialGachaGroupId = 3 } };
		ev = new ClientGachaEvent { id = 7, groupId = 3, isStep = true, metas = metas, eventMeta = new EventMeta { eventId = 70 } };
	}

	// get_home_data as Home loads it: next step of group 3 / sheet 7 and the discount count of meta 11.
	void HomeData(int nextStep, int discountLeft, bool isStep = true)
	{
		ev.isStep = isStep;
		var groups = new Dictionary<int, GachaEventGroupDetail>
		{
			{ 3, new GachaEventGroupDetail { id = 3, gachaMetaIds = new() { 7 } } },
			{ 4, new GachaEventGroupDetail { id = 4, gachaMetaIds = new List<int>() } },
		};
		var login = new LoginOutDto
		{
			nextStep = new Dictionary<int, Dictionary<int, int>> { { 3, new Dictionary<int, int> { { 7, nextStep } } } },
			eventsCountStatus = new CountStatus
			{
				status = new Dictionary<ConfigEventType, Dictionary<int, CountAndResetTime>>
				{
					{ ConfigEventType.GACHA, new Dictionary<int, CountAndResetTime> { { 11, new CountAndResetTime { discountRemainingCount = discountLeft } }, { 7, new CountAndResetTime() } } }
				}
			},
			events = new GetEventsOutDto { events = new ClientEvents { gachaEvents = new() { ev }, gachaEventGroupDetails = groups } },
		};
		Http(home).SetDummyResponse(HttpCommand.get_home_data, login);
		home.GetHomeData();
		gacha.SetLoadedGachaEvents(home.LoginOutDto.events);
	}

	[Fact]
	public void Draw_returns_players_and_takes_the_step_meta()
	{
		HomeData(1, 1);
		HttpCommand cmd = 0;
		object got = null;
		gacha.SetCompleteCallback((c, r) => { cmd = c; got = r; });
		Http(gacha).SetDummyResponse(HttpCommand.gacha_draw, "{\"players\":[{\"inventoryId\":5,\"playerTypeId\":101}]}");
		gacha.WithdrawGacha(70, 7, ConfigGachaCategoryType.STANDARD, metas[0], 3, false);
		Pump(() => got != null);
		Assert.Equal(HttpCommand.gacha_draw, cmd);
		Assert.Equal(101, Assert.IsType<GachaDrawOutDto>(got).players[0].playerTypeId);
		Assert.True(gacha.IsSingleGacha());
		Assert.Same(metas[1], gacha.LastGachaConfigMeta);
		Assert.Equal(255, gacha.GetCost(metas[0]));
		Assert.False(gacha.IsLastGachaFree());
	}

	// GetMetaIndexByStepGacha: the server's next step, capped at the last meta; 0 for no step or a
	// non-step gacha.
	[Theory]
	[InlineData(true, -1, 0)]
	[InlineData(true, 5, 2)]
	[InlineData(false, 2, 0)]
	public void Step_index_is_capped(bool isStep, int nextStep, int index)
	{
		HomeData(nextStep, 0, isStep);
		Assert.Equal(index, gacha.GetMetaIndexByStepGacha(3, ev));
	}

	// GetCost: while discounts remain, cost - (int)(cost * discountValue), floored at 0; a null meta
	// costs 10,000,000.
	[Theory]
	[InlineData(300, 0.15f, 0, 300, false)]
	[InlineData(999, 0.1f, 1, 900, true)]
	[InlineData(300, 1.5f, 1, 0, true)]
	[InlineData(-1, 0f, 1, 10000000, false)]
	public void Discount_rule(int cost, float discount, int left, int expected, bool discounted)
	{
		HomeData(0, left);
		GachaConfigMeta meta = cost < 0 ? null : metas[0];
		if (meta != null) { meta.costAmount = cost; meta.discountValue = discount; }
		Assert.Equal(expected, gacha.GetCost(meta, out bool isDiscount));
		Assert.Equal(discounted, isDiscount);
	}

	// GetDictOfEventGroupDetails: during the tutorial only the tutorial group is offered.
	[Fact]
	public void Tutorial_sees_only_its_group()
	{
		HomeData(0, 0);
		tutorial.IsTutorialFinished = false;
		Assert.Equal(new[] { 3 }, gacha.GetDictOfEventGroupDetails().Keys);
		tutorial.IsTutorialFinished = true;
		Assert.Equal(2, gacha.GetDictOfEventGroupDetails().Count);
	}

	// A group naming a gacha sheet the client does not hold is passed over: Home's list of group events keeps
	// the held ones, and the free draw list gets no entry for it.
	[Fact]
	public void Group_naming_an_unknown_sheet_is_passed_over()
	{
		HomeData(0, 0);
		GachaEventGroupDetail paid = gacha.GetDictOfEventGroupDetails()[4];
		paid.categoryType = ConfigGachaCategoryType.STANDARD;
		paid.gachaMetaIds.AddRange(new[] { 8, 7 });
		Assert.Equal(new[] { ev }, gacha.GetClientGachaEventFromGroupDetails());
		Assert.Null(gacha.GetDrawInfoFromGroupDetail(new GachaEventGroupDetail { id = 5, categoryType = ConfigGachaCategoryType.LIMITED, gachaMetaIds = new() { 8 } }));
	}

	// get_gacha_status refreshes the daily counts; a free group is offered only while its daily count
	// lasts (or its reset time has passed), its event has not ended and the cost ticket is held.
	[Theory]
	[InlineData(1, 1, 0, 2, true)]
	[InlineData(0, 1, 0, 2, false)]
	[InlineData(0, -1, 0, 2, true)]
	[InlineData(1, 1, -1, 2, false)]
	[InlineData(1, 1, 1, 0, false)]
	public void Free_gacha_offered_by_status(int left, int resetHours, int endHours, int tickets, bool offered)
	{
		const long now = 1_700_000_000_000, hour = 3_600_000;
		Clock(now);
		HomeData(0, 0);
		Db.ConfigItems = new ConfigItems { configGachaTicketItem = new() { new ConfigGachaTicketItem { type = "T1" } } };
		user.items = new Items { gachaTicketItems = new() { { "T1", tickets } } };
		Add<ItemProxy>();
		Add<UserProxy>();
		metas[0].costType = ConfigCostType.TICKET;
		metas[0].costTicketType = "T1";
		ev.eventMeta.end = endHours == 0 ? 0 : now + endHours * hour;
		var status = new GachaStatusOutDto { eventsCountStatus = new CountStatus { status = new()
		{
			{ ConfigEventType.GACHA, new() { { 7, new CountAndResetTime { remainingCount = left, resetTime = now + resetHours * hour } } } }
		} } };
		Http(gacha).SetDummyResponse(HttpCommand.get_gacha_status, status);
		gacha.LoadGachaStatus();
		var group = new GachaEventGroupDetail { id = 3, categoryType = ConfigGachaCategoryType.LIMITED, gachaMetaIds = new() { 7 } };
		Assert.Equal(offered, gacha.GetDrawInfoFromGroupDetail(group) != null);
	}
}
