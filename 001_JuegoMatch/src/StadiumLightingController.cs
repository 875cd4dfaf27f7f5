/*
 * Applies stadium lighting presets, found in master data by this GameObject's name and a lighting
 * type. Each preset sets render settings, lightmaps, per-model lightmap data, realtime light
 * values and the background camera color. Where the shader and textures load, every crowd child
 * under m_crowdRoot is switched to one shared generated material. That material is given a
 * transform texture, a lightmap data texture and lightmap 0. Each child's y position is set to its
 * index, and its meshes are swapped for cached "_h0" substitutes. A separate intensity path scales
 * material colors, named lights, skybox exposure and background color by a factor lerped between 1
 * and the preset's FX intensity. OnEnable prepares shader IDs and the mesh cache that these paths
 * depend on.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;

// Stadium照明制御コンポーネント
[ExecuteInEditMode]
public class StadiumLightingController : BaseLightingController<StadiumLightingData>
{
	private const string MODELS_GROUP = "Model";		// Hierarchy はここに配置
	private const string LIGHTS_GROUP = "Light";		// ここにある Light が対象

	// inspector 設定項目
	[SerializeField] private Light[]	m_lights;
	[SerializeField] private Transform	m_crowdRoot;

	/// <summary>
	/// Static shader property IDs, filled in OnEnable and shared by all instances.
	/// </summary>
	private static int m_colorID;
	private static int m_exposureID;

	/// <summary>
	/// Maps an original mesh name to its loaded substitute; a null entry records a failed load, so
	/// that load is not retried.
	/// </summary>
	private Dictionary<string,Mesh>	m_crowdMeshSubstitutes;

	// 観客のマテリアルを1枚のマテリアルで描くため生成するマテリアル。非対応端末の場合 null
	private Material m_batchCrowdMaterial;

	public Light[] GetLights()
	{
		return m_lights;
	}

	public Transform GetCrowdRoot()
	{
		return m_crowdRoot;
	}

	private void OnEnable()
	{
		m_colorID = Shader.PropertyToID("_Color");
		m_exposureID = Shader.PropertyToID("_Exposure");
		// The cache is recreated on each enable, so substitutes are looked up again after the
		// component is re-enabled.
		m_crowdMeshSubstitutes = new Dictionary<string, Mesh>();
	}

	private void OnDestroy()
	{
		// The batch material is generated by this component, so it is destroyed here with it.
		GameObjectHelper.SafeDestroyImmediate(m_batchCrowdMaterial);
	}

	public void TryApplyLightingData(StadiumLightingType lightingType, Camera bgCamera)
	{
		// 全照明設定。background color以外にスカイボックスやshaderまでいじっているので注意
		var db = MasterData.GetDatabase();
		// The key is the GameObject name, so renaming the object breaks the lookup; missing data
		// leaves the lighting unchanged.
		var ld = db.GetStadiumLightingData(gameObject.name, (int)lightingType);
		if (ld != null)
		{
			ApplyLightingData(ld, bgCamera);
		}
	}

	public override void ApplyLightingData(StadiumLightingData ld, Camera bgCamera)
	{
		ProfilerUtility.BeginSample("StadiumLightingController::ApplyLightingData()");

		LightingUtility.ApplyRenderSettings(ld.RenderSettings);

		if (ld.LightmapSettings != null)
		{
			LightingUtility.ApplyLightmapSettings(ld.LightmapSettings);
		}
		base.ApplyModelLightmapData(ld.ModelLightmapDataSet);

		// Created lazily on the first apply and reused; if creation returns null, it is tried
		// again on the next apply.
		if (null == m_batchCrowdMaterial)
		{
			m_batchCrowdMaterial = TryCreateCrowdBatchMaterial();
		}
		if (null != m_batchCrowdMaterial && !string.IsNullOrEmpty(ld.CrowdLightmapDataTexPath))
		{
			DebugUtils.LogInfo("Crowd Batch Shader supported !");

			ApplyCrowdBatchMaterial(ld.CrowdLightmapDataTexPath);
		}

		ApplyRealtimeLights(ld);

		if (bgCamera)
		{
			bgCamera.backgroundColor = ld.BackgroundColor;
		}

		ProfilerUtility.EndSample();
	}

    //! 観客用のマテリアル生成
    private static Material TryCreateCrowdBatchMaterial()
	{
		// shader model 3.0 に満たなければ Shader コンパイル不可
		if (SystemInfo.graphicsShaderLevel < 30)
		{
			return null;
		}

		// Returns null when the shader fails to load or the device reports it unsupported, so the
		// crowd keeps its own materials.
		var shader = BundleResource.Load<Shader>("Init/MatchBundles/Stadiums/Shaders/BatchCrowd.shader");
		if (null == shader ||
			!shader.isSupported)
		{
			return null;
		}

		var texture = BundleResource.Load<Texture2D>("Init/MatchBundles/Stadiums/Textures/stadium_common_tex/crowd_cutout.png");
		if (null == texture)
		{
			return null;
		}

		return new Material(shader) { mainTexture = texture };
	}

	// Light, Material.color に fxLerp で指定された強度を適用し intensity に定義された intensity で強度を調整します
	public void TryApplyLightingIntensity(StadiumLightingType lightingType, float fxLerp, Camera bgCamera)
	{
		var db = MasterData.GetDatabase();
		var ld = db.GetStadiumLightingData(gameObject.name, (int)lightingType);
		if (ld == null)
		{
			return;
		}

		ApplyLightingIntensity(ld, fxLerp, bgCamera);
	}

	// Light, Material.color に fxLerp で指定された強度を適用し intensity に定義された intensity で強度を調整します
	public void ApplyLightingIntensity(StadiumLightingData ld, float fxLerp, Camera bgCamera)
	{
		ProfilerUtility.BeginSample("ApplyLightingIntensity()");

		// The factor is 1 at fxLerp 0 and FXLightIntensity at fxLerp 1; for example,
		// FXLightIntensity 0.5 and fxLerp 0.5 give 0.75.
		var intensity = Mathf.Lerp(1, ld.FXLightIntensity, fxLerp);

		var renderers = GetRenderers();
		if (null != renderers)
		{
			for (int j = 0, count = renderers.Length; j < count; ++j)
			{
				Renderer renderer = renderers[j];
				// Only the renderer's own activeSelf flag is checked, so a renderer under an
				// inactive parent is still processed.
				if (!renderer.gameObject.activeSelf)
				{
					continue;
				}
				var color = new Color(intensity, intensity, intensity, 1.0f);
				// Setting the color on sharedMaterial changes the material for every renderer that
				// uses it, not only this one.
				var material = renderer.sharedMaterial;
				if (null == material)
				{
					DebugUtils.LogWarning("Material is null for " + renderer.name);
				}
				else
				{
					material.SetColor(m_colorID, color);
				}
			}
		}

		// ライトの場合 intensity を適用
		if (m_lights != null && ld.ActiveRealtimeLights != null)
		{
			for (int j = 0, count = m_lights.Length; j < count; ++j)
			{
				Light light = m_lights[j];
				if (!light.gameObject.activeSelf)
				{
					continue;
				}
				// Only lights named in the preset are scaled, to factor times the preset value;
				// for example, 0.75 times 2 gives 1.5.
				if (!ld.ActiveRealtimeLights.ContainsKey(light.name))
				{
					continue;
				}
				light.intensity = intensity * ld.ActiveRealtimeLights[light.name];
			}
		}

		if (null != RenderSettings.skybox)
		{
			RenderSettings.skybox.SetFloat(m_exposureID, intensity * ld.RenderSettings.SkyboxExposure);
		}

		if (bgCamera)
		{
			var backgroundColor = (Color)ld.BackgroundColor;
			// Multiplying a Color by a float scales alpha as well as RGB.
			bgCamera.backgroundColor = intensity * backgroundColor;
		}

		ProfilerUtility.EndSample();
	}

	//! 観客のマテリアルに情報を与える
	private void ApplyCrowdBatchMaterial(string crowdLightmapDataTexPath)
	{
		var lightingName = gameObject.name;
		var crowdLightmapDataTex = BundleResource.Load<Texture2D>(crowdLightmapDataTexPath);
		// The transform texture is chosen by this GameObject's name, in the same way as the
		// lighting data lookup.
		var crowdTransformTex = BundleResource.Load<Texture2D>(string.Format("Init/MatchBundles/Stadiums/Textures/crowd_transform_tex/{0}.png", lightingName));

		DebugUtils.Assert(null != crowdLightmapDataTex);
		DebugUtils.Assert(null != crowdTransformTex);


		m_batchCrowdMaterial.SetTexture("_CrowdTransformTex", crowdTransformTex);
		m_batchCrowdMaterial.SetTexture("_CrowdLightmapDataTex", crowdLightmapDataTex);

		// lightmapは常に0に焼けているので固定
		DebugUtils.Assert(LightmapSettings.lightmaps.Length > 0);
		var lightmapData = LightmapSettings.lightmaps[0];
		m_batchCrowdMaterial.SetTexture("_LightmapFar0", lightmapData.lightmapFar);

		var crowdRoot = m_crowdRoot;
		var count = crowdRoot.childCount;

		DebugUtils.Assert(count <= 1024);

		for (int i = 0; i < count; ++i)
		{
			Transform child = crowdRoot.GetChild(i);
			var p = child.position;
			var s = child.localScale;
			// x and z are kept, and y becomes the child's index; the third child, for example,
			// gets y = 2.
			child.position = new Vector3(p.x, i, p.z);
			DebugUtils.Assert(Mathf.Approximately(s.y, 1.0f));
			DebugUtils.Assert(Mathf.Approximately(s.z, 1.0f));


			var renderer = child.GetComponent<Renderer>();
			renderer.sharedMaterial = m_batchCrowdMaterial;
			
			// LightmapScaleOffset(1,1,0,0) に固定し、lightmapIndex を解除する
			renderer.lightmapScaleOffset = new Vector4(1.0f, 1.0f, 0.0f, 0.0f);
			// An index of -1 detaches the renderer from the baked lightmap set, while the fixed
			// scale/offset leaves lightmap UVs unscaled.
			renderer.lightmapIndex = -1;

			// MeshFilter 交換
			MeshFilter[] meshFilters = child.GetComponentsInChildren<MeshFilter>(/* includeInactive */ true);
			for (int j = 0, jCount = meshFilters.Length; j < jCount; ++j)
			{
				MeshFilter f = meshFilters[j];

				// Meshes are swapped by name for the "<name>_h0" model, so after the first apply
				// the name is already the substitute's; a second apply finds no model for that
				// name and keeps the mesh.
				var name = f.sharedMesh.name;
				var substitute = GetOrLoadCrowdMeshSubstitute(name);
				if (null != substitute)
				{
					f.sharedMesh = substitute;
				}
			}
		}
	}

	private void ApplyRealtimeLights(StadiumLightingData lightingData)
	{
		// With no realtime light data in the preset, the lights keep their current values.
		if (lightingData.ActiveRealtimeLights == null)
		{
			return;
		}

		var lightData = lightingData.ActiveRealtimeLights;
		var lights = GetLights();
		if (lights != null)
		{
			LightingUtility.ApplyRealtimeLightData(lightData,  lights);
		}
	}

	private Mesh GetOrLoadCrowdMeshSubstitute(string name)
	{
		if (!m_crowdMeshSubstitutes.ContainsKey(name))
		{
			// The substitute comes from a model named after the mesh; a mesh "x" loads "x_h0.fbx".
			var gameObject = BundleResource.Load<GameObject>(string.Format("Init/MatchBundles/Stadiums/Models/Common_Model/spectators/{0}_h0.fbx", name));
			DebugUtils.Assert(null != gameObject);
			
			var meshFilter = null != gameObject ? gameObject.GetComponent<MeshFilter>() : null;

			m_crowdMeshSubstitutes.Add(name, null != meshFilter ? meshFilter.sharedMesh : null);
		}

		return m_crowdMeshSubstitutes[name];
	}

	public override int GetNumLightings()
	{
		return 6;
	}
}
