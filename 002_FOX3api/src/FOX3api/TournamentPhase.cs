/*
 * Phases 0 to 4 are explicit; the rest take 5 to 10 as listed, so Tournament_Of_16 is 8 but
 * Tournament_Of_4 is 9.
 */
namespace FOX3api
{
	public enum TournamentPhase
	{
		QUARTER=0,
		SEMI=1,
		FINAL=2,
		COMPLETED_LOST=3,
		COMPLETED_WIN=4,
		Completed_Tournament,
		Preliminaries,
		Tournament_LossLeage,
		Tournament_Of_16,
		Tournament_Of_4,
		Tournament_Of_8
	}
}
