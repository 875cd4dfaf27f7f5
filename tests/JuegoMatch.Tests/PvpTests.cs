using System.Collections.Generic;
using FOX3api;
using Xunit;

// League status, then the points a win is expected to bring (CalcExpectedPoint):
// (oppRate*matchWinPoint + 50*possessionCoeff + giant killing (rate diff*coeff, only if positive)) * streak rate,
// the rate taken for one more win than the streak (capped at the table's max), or for 1 win after a won last match.
public class PvpTests : GameTest
{
	[Theory]
	[InlineData(0, true, true, 80, 528)]
	[InlineData(0, true, false, 80, 440)]
	[InlineData(0, true, true, 120, 440)]
	[InlineData(5, false, true, 80, 576)]
	[InlineData(0, false, true, 80, 480)]
	public void Status_then_expected_points(int streak, bool lastWon, bool giant, int ownRate, int points)
	{
		Db.ConfigPvp = new ConfigPvp
		{
			configPvpLeagueDivision = new() { new ConfigPvpLeagueDivision { id = 2, matchWinPoint = 3, possessionCoeff = 2, giantKillingCoeff = 4 } },
			configPvpWinStreakBonus = new List<ConfigPvpWinStreakBonus>
			{
				new ConfigPvpWinStreakBonus { leagueId = 1, division = 2, winStreaks = 1, winStreaksCoeff = 1.1f },
				new ConfigPvpWinStreakBonus { leagueId = 1, division = 2, winStreaks = 2, winStreaksCoeff = 1.2f },
			},
		};
		PvpLeagueProxy pvp = Add<PvpLeagueProxy>();
		pvp.CurrentLeagueId = 1;
		var league = new PvpLeagueData
		{
			division = 2, winningStreaks = streak,
			matchingDataPerDay = new Dictionary<int, List<PvpMatchingData>> { { 1, new List<PvpMatchingData> { new PvpMatchingData { userScore = lastWon ? 2 : 0, opponentScore = 1 } } } },
		};
		PvpGetStatusOutDto status = null;
		Http(pvp).SetDummyResponse(HttpCommand.pvp_get_status, new PvpGetStatusOutDto
		{
			automatchesLimit = 5,
			userData = new PvpSeasonData { dayOfSeason = 3, leaguesData = new() { { 1, league } } },
		});
		pvp.GetStatus(s => status = s);
		Assert.NotNull(status);
		Assert.Equal(5, pvp.AutoMatchesLimit);
		Assert.Equal(points, pvp.CalcExpectedPoint(100, ownRate, giant));
	}

	// Season arithmetic: days left counting today (clamped to 0); the season starts (season-1)*length days after the origin.
	[Theory]
	[InlineData(5, 10)]
	[InlineData(0, 14)]
	[InlineData(20, 0)]
	public void Season_days(int day, int remain)
	{
		Db.ConfigPvp = new ConfigPvp { configPvpStatic = new ConfigPvpStatic { pvpSeasonLengthInDays = 14, pvpDayLengthInMinutes = 1440, pvpOriginDate = "2026-01-01 00:00:00" } };
		PvpLeagueProxy pvp = Add<PvpLeagueProxy>();
		Http(pvp).SetDummyResponse(HttpCommand.pvp_get_status, new PvpGetStatusOutDto { userData = new PvpSeasonData { seasonNumber = 3, dayOfSeason = day } });
		pvp.GetStatus(s => { });
		Assert.Equal(remain, pvp.GetRemainDay());
		Assert.Equal(new System.DateTime(2026, 1, 29, 0, 0, 0, System.DateTimeKind.Local).ToUniversalTime(), pvp.GetSeasonStartDateUtc());
	}

	// The auto match is prepared for the league (token kept), then started with the token.
	[Fact]
	public void Auto_match_is_prepared_then_started()
	{
		Fixtures.Own(user, Fixtures.Player(1, 101, 1, 1));
		Add<MatchProxy>();
		PvpLeagueProxy pvp = Add<PvpLeagueProxy>();
		string token = null;
		Http(pvp).SetDummyResponse(HttpCommand.pvp_prepare_automatch, new PvpPrepareAutoMatchOutDto { autoMatchToken = "T" });
		pvp.PrepAutoMatch(1, r => token = r.autoMatchToken);
		Assert.Equal("T", token);
		Assert.Equal("T", pvp.AutoMatchToken);
		PvpAutoMatchOutDto auto = null;
		Http(pvp).SetDummyResponse(HttpCommand.pvp_start_automatch, new PvpAutoMatchOutDto { pvpAutoMatchStatus = AutoMatchStatus.COMPLETED });
		pvp.StartAutoMatch(pvp.AutoMatchToken, r => auto = r);
		Assert.Equal(AutoMatchStatus.COMPLETED, auto.pvpAutoMatchStatus);
		Assert.Same(auto, pvp.AutoMatchDto);
	}

	// Ranking and record answers are kept and handed on; an unranked user (rank 0) is placed last.
	[Fact]
	public void Ranking_and_record_are_fetched()
	{
		PvpLeagueProxy pvp = Add<PvpLeagueProxy>();
		PvpRankingOutDto ranking = null;
		Http(pvp).SetDummyResponse(HttpCommand.pvp_get_ranking, new PvpRankingOutDto());
		pvp.GetRanking(3, 1, RankingType.TOP_RANKING, r => ranking = r);
		Assert.NotNull(ranking);
		Assert.Same(ranking, pvp.RankingDto);
		PvpHistoryOutputDto history = null;
		Http(pvp).SetDummyResponse(HttpCommand.pvp_get_history, new PvpHistoryOutputDto());
		pvp.GetHistory(1, r => history = r);
		Assert.NotNull(history);
		Assert.Same(history, pvp.HistoryDto);
		Assert.Equal(500, PvpLeagueProxy.GetNormalizedRank(0, 500));
		Assert.Equal(7, PvpLeagueProxy.GetNormalizedRank(7, 500));
	}

	// Going to the ranking shows the busy cover; a failed ranking request hides it again before the failure callback.
	[Fact]
	public void Failed_ranking_hides_the_busy_cover()
	{
		Add<HomeProxy>();
		PvpLeagueProxy pvp = Add<PvpLeagueProxy>();
		bool failed = false;
		Http(pvp).SetDummyResponse(HttpCommand.pvp_get_ranking, "{\"type\":\"X\",\"handling\":\"IGNORE\"}", true);
		pvp.GotoRanking(() => { }, () => failed = true);
		Assert.True(failed);
		Assert.False(root.transform.Find("CommMarkPanel/FullScreen").gameObject.activeSelf);
	}
}
