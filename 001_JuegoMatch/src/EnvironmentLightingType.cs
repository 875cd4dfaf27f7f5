/// <summary>
/// The count member must stay last and equal to the number of real presets, so adding a preset
/// means raising it.
/// </summary>
public enum EnvironmentLightingType
{
	DEFAULT_LIGHTING = 0,
	SUMMARY_LIGHTING = 1,

	// Do not touch this line.
	NUM_ENVIRONMENT_LIGHTING_TYPES = 2,
};
