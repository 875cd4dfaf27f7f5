/*
 * Input DTO carrying a single integer id.
 */
namespace FOX3api
{
	public class IdInDto : BaseInputDto
	{
		public int id { get; set; }
	}
}
