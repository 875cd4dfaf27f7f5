/*
 * Holds the expected result, scenarios and a remainingSubs count on TokenOutputDto, with no
 * FoxUser.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class SubstitutePlayersOutDto : TokenOutputDto
	{
		public SimpleMatchResult expectedResult { get; set; }

		public int remainingSubs { get; set; }

		public List<SimulationScenario> scenarios { get; set; }
	}
}
