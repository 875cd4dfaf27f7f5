/*
 * Adds an id, the kadai selected for training and the opposing public user to the basic turn data.
 */
namespace FOX3api
{
	public class MatchTurn : BasicTurn
	{
		public int id { get; set; }

		public KadaiSelectedForTraining kadaiSelectedForTraining { get; set; }

		public PublicUser opponent { get; set; }

		public MatchTurn()
		{
		}
	}
}
