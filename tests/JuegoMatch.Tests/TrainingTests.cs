using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Xunit;

// Train a player with two partners.
public class TrainingTests : GameTest
{
	[Fact]
	public void Training_cost_experience_and_result()
	{
		Fixtures.Cards(Db);
		Player target = Fixtures.Player(1, 101, 2, 20);
		target.experience = 1950;
		target.potentialRating = 30;
		Fixtures.Own(user, target, Fixtures.Player(2, 102, 1, 6), Fixtures.Player(3, 103, 1, 11));
		user.points = new Points { training = 179 };
		var events = Add<EventProxy>();
		Add<PlayerProxy>();
		Add<DeckProxy>();
		Add<MatchProxy>();
		Add<TutorialProxy>();
		Add<UserProxy>();
		TrainingProxy training = Add<TrainingProxy>();
		events.SetEventsDataFromHomeData(new LoginOutDto { events = new GetEventsOutDto { events = new ClientEvents { trainingEvents = new List<ClientTrainingEvent>
		{
			new ClientTrainingEvent { eventType = ConfigTrainingEventType.XP_UP, coefficient = 2f, eventMeta = new EventMeta() },
			new ClientTrainingEvent { eventType = ConfigTrainingEventType.NORMAL, coefficient = 1.5f, eventMeta = new EventMeta() },
		} } } });

		training.SetTrainingPlayer(1);
		training.SetTrainingPartners(new List<int> { 2, 3 });
		// Partner xp: min + (max-min)*(level-1)/(maxLevel-1); x1.5 for the same position group; total x2 (XP_UP).
		Assert.Equal((200 * 3 / 2 + 300) * 2, training.GetTotalAcquirableExperience());
		// round(level 20 * 1.5) * 2 partners * rarity 2 coefficient 2 * NORMAL event 1.5
		Assert.Equal(180, training.GetTrainingCost());
		Assert.False(training.CanDoTraining());
		user.points.training = 180;
		Assert.True(training.CanDoTraining());
		Assert.Equal(0.5f, training.GetNormalizedPrevExperience());
		Assert.Equal(20, training.GetLevelForExperienceAndRarity(2, 1950));
		Assert.Equal(21, training.GetLevelForExperienceAndRarity(2, 2500));

		object got = null;
		training.SetCompleteCallback((c, r) => got = r);
		string trained = "{\"inventoryId\":1,\"rarity\":2,\"level\":21,\"experience\":2000,\"potentialRating\":50}";
		Serve("player_training", "{\"trainedPlayer\":" + trained + ",\"foxUser\":{\"players\":{\"playersByInventoryId\":{\"1\":" + trained + "}}}}");
		training.TrainPlayer();
		Pump(() => got != null);
		Assert.StartsWith("service=player_training&data={\"trainedPlayerInventoryId\":1,\"usedPlayersInventoryId\":[2,3]", server.sent[0]);
		Assert.Equal(21, training.GetLastTrainedPlayer().level);
		Assert.True(training.IsMaxExperience());
		Assert.Equal(20, training.LastTrainedMyDeckPotentialRatingIncrese);
	}

	// The result screen counts experience for the length of its "LevelUpText" clip, 0 without one; an
	// unchanged value must still end the count and call back.
	[Fact]
	public void Experience_count_of_no_length_and_no_change_ends()
	{
		var label = new GameObject("CurrentValue").AddComponent<UILabel>();
		label.transform.parent = root.transform;
		bool done = false;
		NumberChangingAnimation.Create(label.gameObject).RunAnimationWithDuration(0f, 1950, 1950, () => done = true);
		StandIn.Step(0.02f);
		Assert.True(done);
	}

	// A coach-item partner grants what the target still needs to reach max level (level 20 at 1950
	// xp, cap 2000: 50).
	[Fact]
	public void Coach_item_partner_grants_the_experience_to_max_level()
	{
		Fixtures.Cards(Db);
		Db.ConfigPlayers.configPlayer[2].playerItemType = ConfigPlayerItemType.COACH_PLAYER;
		Player target = Fixtures.Player(1, 101, 2, 20);
		target.experience = 1950;
		Fixtures.Own(user, target, Fixtures.Player(3, 103, 1, 1));
		Add<EventProxy>();
		Add<PlayerProxy>();
		TrainingProxy training = Add<TrainingProxy>();
		training.SetTrainingPlayer(1);
		training.SetTrainingPartners(new List<int> { 3 });
		Assert.Equal(50, training.GetTotalAcquirableExperience());
	}

	// A player at the rarity's cap (level 21, 2000 xp) reads as level 21 in the training preview.
	[Fact]
	public void Experience_at_the_cap_is_the_max_level()
	{
		Fixtures.Cards(Db);
		Fixtures.Own(user, Fixtures.Player(1, 101, 2, 21));
		Add<PlayerProxy>();
		TrainingProxy training = Add<TrainingProxy>();
		training.SetTrainingPlayer(1);
		Assert.Equal(21, training.GetLevelForExperienceAndRarity(2, training.trainingPlayer.experience));
	}
}
