/*
 * Wraps a single PublicUser in a TokenOutputDto.
 */
namespace FOX3api
{
	public class PublicUserOutDto : TokenOutputDto
	{
		public PublicUser user { get; set; }
	}
}
