using UnityEngine;

/// <summary>
/// Colours in the master data are written "r,g,b" or "r,g,b,a" with 0-255 components.
/// </summary>
public static class MasterDataUtility
{
    public static Color RGBAToColor(this string rgba)
    {
        string[] items = rgba.Split(',');
        byte a = items.Length > 3 ? byte.Parse(items[3].Trim()) : (byte)255;
        return new Color32(byte.Parse(items[0].Trim()), byte.Parse(items[1].Trim()), byte.Parse(items[2].Trim()), a);
    }

    public static Color RGBToColor(this string rgb)
    {
        Color color = RGBAToColor(rgb);
        color.a = 1f;
        return color;
    }
}
