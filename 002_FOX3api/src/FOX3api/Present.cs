/*
 * A present entry with item fields, rarity, level, break and skill levels, a stats boost, text and
 * title, plus a long expiration time and timestamp.
 */
namespace FOX3api
{
	public class Present
	{
		public int breakLevel { get; set; }

		public long expirationTime { get; set; }

		public int itemId { get; set; }

		public int level { get; set; }

		public bool newPresent { get; set; }

		public int presentId { get; set; }

		public int rarityId { get; set; }

		public int skillLevel { get; set; }

		public PlayerStats statsBoost { get; set; }

		public string text { get; set; }

		public long timestamp { get; set; }

		public string title { get; set; }

		public Present()
		{
		}
	}
}
