/*
 * Script of one simulated match: an id, time and fullTime values, a focus sequence, group kadais,
 * opponent substitutions, a telop, navigator ids as one string and the list of turns.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class SimulationScenario
	{
		public FocusSequence focusSequence { get; set; }

		public int fullTime { get; set; }

		public List<GroupKadai> groupKadais { get; set; }

		public int id { get; set; }

		public string navigatorDetailIds { get; set; }

		public List<OpponentSub> opponentSubs { get; set; }

		public Telop telop { get; set; }

		public int time { get; set; }

		public List<SimulationTurn> turns { get; set; }

		public SimulationScenario()
		{
		}
	}
}
