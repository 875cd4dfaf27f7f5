/*
 * Holds a list of claimed days, a day count and a long previousLoginTs value.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class CampaignStatus : AbstractChangeableObject
	{
		public List<int> daysClaimed { get; set; }

		public int daysCount { get; set; }

		public long previousLoginTs { get; set; }
	}
}
