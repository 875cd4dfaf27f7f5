/*
 * Holds Standing lists grouped by a Progress key, plus a remaining count and reset time.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TournamentStandingsOutDto : SingleFoxUserOutDto
	{
		public CountAndResetTime remaining { get; set; }

		public Dictionary<Progress, List<Standing>> standings { get; set; }
	}
}
