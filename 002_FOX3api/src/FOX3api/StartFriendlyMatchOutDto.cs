/*
 * Holds the expectedResult, scenarios and stadium fields that StartMatchOutDto also has, plus a
 * friendId string and a long resetTime.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class StartFriendlyMatchOutDto : SingleFoxUserOutDto
	{
		public SimpleMatchResult expectedResult { get; set; }

		public string friendId { get; set; }
		public long resetTime { get; set; }
		public List<SimulationScenario> scenarios { get; set; }

		public Stadium stadium { get; set; }
	}
}
