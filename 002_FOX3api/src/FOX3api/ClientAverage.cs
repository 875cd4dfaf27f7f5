/*
 * A string key paired with a double value; MetricsInDto holds lists of these in averages.
 */
namespace FOX3api
{
	public class ClientAverage
	{
		public string key { get; set; }

		public double value { get; set; }
	}
}
