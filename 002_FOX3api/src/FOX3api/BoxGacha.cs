/*
 * Holds a list of draw table entries together with an integer resetCount.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class BoxGacha : AbstractChangeableObject
	{
		public List<BoxGachaDrawTableEntry> drawTable { get; set; }

		public int resetCount { get; set; }
	}
}
