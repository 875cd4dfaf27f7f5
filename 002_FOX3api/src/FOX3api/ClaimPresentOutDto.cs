/*
 * Declares no members of its own over SingleFoxUserOutDto.
 */
namespace FOX3api
{
	public class ClaimPresentOutDto : SingleFoxUserOutDto
	{
	}
}
