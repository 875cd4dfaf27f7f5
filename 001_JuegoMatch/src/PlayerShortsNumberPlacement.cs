/// <summary>
/// Side of the shorts that carries the number, if any.
/// </summary>
public enum PlayerShortsNumberPlacement {
	NONE,
	LEFT,
	RIGHT
}
