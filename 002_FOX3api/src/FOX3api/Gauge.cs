/*
 * Point gauge with a maximum and the current points for each side.
 */
namespace FOX3api
{
	public class Gauge
	{
		public int maxPoints { get; set; }
		public int opponentPoints { get; set; }
		public int userPoints { get; set; }
	}
}
