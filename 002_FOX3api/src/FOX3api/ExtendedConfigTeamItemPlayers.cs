/*
 * Team player config entry extended with its PlayerStats parameters.
 */
namespace FOX3api
{
	public class ExtendedConfigTeamItemPlayers : ConfigTeamItemPlayers
	{
		public PlayerStats parameters { get; set; }
	}
}
