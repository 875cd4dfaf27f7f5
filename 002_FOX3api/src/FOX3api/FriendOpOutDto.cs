/*
 * Declares no members of its own and carries only what SingleFoxUserOutDto carries.
 */
namespace FOX3api
{
	public class FriendOpOutDto : SingleFoxUserOutDto
	{
	}
}
