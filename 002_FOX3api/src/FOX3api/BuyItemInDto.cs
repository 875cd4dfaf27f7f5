/*
 * Carries an itemId and a shopId, plus the inherited eventsMd5.
 */
namespace FOX3api
{
	public class BuyItemInDto : BaseInputDto
	{
		public int itemId { get; set; }

		public int shopId { get; set; }
	}
}
