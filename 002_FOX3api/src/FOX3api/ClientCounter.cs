/*
 * A string key paired with a long value; MetricsInDto holds lists of these in counters.
 */
namespace FOX3api
{
	public class ClientCounter
	{
		public string key { get; set; }

		public long value { get; set; }
	}
}
