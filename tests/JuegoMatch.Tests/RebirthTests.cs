/*
 * Exercises RebirthProxy's limit break. The constructor loads card fixtures and small rebirth
 * coefficient tables, then adds the proxies the rebirth flow reaches. Tests pick a target and a
 * material player, read the cost and success rate derived from those tables, and send the rebirth
 * either to a local server or as a dummy answer.
 */
using System.Collections.Generic;
using FOX3api;
using Xunit;

// Rebirth (limit break) of a player with a material player.
public class RebirthTests : GameTest
{
	readonly RebirthProxy rebirth;

	public RebirthTests()
	{
		Fixtures.Cards(Db);
		// Star counts other than the rarity ids: the rarity coefficient tables are keyed by stars.
		Db.ConfigCardTable.configRarity.ForEach(r => r.stars = r.id + 2);
		ConfigTraining t = Db.ConfigTraining;
		// Only 4 stars and grade 2 are priced, which is enough for the target used below. Rarity 2
		// gives 4 stars and 1 rebirth gives grade 2, so the cost is ceil(100 * 3) = 300.
		t.configRebirthCostRarityCoefficient = new() { new() { stars = 4, coefficient = 100 } };
		t.configRebirthCostGradeCoefficient = new() { new() { grade = 2, coefficient = 3 } };
		t.configRebirthTargetRarityCoefficient = new() { new() { stars = 3, coefficient = 2 }, new() { stars = 4, coefficient = 4 } };
		// Here the grade is the current rebirth count. In Success_rate row one, the target (4
		// stars, 1 rebirth) gives 4 * 1.5 = 6 and the material (4 stars, 0 rebirths) gives 4 * 1 =
		// 4, so 4 / 6 = 0.667. Row two gives 6 / 2 = 3, capped at 1.
		t.configRebirthTargetGradeCoefficient = new() { new() { grade = 0, coefficient = 1f }, new() { grade = 1, coefficient = 1.5f } };
		t.configRebirthMaterialRarityCoefficient = new() { new() { stars = 3, coefficient = 2 }, new() { stars = 4, coefficient = 4 } };
		t.configRebirthMaterialGradeCoefficient = new() { new() { grade = 0, coefficient = 1f }, new() { grade = 1, coefficient = 1.5f } };
		t.configRebirthEffect = new();
		Add<EventProxy>();
		Add<PlayerProxy>();
		Add<DeckProxy>();
		Add<MatchProxy>();
		Add<UserProxy>();
		rebirth = Add<RebirthProxy>();
		rebirth.CleanProxy();
	}

	// Cost ceil(rarity coef * grade coef of rebirths+1); target and material go out as player_rebirth, and the
	// answer's count gives the result: above 0 SUCCESS, 0 FAILURE, below 0 MASSIVE_FAILURE.
	[Fact]
	public void Rebirth_is_sent_and_its_count_gives_the_result()
	{
		Player target = Fixtures.Player(1, 101, 2, 21, 1), material = Fixtures.Player(2, 102, 2, 1);
		Fixtures.Own(user, target, material);
		// Training points equal to the cost are enough for CanDoLimitbreak.
		user.points = new Points { training = 300 };
		rebirth.rebirthPlayer = target;
		rebirth.SetPartnerPlayer(material);
		Assert.Equal(300, rebirth.GetRebirthTPCost());
		Assert.True(rebirth.CanDoLimitbreak());
		object got = null;
		rebirth.AddRebirthCallback((c, r) => got = r);
		Serve("player_rebirth", "{\"targetPlayer\":{\"inventoryId\":1,\"rebirths\":2},\"count\":1}");
		rebirth.ExecuteLimitbreak();
		Pump(() => got != null);
		Assert.StartsWith("service=player_rebirth&data={\"materialPlayerInventoryId\":2,\"targetPlayerInventoryId\":1", server.sent[0]);
		Assert.Equal(RebirthProxy.RebirthResult.SUCCESS, rebirth.GetResult());
		Assert.Equal(2, rebirth.GetRebirthPlayer().rebirths);
		// Dummy answers are handled inside ExecuteLimitbreak, so each result is read without
		// pumping.
		foreach (var (count, result) in new[] { (0, RebirthProxy.RebirthResult.FAILURE), (-1, RebirthProxy.RebirthResult.MASSIVE_FAILURE) })
		{
			Http(rebirth).SetDummyResponse(HttpCommand.player_rebirth, new PlayerRebirthOutDto { targetPlayer = target, count = count });
			rebirth.ExecuteLimitbreak();
			Assert.Equal(result, rebirth.GetResult());
		}
	}

	// GetPercentageOfSuccess = min(1, matRarity*matGrade / (tgtRarity*tgtGrade)), rounded to 3 decimals.
	[Theory]
	[InlineData(2, 1, 2, 0, 0.667f)]
	[InlineData(1, 0, 2, 1, 1f)]
	public void Success_rate(int targetRarity, int targetRebirths, int materialRarity, int materialRebirths, float rate)
	{
		rebirth.rebirthPlayer = Fixtures.Player(1, 101, targetRarity, 1, targetRebirths);
		rebirth.SetPartnerPlayer(Fixtures.Player(2, 102, materialRarity, 1, materialRebirths));
		Assert.Equal(rate, rebirth.GetPercentageOfSuccess());
	}
}
