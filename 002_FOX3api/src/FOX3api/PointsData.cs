/*
 * Declares no members of its own; RankingData derives from it to add a name and a rank.
 */
namespace FOX3api
{
	public class PointsData : IIdProvider
	{
		public PointsData()
		{
		}
	}
}
