/*
 * Adds a name and an int rank to PointsData, with no range enforced on the rank here.
 */
namespace FOX3api
{
	public class RankingData : PointsData
	{
		public string name { get; set; }

		public int rank { get; set; }

		public RankingData()
		{
		}
	}
}
