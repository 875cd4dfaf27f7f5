/// <summary>
/// Player display helpers.
/// </summary>
public static class PlayerUtil
{
	/// <summary>
	/// Display positions that are no formation position (those start at 1; -1 is none).
	/// </summary>
	public enum DisplayPosition
	{
		CAPTAIN = 0
	}
}
