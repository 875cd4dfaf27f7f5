/*
 * Group league difficulty config adding an array of group ids.
 */
namespace FOX3api
{
	public class GroupLeagueDifficultyConfig : ConfigGroupLeagueDifficulty
	{
		public int[] groupIds { get; set; }
	}
}
