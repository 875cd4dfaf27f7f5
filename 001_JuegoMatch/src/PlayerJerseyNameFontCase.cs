/// <summary>
/// Letter case in which the player's name is printed on the jersey.
/// </summary>
public enum PlayerJerseyNameFontCase {
	UPPER_CASE,
	LOWER_CASE,
	MIXED_CASE
}
