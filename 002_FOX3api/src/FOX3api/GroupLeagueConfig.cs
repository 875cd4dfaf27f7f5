/*
 * Group league config adding arrays of practice team ids and stage ids.
 */
namespace FOX3api
{
	public class GroupLeagueConfig : ConfigGroupLeague
	{
		public int[] practiceTeamIds { get; set; }
		public int[] stageIds { get; set; }
	}
}
