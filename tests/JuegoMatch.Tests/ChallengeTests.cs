/*
 * Checks ChallengeProxy in two ways. First, each request answered through the dummy response of
 * the proxy's HTTP sender must leave its answer in the field for that command, with the callback's
 * command checked after the first and last request. Second, XpCalc must give the expected start,
 * delta and newly-achieved flag for a given xp, and the expected values from UpdateXp part way and
 * near the end.
 */
using FOX3api;
using Xunit;

// A challenge started, trained, rested and finalized; the XP bar of a trained ability.
public class ChallengeTests : GameTest
{
	[Fact]
	public void Challenge_answers_are_kept_by_command()
	{
		ChallengeProxy challenge = Add<ChallengeProxy>();
		HttpCommand cmd = 0;
		challenge.SetCompleteCallback((c, r) => cmd = c);
		var status = new ChallengeStatusOutDto();
		Http(challenge).SetDummyResponse(HttpCommand.start_challenge, status);
		challenge.RequestStartChallenge(new StartChallengeInDto());
		Assert.Equal(HttpCommand.start_challenge, cmd);
		Assert.Same(status, challenge.challengeStatusOutDto);
		var trained = new KadaiTrainingOutDto();
		Http(challenge).SetDummyResponse(HttpCommand.kadai_training, trained);
		challenge.RequestKadaiTraining(new KadaiTrainingInDto());
		Assert.Same(trained, challenge.kadaiTrainingOutDto);
		var rest = new RestChallengeOutDto();
		Http(challenge).SetDummyResponse(HttpCommand.rest_challenge, rest);
		challenge.RequestRestChallenge(new RestChallengeInDto());
		Assert.Same(rest, challenge.restChallengeOutDto);
		var done = new FinalizeChallengeOutDto();
		Http(challenge).SetDummyResponse(HttpCommand.finalize_challenge, done);
		challenge.RequestFinalizeChallenge();
		Assert.Equal(HttpCommand.finalize_challenge, cmd);
		Assert.Same(done, challenge.finalizeChallengeOutDto);
		// Finalizing leaves the start answer in place rather than clearing it.
		Assert.Same(status, challenge.challengeStatusOutDto);
	}

	// The bar runs from the old xp towards xpToActivate (100): capped there, newly achieved when reached
	// (or by pseudo xp); an achieved ability stays full.
	[Theory]
	[InlineData(80, 50, false, false, 80, 20, true)]
	[InlineData(80, 10, false, false, 80, 10, false)]
	[InlineData(80, 10, false, true, 80, 20, true)]
	[InlineData(40, 10, true, false, 100, 0, false)]
	[InlineData(120, 10, false, false, 100, 0, false)]
	public void Xp_bar_of_a_trained_ability(int preXp, int add, bool achieved, bool pseudo, float start, float delta, bool newly)
	{
		// An xpToActivate of 100 is the cap in every row.
		var kadai = new KadaiProxy.PlayerKadai { configKadaiItemRarity = new ConfigKadaiItemRarity { xpToActivate = 100 }, kadai = new Kadai { psuedoXpAchieved = pseudo } };
		var xp = new ChallengeProxy.XpCalc(kadai, add, preXp, achieved);
		Assert.Equal((start, delta, newly), (xp.xpStart, xp.xpDelta, xp.bNewAchieved));
		// In row one, 80 + 50 is capped at 100, so delta is 20 and half way gives 90; 0.8 already
		// yields the full 100.
		Assert.Equal(start + delta / 2, xp.UpdateXp(0.5f));
		Assert.Equal(start + delta, xp.UpdateXp(0.8f));
	}
}
