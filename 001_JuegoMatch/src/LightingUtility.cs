/*
 * Moves lighting state between Unity's global RenderSettings and LightmapSettings and the
 * serializable UnityRenderSettings and UnityLightmapSettings objects, and switches realtime lights
 * by name. Skybox materials and lightmap textures are loaded only through the two delegates that
 * Init stores. Init therefore has to run before ApplyRenderSettings sees a non-empty SkyboxPath,
 * or ApplyLightmapSettings sees a non-empty texture path. Asset paths lose the
 * "Assets/AssetBundles/" prefix before they reach those delegates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;

public static class LightingUtility
{
    /// <summary>
    /// Null until Init sets them; whatever they return, including null, is assigned unchanged to
    /// the scene settings.
    /// </summary>
    static Func<string, Texture2D> loadTexture;
    static Func<string, Material> loadMaterial;

    /// <summary>
    /// Sets how lightmap textures and skybox materials are loaded by path.
    /// </summary>
    public static void Init(Func<string, Texture2D> textureLoader, Func<string, Material> materialLoader)
    {
        loadTexture = textureLoader;
        loadMaterial = materialLoader;
    }

    /// <summary>
    /// Copies the global RenderSettings into settings and returns it; SkyboxPath is left as it was.
    /// </summary>
    public static UnityRenderSettings GetCurrentRenderSettingsTo(UnityRenderSettings settings)
    {
        // Fills the passed instance in place and returns that same instance. Ambient mode,
        // reflection mode and fog mode are stored as ints, which ApplyRenderSettings casts back to
        // Unity's enums.
        settings.AmbientEquatorColor = RenderSettings.ambientEquatorColor;
        settings.AmbientGroundColor = RenderSettings.ambientGroundColor;
        settings.AmbientIntensity = RenderSettings.ambientIntensity;
        settings.AmbientLight = RenderSettings.ambientLight;
        settings.AmbientMode = (int)RenderSettings.ambientMode;
        settings.AmbientSkyColor = RenderSettings.ambientSkyColor;
        settings.DefaultReflectionMode = (int)RenderSettings.defaultReflectionMode;
        settings.DefaultReflectionResolution = RenderSettings.defaultReflectionResolution;
        settings.FlareFadeSpeed = RenderSettings.flareFadeSpeed;
        settings.FlareStrength = RenderSettings.flareStrength;
        settings.Fog = RenderSettings.fog;
        settings.FogColor = RenderSettings.fogColor;
        settings.FogDensity = RenderSettings.fogDensity;
        settings.FogEndDistance = RenderSettings.fogEndDistance;
        settings.FogMode = (int)RenderSettings.fogMode;
        settings.FogStartDistance = RenderSettings.fogStartDistance;
        settings.HaloStrength = RenderSettings.haloStrength;
        settings.ReflectionBounces = RenderSettings.reflectionBounces;
        settings.ReflectionIntensity = RenderSettings.reflectionIntensity;
        return settings;
    }

    /// <summary>
    /// A light named in activeLights is switched on at that intensity; every other light is switched off.
    /// </summary>
    public static void ApplyRealtimeLightData(Dictionary<string, float> activeLights, Light[] lights)
    {
        foreach (Light light in lights)
        {
            float intensity;
            // Lookup is by the light's GameObject name, so lights sharing a name get the same
            // intensity, and any name missing from activeLights disables that light.
            light.enabled = activeLights.TryGetValue(light.name, out intensity);
            // Disabled lights keep their old intensity; only enabled ones are overwritten.
            if (light.enabled)
            {
                light.intensity = intensity;
            }
        }
    }

    /// <summary>
    /// Inverse of GetCurrentRenderSettingsTo, plus skybox loading. The int fields are cast to Unity
    /// enums without checking that the value names a member.
    /// </summary>
    public static void ApplyRenderSettings(UnityRenderSettings unityRenderSettings)
    {
        RenderSettings.ambientEquatorColor = unityRenderSettings.AmbientEquatorColor;
        RenderSettings.ambientGroundColor = unityRenderSettings.AmbientGroundColor;
        RenderSettings.ambientIntensity = unityRenderSettings.AmbientIntensity;
        RenderSettings.ambientLight = unityRenderSettings.AmbientLight;
        RenderSettings.ambientMode = (UnityEngine.Rendering.AmbientMode)unityRenderSettings.AmbientMode;
        RenderSettings.ambientSkyColor = unityRenderSettings.AmbientSkyColor;
        RenderSettings.defaultReflectionMode = (UnityEngine.Rendering.DefaultReflectionMode)unityRenderSettings.DefaultReflectionMode;
        RenderSettings.defaultReflectionResolution = unityRenderSettings.DefaultReflectionResolution;
        RenderSettings.flareFadeSpeed = unityRenderSettings.FlareFadeSpeed;
        RenderSettings.flareStrength = unityRenderSettings.FlareStrength;
        RenderSettings.fog = unityRenderSettings.Fog;
        RenderSettings.fogColor = unityRenderSettings.FogColor;
        RenderSettings.fogDensity = unityRenderSettings.FogDensity;
        RenderSettings.fogEndDistance = unityRenderSettings.FogEndDistance;
        RenderSettings.fogMode = (FogMode)unityRenderSettings.FogMode;
        RenderSettings.fogStartDistance = unityRenderSettings.FogStartDistance;
        RenderSettings.haloStrength = unityRenderSettings.HaloStrength;
        RenderSettings.reflectionBounces = unityRenderSettings.ReflectionBounces;
        RenderSettings.reflectionIntensity = unityRenderSettings.ReflectionIntensity;
        // Cleared first so that a null or empty SkyboxPath leaves no skybox instead of the
        // previous one.
        RenderSettings.skybox = null;

        if (!string.IsNullOrEmpty(unityRenderSettings.SkyboxPath))
        {
            // Every occurrence of the prefix is removed, e.g. "Assets/AssetBundles/Sky/Day.mat"
            // becomes "Sky/Day.mat".
            string skyBoxPath = unityRenderSettings.SkyboxPath.Replace("Assets/AssetBundles/", string.Empty);
            Material skyBoxMaterial = loadMaterial(skyBoxPath);
            RenderSettings.skybox = skyBoxMaterial;
        }
    }

    public static void ApplyLightmapSettings(UnityLightmapSettings unityLightmapSettings)
    {
        // Cleared up front so the early returns for a null or empty list leave no old lightmaps,
        // while the mode below is still applied.
        LightmapSettings.lightmaps = null;

        // 全体に対して設定する
        LightmapSettings.lightmapsMode = (LightmapsMode)unityLightmapSettings.LightmapsMode;

        List<LightmapPathData> lightmapPathList = unityLightmapSettings.LightmapPathList;
        if (lightmapPathList == null)
        {
            return;
        }

        int length = lightmapPathList.Count;
        if (length <= 0)
        {
            return;
        }

        // Slot i matches list entry i. Renderers pick lightmaps by index into this array, so an
        // entry with both paths empty still gets an empty LightmapData, which keeps later indices
        // in place.
        LightmapData[] lightmapAssetList = new LightmapData[length];
        for (int i = 0; i < length; i++)
        {
            LightmapPathData lightmapPathData = lightmapPathList[i];

            LightmapData lightmapData = new LightmapData();

            // テクスチャをどれか１枚でもパスが入っていれば読み込む。
            if (!string.IsNullOrEmpty(lightmapPathData.FarPath))
            {
                Texture2D farTexture = LoadLightmap(lightmapPathData.FarPath);
                lightmapData.lightmapFar = farTexture;
            }

            if (!string.IsNullOrEmpty(lightmapPathData.NearPath))
            {
                Texture2D nearTexture = LoadLightmap(lightmapPathData.NearPath);
                lightmapData.lightmapNear = nearTexture;
            }

            lightmapAssetList[i] = lightmapData;
        }

        LightmapSettings.lightmaps = lightmapAssetList;
    }

    /// <summary>
    /// Strips the prefix the same way as the skybox path and returns the loader's result unchecked.
    /// </summary>
    private static Texture2D LoadLightmap(string lightmapPath)
    {
        string texturePath = lightmapPath.Replace("Assets/AssetBundles/", string.Empty);
        Texture2D lightmap = loadTexture(texturePath);

        return lightmap;
    }
}
