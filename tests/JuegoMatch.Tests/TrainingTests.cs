using System.Collections.Generic;
using FOX3api;
using Xunit;

// D2: train a player with two partners.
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

		HttpCommand cmd = 0;
		object got = null;
		training.SetCompleteCallback((c, r) => { cmd = c; got = r; });
		Player trained = Fixtures.Player(1, 101, 2, 21);
		trained.potentialRating = 50;
		var after = new FoxUser { status = new Status(), players = new Players(), points = new Points() };
		Fixtures.Own(after, trained);
		Http(training).SetDummyResponse(HttpCommand.player_training, new PlayerTrainingOutDto { trainedPlayer = trained, foxUser = after });
		training.TrainPlayer();
		Assert.Equal(HttpCommand.player_training, cmd);
		Assert.Same(trained, training.GetLastTrainedPlayer());
		Assert.True(training.IsMaxExperience());
		Assert.Equal(20, training.LastTrainedMyDeckPotentialRatingIncrese);
	}
}
