using System.Collections.Generic;
using System.Linq;
using FOX3api;
using UnityEngine;
using Xunit;

// Background services: the server time on resume, the navigator's tips.
public class ServiceTests : GameTest
{
	// get_server_time only once logged in; its errors are ignored (an OK dialog would need a prefab).
	[Fact]
	public void Resume_asks_the_server_time_once_logged_in()
	{
		Add<EventProxy>();
		HomeProxy home = Add<HomeProxy>();
		ResumeProxy resume = Add<ResumeProxy>();
		Clock(1_000_000_000);
		Http(resume).SetDummyResponse(HttpCommand.get_server_time, new TokenOutputDto { serverTime = 2_000_000_000 });
		resume.gameObject.SendMessage("OnApplicationPause", false);
		Assert.True(HttpSendRequest.GetCurrentTime() < 1_500_000_000);
		home.LoginOutDto = new LoginOutDto();
		resume.gameObject.SendMessage("OnApplicationPause", false);
		Assert.True(HttpSendRequest.GetCurrentTime() >= 2_000_000_000);
		Http(resume).SetDummyResponse(HttpCommand.get_server_time, "{\"type\":\"X\",\"handling\":\"OK_DIALOG\"}", true);
		resume.gameObject.SendMessage("OnApplicationPause", false);
		Pump(() => Http(resume).isFinish);
		Assert.False(Http(resume).isSuccess);
	}

	// A tip is shown on its screen (a HOME one on every home screen) for the current season ("all"), by
	// probability, when its conditions on the home data (here the login days, 5) hold.
	[Theory]
	[InlineData(ConfigNaviOperatorType.BETWEEN, true, 3, 5)]
	[InlineData(ConfigNaviOperatorType.IN, false, 4, 6)]
	[InlineData(ConfigNaviOperatorType.LESS_THAN, false, 5)]
	[InlineData(ConfigNaviOperatorType.GREATER_EQUAL, true, 5)]
	[InlineData(ConfigNaviOperatorType.ODD, true, 0)]
	[InlineData(ConfigNaviOperatorType.ODD, false)]
	public void Navigator_tips_follow_their_conditions(ConfigNaviOperatorType op, bool shown, params int[] values)
	{
		ConfigNavigatorDetail Tip(int id, ConfigScreenType screen, string season = "all", int probability = 100) =>
			new ConfigNavigatorDetail { id = id, screen = screen, season = season, probability = probability, conditionIds = new() { 1 } };
		Db.ConfigNavigators = new ConfigNavigators
		{
			configNaviCondition = new() { new ConfigNaviCondition { id = 1, conditString = "numDayJoin", operatorType = op, values = values.Select(v => (long)v).ToList() } },
			configNavigatorDetail = new()
			{
				Tip(1, ConfigScreenType.HOME), Tip(2, ConfigScreenType.SHOP), Tip(3, ConfigScreenType.HOME_NEW, "summer"), Tip(4, ConfigScreenType.HOME_NEW, probability: 0),
			},
		};
		Db.ConfigGame = new ConfigGame { configClientParams = new ConfigClientParams { daysAsNewbie = 9 } };
		NaviProxy navi = Add<NaviProxy>();
		navi.SetHomeData(new LoginOutDto { lifetimeLoginDayCount = 5 });
		Assert.Equal(shown ? new[] { 1 } : new int[0], navi.CreateNextList(ConfigScreenType.HOME_NEW, new List<NaviProxy.Info>()).Select(i => i.id));
	}

	// The club stamina and the regular match tickets are the user's stamina and challenge tickets.
	[Fact]
	public void Navigator_reads_stamina_and_tickets_by_their_keys()
	{
		ConfigNaviCondition Cond(int id, string key, long value) =>
			new ConfigNaviCondition { id = id, conditString = key, operatorType = ConfigNaviOperatorType.EQUAL, values = new() { value } };
		Db.ConfigNavigators = new ConfigNavigators
		{
			configNaviCondition = new() { Cond(1, "clubStamina", 7), Cond(2, "numRegMatchTicket", 2) },
			configNavigatorDetail = new() { new ConfigNavigatorDetail { id = 1, screen = ConfigScreenType.HOME_NEW, season = "all", probability = 100, conditionIds = new() { 1, 2 } } },
		};
		Db.ConfigGame = new ConfigGame { configClientParams = new ConfigClientParams { daysAsNewbie = 9 } };
		user.status.stamina = new Stamina { currentValue = 7 };
		user.status.challengeTickets = new RecoverableItem { currentValue = 2 };
		NaviProxy navi = Add<NaviProxy>();
		navi.SetHomeData(new LoginOutDto());
		Assert.Equal(new[] { 1 }, navi.CreateNextList(ConfigScreenType.HOME_NEW, new List<NaviProxy.Info>()).Select(i => i.id));
	}
}
