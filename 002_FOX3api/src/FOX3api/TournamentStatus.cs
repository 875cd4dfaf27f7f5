/*
 * Holds currentTournamentLvl, an eventClaimed flag, a Progress object and reqStamina as plain
 * properties on an AbstractChangeableObject.
 */
using FOX3api;
using System;

namespace FOX3api
{
	public class TournamentStatus : AbstractChangeableObject
	{
		public TournamentStatus()
		{
		}

		public int currentTournamentLvl
		{
			get;
			set;
		}

		public bool eventClaimed
		{
			get;
			set;
		}

		public Progress progress
		{
			get;
			set;
		}

		public int reqStamina
		{
			get;
			set;
		}
	}
}
