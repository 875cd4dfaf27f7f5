/*
 * Adds a list of PresentedItem presents to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class LeagueEmblemsOutDto : SingleFoxUserOutDto
	{
		public List<PresentedItem> presents { get; set; }
	}
}
