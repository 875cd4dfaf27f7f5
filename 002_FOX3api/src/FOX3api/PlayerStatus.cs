/*
 * Extends the basic player status with the active action, the current match-up and stamina as a
 * percentage.
 */
namespace FOX3api
{
	public class PlayerStatus : BasicPlayerStatus
	{
		public PlayerAction active { get; set; }

		public MatchUp matchUp { get; set; }

		public int staminaPercentage { get; set; }

		public PlayerStatus()
		{
		}
	}
}
