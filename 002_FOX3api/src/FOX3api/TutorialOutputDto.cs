/*
 * Empty AbstractOutputDto subclass that, like NullOutDto, adds no fields.
 */
namespace FOX3api
{
	public class TutorialOutputDto : AbstractOutputDto
	{
	}
}
