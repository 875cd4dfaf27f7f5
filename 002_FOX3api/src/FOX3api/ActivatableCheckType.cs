/*
 * Ten check kinds numbered 0 to 9, covering training counts, consecutive streaks, accident-free
 * runs and match wins.
 */
namespace FOX3api
{
	public enum ActivatableCheckType
	{
		TRAINING = 0,
		TRAINING_SUCCESSES = 1,
		EXCELLENTS = 2,
		CONSEC_TRAININGS = 3,
		CONSEC_NO_ACCIDENTS = 4,
		CONSEC_TRAINING_SUCCESSES = 5,
		CONSEC_EXCELLENTS = 6,
		WIN_MATCHES = 7,
		WIN_MATCHES_BY_SHUTOUT = 8,
		WIN_MATCHES_BY_3_DIFF = 9
	}
}
