/*
 * Holds an ok flag and a text string over AbstractOutputDto.
 */
namespace FOX3api
{
	public class CheckOutDto : AbstractOutputDto
	{
		public bool ok { get; set; }

		public string text { get; set; }
	}
}
