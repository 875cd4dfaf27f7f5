/*
 * Adds a league map and the static PvP config to the season config it inherits.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class PvpSeason : ConfigPvpSeason
	{
		public Dictionary<int, PvpLeague> leagues { get; set; }

		public ConfigPvpStatic pvpStatic { get; set; }

		public PvpSeason()
		{
		}
	}
}
