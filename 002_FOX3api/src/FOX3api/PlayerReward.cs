/*
 * Snapshot of a rewarded player's id, rarity, level, limit break, skill level, potential rating
 * and stats.
 */
namespace FOX3api
{
	public class PlayerReward
	{
		public int level { get; set; }

		public int limitBreak { get; set; }

		public PlayerStats parameters { get; set; }

		public int playerId { get; set; }

		public int potentialRating { get; set; }

		public int rarity { get; set; }

		public int skillLevel { get; set; }

		public PlayerReward()
		{
		}
	}
}
