/*
 * Saves, restores and swaps the scene's render settings through LightingUtility. PushLightSetting
 * copies the current settings into one shared static slot, and PopLightSetting reapplies that
 * slot, so a second push overwrites the first.
 */
using UnityEngine;
using FOX3api;
using Torravan;

/// <summary>
/// 3DSceneの設定。
/// </summary>
public class EnvironmentLighting
{
	/// <summary> 変更前のライト設定 </summary>
	private static UnityRenderSettings m_rs = new UnityRenderSettings();

	/// <summary> 変更前のライトを保存する </summary>
	public static void PushLightSetting()
	{
		m_rs = LightingUtility.GetCurrentRenderSettingsTo(m_rs);
	}


	/// <summary> 変更前のライトを復元する </summary>
	public static void PopLightSetting()
	{
		LightingUtility.ApplyRenderSettings(m_rs);
	}

    /// <summary>
    /// 指定された照明タイプ指定で設定を変更。
    /// </summary>
    public static void SetLighting(EnvironmentLightingType lightingType)
    {
		MasterDatabase database = MasterData.GetDatabase();
		// The enum value is used directly as an index into SceneRenderSettings, so the enum order
		// must match the order of that master-data list.
		UnityRenderSettings renderSetting = database.SceneRenderSettings[(int)lightingType];
		
		LightingUtility.ApplyRenderSettings(renderSetting);
    }
}
