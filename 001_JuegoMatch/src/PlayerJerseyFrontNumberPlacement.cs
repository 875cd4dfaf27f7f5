/// <summary>
/// Whether a number is placed on the jersey front: off or on.
/// </summary>
public enum PlayerJerseyFrontNumberPlacement {
	OFF,
	ON
}
