/// <summary>
/// Gacha 3D lighting presets; the last member holds the preset count.
/// </summary>
public enum Gacha3DLightingType
{
	SUNNY = 0,
	EVENING = 1,
	NIGHT = 2,
	NUM_GACHA3D_LIGHTING_TYPE = 3,
};
