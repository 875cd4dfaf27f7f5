/*
 * Carries an int bundleId, plus the inherited eventsMd5.
 */
namespace FOX3api
{
	public class BuyBundleInDto : BaseInputDto
	{
		public int bundleId { get; set; }
	}
}
