/*
 * Carries an int presentId, plus the inherited eventsMd5.
 */
namespace FOX3api
{
	public class ClaimPresentInDto : BaseInputDto
	{
		public int presentId { get; set; }
	}
}
