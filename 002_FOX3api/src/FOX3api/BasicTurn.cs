/*
 * Base type that holds a single power value, and AvailableMatch inherits it.
 */
namespace FOX3api
{
	public class BasicTurn
	{
		public int power { get; set; }
	}
}
