using UnityEngine;

/// <summary>
/// Colours in the master data are written "r,g,b" or "r,g,b,a" with 0-255 components.
/// </summary>
public static class MasterDataUtility
{
    public static Color RGBAToColor(this string rgba)
    {
        return PlayerProxy.TryParseColor(rgba);
    }

    public static Color RGBToColor(this string rgb)
    {
        Color color = RGBAToColor(rgb);
        color.a = 1f;
        return color;
    }
}
