/*
 * Empty abstract base with a protected constructor, so only subclasses can create instances.
 */
namespace FOX3api
{
	public abstract class AbstractChangeableObject
	{
		protected AbstractChangeableObject()
		{
		}
	}
}
