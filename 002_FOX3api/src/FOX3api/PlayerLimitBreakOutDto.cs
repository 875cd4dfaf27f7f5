namespace FOX3api
{
	/// <summary>
	/// Limit break result carrying the new break level and the updated player.
	/// </summary>
	public class PlayerLimitBreakOutDto : SingleFoxUserOutDto
	{
		// new break level
		public int count { get; set; }

		// updated player data only
		public Player trainedPlayer { get; set; }
	}
}
