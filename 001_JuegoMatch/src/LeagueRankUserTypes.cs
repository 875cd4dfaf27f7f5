/// <summary>
/// Classifies whose entry a league ranking row represents: user, opponent, friend, other.
/// </summary>
public enum LeagueRankUserTypes {
	User,
	Opponent,
	Friend,
	Other
}
