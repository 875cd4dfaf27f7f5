/*
 * Empty subclass of AbstractOutputDto that adds no fields of its own.
 */
namespace FOX3api
{
	public class NullOutDto : AbstractOutputDto
	{
	}
}
