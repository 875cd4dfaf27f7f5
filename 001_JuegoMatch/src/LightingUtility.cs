using UnityEngine;
using System.Collections.Generic;
using Torravan;

public static class LightingUtility
{
    /// <summary>
    /// Copies every field onto the global RenderSettings, replacing the current scene's lighting.
    /// </summary>
    public static void ApplyRenderSettings(UnityRenderSettings unityRenderSettings)
    {
        RenderSettings.ambientEquatorColor = unityRenderSettings.AmbientEquatorColor;
        RenderSettings.ambientGroundColor = unityRenderSettings.AmbientGroundColor;
        RenderSettings.ambientIntensity = unityRenderSettings.AmbientIntensity;
        RenderSettings.ambientLight = unityRenderSettings.AmbientLight;
        RenderSettings.ambientMode = unityRenderSettings.AmbientMode;
        RenderSettings.ambientSkyColor = unityRenderSettings.AmbientSkyColor;
        RenderSettings.defaultReflectionMode = unityRenderSettings.DefaultReflectionMode;
        RenderSettings.defaultReflectionResolution = unityRenderSettings.DefaultReflectionResolution;
        RenderSettings.flareFadeSpeed = unityRenderSettings.FlareFadeSpeed;
        RenderSettings.flareStrength = unityRenderSettings.FlareStrength;
        RenderSettings.fog = unityRenderSettings.Fog;
        RenderSettings.fogColor = unityRenderSettings.FogColor;
        RenderSettings.fogDensity = unityRenderSettings.FogDensity;
        RenderSettings.fogEndDistance = unityRenderSettings.FogEndDistance;
        RenderSettings.fogMode = unityRenderSettings.FogMode;
        RenderSettings.fogStartDistance = unityRenderSettings.FogStartDistance;
        RenderSettings.haloStrength = unityRenderSettings.HaloStrength;
        RenderSettings.reflectionBounces = unityRenderSettings.ReflectionBounces;
        RenderSettings.reflectionIntensity = unityRenderSettings.ReflectionIntensity;
        // The skybox is cleared first so an empty path leaves none instead of the previous
        // scene's.
        RenderSettings.skybox = null;

        if (!string.IsNullOrEmpty(unityRenderSettings.SkyboxPath))
        {
            // Paths are stored relative to the project and loaded relative to the bundle root. For
            // example "Assets/AssetBundles/Sky/a.mat" becomes "Sky/a.mat".
            string skyBoxPath = unityRenderSettings.SkyboxPath.Replace("Assets/AssetBundles/", string.Empty);
            Material skyBoxMaterial = BundleResource.Load<Material>(skyBoxPath);
            RenderSettings.skybox = skyBoxMaterial;
        }
    }

    public static void ApplyLightmapSettings(UnityLightmapSettings unityLightmapSettings)
    {
        // Old lightmaps are cleared first; a null or empty path list leaves none.
        LightmapSettings.lightmaps = null;

        // 全体に対して設定する
        LightmapSettings.lightmapsMode = unityLightmapSettings.LightmapsMode;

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

    private static Texture2D LoadLightmap(string lightmapPath)
    {
        string texturePath = lightmapPath.Replace("Assets/AssetBundles/", string.Empty);
        Texture2D lightmap = BundleResource.Load<Texture2D>(texturePath);

        return lightmap;
    }
}
