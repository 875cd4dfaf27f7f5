/*
 * Holds a resetCount plus a stats dictionary that maps integers to integers.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class BoxGachaStatus
	{
		public int resetCount { get; set; }

		public Dictionary<int, int> stats { get; set; }
	}
}
