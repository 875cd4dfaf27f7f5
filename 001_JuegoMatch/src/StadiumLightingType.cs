/// <summary>
/// Index = set * 3 + time of day, so NIGHT_1 = 1 * 3 + 2 = 5. The count member after this must stay
/// last.
/// </summary>
public enum StadiumLightingType
{
	SUNNY_0 = 0,
	EVENING_0 = 1,
	NIGHT_0 = 2,
	SUNNY_1 = 3,
	EVENING_1 = 4,
	NIGHT_1 = 5,

	// Do not touch this line.
	NUM_STADIUM_LIGHTING_TYPE = 6,
};
