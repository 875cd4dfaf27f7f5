/*
 * Links an inventory id and a player type id to the PlayerReward describing that player.
 */
namespace FOX3api
{
	public class PlayerReturnType
	{
		public int inventoryId { get; set; }

		public PlayerReward player { get; set; }

		public int playerTypeId { get; set; }

		public PlayerReturnType()
		{
		}
	}
}
