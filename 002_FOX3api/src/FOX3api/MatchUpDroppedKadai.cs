/*
 * Names a single kadai by id; the upgraded variant derives from it and adds XP.
 */
namespace FOX3api
{
	public class MatchUpDroppedKadai
	{
		public int kadaiId { get; set; }

		public MatchUpDroppedKadai()
		{
		}
	}
}
