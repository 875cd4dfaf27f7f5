/*
 * Reports whether any public property of a PlayerItemSpecialIconSetup is true, reading them by
 * reflection.
 */
using System;
using System.Reflection;
using FOX3api;
using UnityEngine;

public static class IconExtension
{
    #region IsIconRequired(自作) Title
    public static bool IsIconRequired(this PlayerItemSpecialIconSetup p)
    {
        Type sampleType = typeof(PlayerItemSpecialIconSetup);
        PropertyInfo[] properties = sampleType.GetProperties();

        foreach (PropertyInfo property in properties)
        {
            // Each value is unboxed as bool, and the first true one ends the scan.
            bool value = (bool)property.GetValue(p, null);
            if (value)
            {
                return true;
            }
        }
        return false;
    }
	#endregion
}
