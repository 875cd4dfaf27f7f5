/*
 * Exposes an inspector-assigned lighting controller and copies the gacha event ambient lighting
 * values from master data into Unity's global RenderSettings, which then apply to the whole scene.
 */
using UnityEngine;

public class GachaController : MonoBehaviour 
{
	[SerializeField]
	private Gacha3DLightingController m_lightingController;

	public Gacha3DLightingController GetLightingController()
	{
		return m_lightingController;
	}

	public void ApplyAmbientLightingEventData()
	{
		var database = MasterData.GetDatabase();
		var data = database.Gacha3DDataSet.GachaAmbientLightingEventData;
		RenderSettings.ambientEquatorColor = data.AmbientEquatorColor;
		RenderSettings.ambientGroundColor = data.AmbientGroundColor;
		RenderSettings.ambientIntensity = data.AmbientIntensity;
		RenderSettings.ambientLight = data.AmbientLight;
		// The stored mode is cast to Unity's AmbientMode, so its numeric value must match a member
		// of that enum.
		RenderSettings.ambientMode = (UnityEngine.Rendering.AmbientMode)data.AmbientMode;
		RenderSettings.ambientSkyColor = data.AmbientSkyColor;
	}
}
