/*
 * Bonus kinds numbered explicitly from zero through five, backed by int.
 */
namespace JuegoMatch.MatchAdvertise
{
	public enum MatchAdvertiseBonusTypes : int
	{
		Tactic = 0,
		Club = 1,
		ClubLimited = 2,
		World = 3,
		WorldLimited = 4,
		GroupKadai = 5, 
	}
}
