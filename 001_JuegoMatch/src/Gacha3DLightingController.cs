/*
 * Applies a lighting preset from master data to the scene. TryApplyLightingData looks the preset
 * up by the lighting type's integer value and passes it on only when one is found.
 * ApplyLightingData then applies, in order, the render settings, the lightmap settings, the
 * per-model lightmaps, the realtime light data onto the serialized lights, and the background
 * colour of an optional camera, all inside one profiler sample.
 */
using UnityEngine;
using Torravan ;

[ExecuteInEditMode]
//! 3Dガチャ用ライティングコントローラー.
public class Gacha3DLightingController : BaseLightingController< Gacha3DLightingData >
{
    //! グループ名
    private const string MODELS_GROUP = "Model";
    //! グループ名
    private const string LIGHTS_GROUP = "Light";

    //! エフェクト適応するライト.
    [SerializeField]
    private Light[] m_lights;

    //! ライトを取得する
    public Light[] GetLights()
    {
        return this.m_lights;
    }

    public void TryApplyLightingData( Gacha3DLightingType lightingType , Camera bgCamera )
    {
        //ライティングデータ取得
        var masterDatabase = MasterData.GetDatabase();
        // The enum is cast to int to form the lookup key. An unknown type returns null and leaves
        // the current lighting as it is.
        var lightingData = masterDatabase.GetGacha3DLightingData( ( int )lightingType );
        if( lightingData != null )
        {
            ApplyLightingData( lightingData , bgCamera );
        }
    }

	//! ライティング情報を更新する
	public override void ApplyLightingData( Gacha3DLightingData ld , Camera bgCamera )
    {
        ProfilerUtility.BeginSample( "ApplyLightingData():Apply Lighting" );
        LightingUtility.ApplyRenderSettings(ld.RenderSettings);
		LightingUtility.ApplyLightmapSettings( ld.LightmapSettings );

        // モデルのライトマップを反映する
        base.ApplyModelLightmapData( ld.ModelLightmapDataSet );

        // 動的ライトを反映する
        if( null != ld.ActiveRealtimeLights )
        {
            // Realtime data is applied only to the lights held in m_lights. It is skipped entirely
            // when the preset has no realtime lights.
            LightingUtility.ApplyRealtimeLightData( ld.ActiveRealtimeLights , this.GetLights() );
        }

        // 背景カメラを設定する
        if ( bgCamera )
        {
            // Unity's bool conversion skips both a null camera and a destroyed one.
            bgCamera.backgroundColor = ld.BackgroundColor;
        }

        ProfilerUtility.EndSample();
    }

    //! ライティングの総数を取得する
    public override int GetNumLightings()
    {
        // Returns a fixed count of 3, whatever the master data holds.
        return 3 ;
    }
}
