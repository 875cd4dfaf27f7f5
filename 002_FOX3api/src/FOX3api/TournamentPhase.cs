namespace FOX3api
{
	public enum TournamentPhase
	{
		/// <summary>
		/// The phases run in order to one of two completed states.
		/// </summary>
		QUARTER=0,
		SEMI=1,
		FINAL=2,
		COMPLETED_LOST=3,
		COMPLETED_WIN=4
	}
}
