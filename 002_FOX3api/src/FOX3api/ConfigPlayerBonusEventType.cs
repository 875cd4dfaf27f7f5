/*
 * Twelve bonus kinds valued 0 to 11: the RECV_ set first, then GIVE_ in the same order, so each
 * GIVE_ value is its RECV_ value plus 6.
 */
namespace FOX3api
{
	public enum ConfigPlayerBonusEventType
	{
		RECV_CLUB=0,
		RECV_LEAGUE=1,
		RECV_NATIONALITY=2,
		RECV_LIMITED_CLUB=3,
		RECV_LIMITED_LEAGUE=4,
		RECV_LIMITED_NATIONALITY=5,
		GIVE_CLUB=6,
		GIVE_LEAGUE=7,
		GIVE_NATIONALITY=8,
		GIVE_LIMITED_CLUB=9,
		GIVE_LIMITED_LEAGUE=10,
		GIVE_LIMITED_NATIONALITY=11
	}
}
