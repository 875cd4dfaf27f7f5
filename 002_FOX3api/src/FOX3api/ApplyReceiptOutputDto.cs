/*
 * Adds omakeItems, a List of int, to SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ApplyReceiptOutputDto : SingleFoxUserOutDto
	{
		public List<int> omakeItems { get; set; }
	}
}
