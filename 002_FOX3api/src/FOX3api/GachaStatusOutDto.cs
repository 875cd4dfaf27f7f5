/*
 * Adds nextStep, an int-keyed map of int-to-int maps, to EventCountStatusOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GachaStatusOutDto : EventCountStatusOutDto
	{
		public Dictionary<int, Dictionary<int, int>> nextStep { get; set; }
	}
}
