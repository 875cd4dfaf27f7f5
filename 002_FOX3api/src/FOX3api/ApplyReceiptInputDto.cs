/*
 * Carries currency, receipt and googleSignedData strings, plus the inherited eventsMd5.
 */
namespace FOX3api
{
	public class ApplyReceiptInputDto : BaseInputDto
	{
		public string currency { get; set; }

		public string googleSignedData { get; set; }

		public string receipt { get; set; }
	}
}
