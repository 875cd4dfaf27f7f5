/*
 * Carries a single string on AbstractOutputDto directly, without the token fields of
 * TokenOutputDto.
 */
namespace FOX3api
{
	public class StringOutDto : AbstractOutputDto
	{
		public string str { get; set; }
	}
}
