/*
 * Adds a remaining count and reset time, reqStamina, tournamentLvl and an integer winRewards list
 * to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TournamentJoinOutDto : SingleFoxUserOutDto
	{
		public CountAndResetTime remaining { get; set; }

		public int reqStamina { get; set; }

		public int tournamentLvl { get; set; }

		public List<int> winRewards { get; set; }
	}
}
