/*
 * Three conditions for an end reward, valued 0 to 2: cleared, excellent count, won matches.
 */
namespace FOX3api
{
	public enum ChallengeEndRewardConditionType
	{
		CLEARED = 0,
		EXCELLENT_COUNT = 1,
		WON_MATCHES = 2
	}
}
