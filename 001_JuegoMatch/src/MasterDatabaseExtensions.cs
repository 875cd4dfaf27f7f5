/*
 * Null-returning lookups into MasterDatabase for bitmap fonts, glyphs, stadium lighting and gacha
 * 3D lighting, so callers can test for null instead of checking keys or list bounds. The glyph
 * lookup goes through the font lookup, so a missing font and a missing glyph both give null.
 */
using UnityEngine;
using Torravan;

public static class MasterDatabaseExtensions
{
    public static BitmapFontData GetBitmapFontData(this MasterDatabase db, string fontName)
    {
        if (!db.BitmapFontDataSet.ContainsKey(fontName))
        {
            return null;
        }

        return db.BitmapFontDataSet[fontName];
    }

    public static BitmapGlyphData GetBitmapGlyphData(this MasterDatabase db, string fontName, int glyphCode)
    {
        var fontData = db.GetBitmapFontData(fontName);

        // The null test covers the font lookup above, which returns null for an unknown font name.
        if (fontData == null || !fontData.Glyphs.ContainsKey(glyphCode))
        {
            return null;
        }

        return fontData.Glyphs[glyphCode];
    }

    public static StadiumLightingData GetStadiumLightingData(this MasterDatabase db, string stadiumName, int lightingType)
    {
        if (db.StadiumDataSet == null)
        {
            return null;
        }

        if(!db.StadiumDataSet.ContainsKey(stadiumName))
        {
            return null;
        }

        var stadiumData = db.StadiumDataSet[stadiumName];

        var count = stadiumData.LightingDataList.Count;
        // Only the upper bound is tested: with three lighting entries, lightingType 3 returns null
        // and 2 returns the last entry.
        if(lightingType >= count)
        {
            return null;
        }

        return stadiumData.LightingDataList[lightingType];
    }

    public static Gacha3DLightingData GetGacha3DLightingData(this MasterDatabase db, int lightingType)
    {
        if(db.Gacha3DDataSet == null)
        {
            return null;
        }

        // Same bound rule as the stadium lookup, but over the single Gacha3DDataSet list.
        var count = db.Gacha3DDataSet.LightingDataList.Count;
        if(lightingType >= count)
        {
            return null;
        }

        return db.Gacha3DDataSet.LightingDataList[lightingType];
    }
}
