namespace FOX3api
{
	/// <summary>
	/// Rebirth result with a count and the updated target player.
	/// </summary>
	public class PlayerRebirthOutDto : SingleFoxUserOutDto
	{
		public int count { get; set; }

		public Player targetPlayer { get; set; }
	}
}
