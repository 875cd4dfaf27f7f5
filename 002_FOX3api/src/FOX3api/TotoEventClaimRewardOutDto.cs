/*
 * Adds a presentedItems list to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TotoEventClaimRewardOutDto : SingleFoxUserOutDto
	{
		public List<PresentedItem> presentedItems { get; set; }
	}
}
