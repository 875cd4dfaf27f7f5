/*
 * Adds the season, SimpleUser details keyed by integer, PvpLeagueData and a tournamentNameId to
 * SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PvpGetTournamentOutDto : SingleFoxUserOutDto
	{
		public PvpSeason season { get; set; }

		public Dictionary<int, SimpleUser> tournamentUserDetails { get; set; }

		public PvpLeagueData userData { get; set; }

		public int tournamentNameId { get; set; }
	}
}
