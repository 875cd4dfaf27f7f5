/*
 * Player effect states 0 to 4; TrainingClose is 5 and TrainingOpen 6.
 */
namespace FOX3api
{
	public enum PlayerEffectType
	{
		NONE=0,
		HERALD=1,
		OCCURRENCE=2,
		PROGRESS=3,
		ACHIEVEMENT=4,
		TrainingClose,
		TrainingOpen
	}
}
