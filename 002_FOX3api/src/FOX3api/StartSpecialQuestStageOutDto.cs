/*
 * Has the match-start fields of StartMatchOutDto except allMatchGroupKadais, but builds on
 * EventCountStatusOutDto and does not declare IStartMatchResponse.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class StartSpecialQuestStageOutDto : EventCountStatusOutDto
	{
		public SimpleMatchResult expectedResult { get; set; }
		public List<SimulationScenario> scenarios { get; set; }
		public Stadium stadium { get; set; }
		public Stamina stamina { get; set; }
	}
}
