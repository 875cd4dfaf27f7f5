/*
 * Generic holder for two values exposed as settable left and right properties.
 */
namespace FOX3api
{
	public class JsonPair<L, R>
	{
		public L left { get; set; }
		public R right { get; set; }
	}
}
