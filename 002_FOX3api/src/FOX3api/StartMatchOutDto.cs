/*
 * Implements IStartMatchResponse on top of SingleFoxUserOutDto with group kadais, the expected
 * result, scenarios, the stadium and stamina. It has no logic; every member is an auto-property
 * that starts null until assigned.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class StartMatchOutDto : SingleFoxUserOutDto, IStartMatchResponse
	{
		public List<GroupKadai> allMatchGroupKadais { get; set; }
		public SimpleMatchResult expectedResult { get; set; }
		public List<SimulationScenario> scenarios { get; set; }
		public Stadium stadium { get; set; }
		public Stamina stamina { get; set; }
	}
}
