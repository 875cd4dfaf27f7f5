/*
 * Reference wrapper around an int so a stored value can be changed in place.
 */
namespace FOX3api
{
	public class JsonCompatibleMutableInt
	{
		public int value { get; set; }
	}
}
