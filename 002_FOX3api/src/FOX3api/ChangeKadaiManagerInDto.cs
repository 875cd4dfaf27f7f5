/*
 * Carries an int newManagerId, plus the inherited eventsMd5.
 */
namespace FOX3api
{
	public class ChangeKadaiManagerInDto : BaseInputDto
	{
		public int newManagerId { get; set; }
	}
}
