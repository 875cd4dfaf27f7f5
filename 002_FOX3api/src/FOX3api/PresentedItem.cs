/*
 * Close to Present, but it names the expiry expTime, adds rebirths and has no stats boost, so
 * mapping between them must handle those differences.
 */
namespace FOX3api
{
	public class PresentedItem
	{
		public int breakLevel { get; set; }

		public long expTime { get; set; }

		public int itemId { get; set; }

		public int level { get; set; }

		public bool newPresent { get; set; }

		public int presentId { get; set; }

		public int rarityId { get; set; }

		public int rebirths { get; set; }

		public int skillLevel { get; set; }

		public string text { get; set; }

		public long timestamp { get; set; }

		public string title { get; set; }

		public PresentedItem()
		{
		}
	}
}
