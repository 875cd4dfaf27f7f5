/*
 * Holds only two integer properties, x and y, with no other state.
 */
namespace FOX3api
{
	public class BasicPlayerStatus
	{
		public int x { get; set; }
		public int y { get; set; }
	}
}
