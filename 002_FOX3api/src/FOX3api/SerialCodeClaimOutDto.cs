/*
 * Adds a PresentedItem rewards list to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class SerialCodeClaimOutDto : SingleFoxUserOutDto
	{
		public List<PresentedItem> rewards { get; set; }
	}
}
