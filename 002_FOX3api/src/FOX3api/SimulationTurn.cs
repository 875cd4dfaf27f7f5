/*
 * Holds plain data for one simulation turn: a Gauge, a GoalSide, navigatorDetailIds as one string,
 * and separate int-keyed PlayerStatus maps for the user's players and the opponent's players.
 */
using FOX3api;
using System.Collections.Generic;

namespace FOX3api
{
	public class SimulationTurn
	{
		public SimulationTurn()
		{
		}

		public Gauge gauge
		{
			get;
			set;
		}

		public string navigatorDetailIds
		{
			get;
			set;
		}

		public Dictionary<int, PlayerStatus> opponentPlayerStatuses
		{
			get;
			set;
		}

		public GoalSide side
		{
			get;
			set;
		}

		public Dictionary<int, PlayerStatus> userPlayerStatuses
		{
			get;
			set;
		}
	}
}
