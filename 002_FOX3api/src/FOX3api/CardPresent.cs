/*
 * Seven integer properties describing one card present; any property left unset reads as zero.
 */
namespace FOX3api
{
	public class CardPresent
	{
		public int amount { get; set; }

		public int breakLevel { get; set; }

		public int level { get; set; }
		public int playerId { get; set; }

		public int rarityId { get; set; }

		public int rebirths { get; set; }

		public int skillLevel { get; set; }
	}
}
