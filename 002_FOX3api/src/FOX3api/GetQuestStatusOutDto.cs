/*
 * Adds the division list, current division, league division and official match ids, the official
 * matches, DivisionStats and forthcomingPlayers ids to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GetQuestStatusOutDto : SingleFoxUserOutDto
	{
		public List<Division> allDivisions { get; set; }

		public int currentDivisionId { get; set; }

		public int currentLeagueDivisionId { get; set; }

		public int currentOfficialMatchId { get; set; }

		public List<int> forthcomingPlayers { get; set; }

		public List<DivisionOfficialMatch> officialMatches { get; set; }

		public DivisionStats stats { get; set; }
	}
}
