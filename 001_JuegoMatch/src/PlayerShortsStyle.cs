/// <summary>
/// Shorts style codes kept as strings: "0" for shorts, "1" for pants.
/// </summary>
public static class PlayerShortsStyle {
	public const string SHORTS = "0";
	public const string PANTS  = "1";
}
