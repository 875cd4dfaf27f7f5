/*
 * Adds no members to BaseDto; CheckOutDto and CheckMatchSkippableOutDto derive from it.
 */
namespace FOX3api
{
	public class AbstractOutputDto : BaseDto
	{
	}
}
