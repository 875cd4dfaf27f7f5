/*
 * Group league stage config adding a captain id and a nationality id.
 */
namespace FOX3api
{
	public class GroupLeagueStageConfig : ConfigGroupLeagueStage
	{
		public int captainId { get; set; }
		public int nationalityId { get; set; }
	}
}
