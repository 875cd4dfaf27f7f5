/*
 * Adds an integer bonusItems list to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PlayerTransferOutDto : SingleFoxUserOutDto
	{
		public List<int> bonusItems { get; set; }
	}
}
