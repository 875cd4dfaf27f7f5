/*
 * One row of the drawTable list in BoxGacha, with six integer properties that all read as zero
 * when unset.
 */
namespace FOX3api
{
	public class BoxGachaDrawTableEntry : AbstractChangeableObject
	{
		public int boxGachaId { get; set; }

		public int breakLevel { get; set; }

		public int level { get; set; }

		public int rarity { get; set; }

		public int skillLevel { get; set; }

		public int targetId { get; set; }
	}
}
