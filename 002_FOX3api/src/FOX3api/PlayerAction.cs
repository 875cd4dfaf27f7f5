/*
 * An action type paired with an int target; MatchUp derives from it and PlayerStatus holds one.
 */
namespace FOX3api
{
	public class PlayerAction
	{
		public PlayerActionType action { get; set; }

		public int target { get; set; }
	}
}
