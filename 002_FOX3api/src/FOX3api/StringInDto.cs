/*
 * Carries a single string payload on top of BaseInputDto, and StringOutDto mirrors it.
 */
namespace FOX3api
{
	public class StringInDto : BaseInputDto
	{
		public string str { get; set; }
	}
}
