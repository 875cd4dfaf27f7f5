/*
 * Resets the registered callbacks of each listed proxy singleton in one call, in the fixed order
 * shown, inside a single profiler sample.
 */
using Torravan;

public class MainProxy : SingletonMono<MainProxy>
{
    public void Init()
    {

    }

	public void ClearCallback()
	{
		// The sample is labelled with this method's name and is closed by the EndSample at the
		// end. A throw from any proxy would skip the remaining proxies and leave the sample open.
		ProfilerUtility.BeginSample("MainProxy::ClearCallback()");

		NaviProxy.instance.ClearCallback();
		UserProxy.instance.ClearCallback();
		AchievementProxy.instance.ClearCallback();
		HomeProxy.instance.ClearCallback();
		PlayerProxy.instance.ClearCallback();
		PresentProxy.instance.ClearCallback();
		TrainingProxy.instance.ClearCallback();
		RebirthProxy.instance.ClearCallback();
		EvolutionProxy.instance.ClearCallback();
		TransferProxy.instance.ClearCallback();
		DeckProxy.instance.ClearCallback();
		EventProxy.instance.ClearCallback();
		GachaProxy.instance.ClearCallback();
		MatchProxy.instance.ClearCallback();
		MatchSummaryProxy.instance.ClearCallback();
		PvpLeagueProxy.instance.ClearCallback();
		KadaiProxy.instance.ClearCallback();
		ChallengeProxy.instance.ClearCallback();
		// This ClearCallback is inherited, since LocalizationProxy declares none of its own.
		LocalizationProxy.instance.ClearCallback();

		ShopProxy.instance.ClearCallback();
		ItemProxy.instance.ClearCallback();

		SocialProxy.instance.ClearCallback();
		FriendProxy.instance.ClearCallback();
		DivergenceProxy.instance.ClearCallback();
		SoundProxy.instance.ClearCallback();
		TutorialProxy.instance.ClearCallback();
		AnalyticsProxy.instance.ClearCallback();

		PointTransferProxy.instance.ClearCallback();

		ResumeProxy.instance.ClearCallback();

		AdventureProxy.instance.ClearCallback();

		NotificationsProxy.instance.ClearCallback();

		ProfilerUtility.EndSample();
	}
}
