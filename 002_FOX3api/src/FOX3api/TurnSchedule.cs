/*
 * Holds turn counters and a matchPositions list; nothing here ties currentTurn to totalTurns or to
 * the list's length.
 */
using FOX3api;
using System.Collections.Generic;

namespace FOX3api
{
	public class TurnSchedule : AbstractChangeableObject
	{
		public TurnSchedule()
		{
		}

		public int currentTurn
		{
			get;
			set;
		}

		public List<int> matchPositions
		{
			get;
			set;
		}

		public bool newTurn
		{
			get;
			set;
		}

		public int totalTurns
		{
			get;
			set;
		}
	}
}
