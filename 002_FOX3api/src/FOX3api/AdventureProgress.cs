/*
 * A counter pair, current and max; AdventureLeague holds two of them.
 */
namespace FOX3api
{
	public class AdventureProgress
	{
		public int current { get; set; }

		public int max { get; set; }
	}
}
