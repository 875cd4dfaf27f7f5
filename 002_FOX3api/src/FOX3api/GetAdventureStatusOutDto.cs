/*
 * Adds the current and the maximum AdventureDifficulty, the league list and lastPlayedLeague to
 * SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GetAdventureStatusOutDto : SingleFoxUserOutDto
	{
		public AdventureDifficulty difficulty { get; set; }

		public int lastPlayedLeague { get; set; }

		public List<AdventureLeague> leagues { get; set; }

		public AdventureDifficulty maxDifficulty { get; set; }
	}
}
