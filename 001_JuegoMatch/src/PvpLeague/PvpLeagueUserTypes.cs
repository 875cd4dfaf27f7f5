/// <summary>
/// Whose entry a tournament or ranking widget shows; it picks the colours.
/// </summary>
public enum PvpLeagueUserTypes
{
	User,
	Opponent,
	Friend,
	Other
}
