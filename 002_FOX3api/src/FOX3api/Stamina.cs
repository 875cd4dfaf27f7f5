/*
 * Stamina adds no members to RecoverableItem, and Status.stamina is typed to it.
 */
namespace FOX3api
{
	public class Stamina : RecoverableItem
	{
		public Stamina()
		{
		}
	}
}
