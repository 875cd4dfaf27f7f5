/*
 * Declares no members of its own over PresentsOutDto.
 */
namespace FOX3api
{
	public class ClaimAllPresentsOutDto : PresentsOutDto
	{
	}
}
