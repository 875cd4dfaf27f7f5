/*
 * Empty root class; AbstractOutputDto derives from it.
 */
namespace FOX3api
{
	public class BaseDto
	{
	}
}
