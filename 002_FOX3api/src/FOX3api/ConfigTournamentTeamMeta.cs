/*
 * Tournament team metadata adding team power and item and player reward table ids.
 */
namespace FOX3api
{
	public class ConfigTournamentTeamMeta : ConfigTeamMetaBase
	{
		public int itemRewardTable { get; set; }
		public int playerRewardTable { get; set; }
		public int teamPower { get; set; }
	}
}
