using System;
using UnityEngine;

public static class GraphicsUtility
{
    /// <summary>
    /// Switches to the quality level of that name; returns false when no level has it.
    /// </summary>
    public static bool TrySetQualityLevel(string name)
    {
        int index = Array.IndexOf(QualitySettings.names, name);
        if (index < 0)
        {
            return false;
        }
        QualitySettings.SetQualityLevel(index);
        return true;
    }

    /// <summary>
    /// Frees the texture's memory and creates it again (its contents are lost).
    /// </summary>
    public static void RecreateRenderTexture(this RenderTexture rt)
    {
        rt.Release();
        rt.Create();
    }

    public static RenderTexture CreateRenderTexture(int width, int height, int depth, RenderTextureFormat format)
    {
        RenderTexture rt = new RenderTexture(width, height, depth, format);
        rt.Create();
        return rt;
    }

    /// <summary>
    /// A square render texture of size x size.
    /// </summary>
    public static RenderTexture CreateRenderTexture(int size, int depth, RenderTextureFormat format, int antiAliasing, bool generateMips, TextureWrapMode wrapMode, FilterMode filterMode)
    {
        RenderTexture rt = new RenderTexture(size, size, depth, format);
        rt.antiAliasing = antiAliasing;
        rt.generateMips = generateMips;
        rt.wrapMode = wrapMode;
        rt.filterMode = filterMode;
        rt.Create();
        return rt;
    }
}
