/*
 * Three stadium styles; NUM_STADIUM_TYPES, declared last, equals their count, three.
 */
namespace JuegoMatch
{
	public enum StadiumType
	{
		BRITISH,
		GERMAN,
		SPANISH,
		NUM_STADIUM_TYPES
	}
}
