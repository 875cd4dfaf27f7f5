/*
 * Extends BasicTurn, so each instance also carries an inherited power value.
 */
namespace FOX3api
{
	public class AvailableMatch : BasicTurn
	{
		public int id { get; set; }

		// only for challenge
		public KadaiSelectedForTraining kadaiSelectedForTraining { get; set; }

		public PublicUser opponent { get; set; }
	}
}
