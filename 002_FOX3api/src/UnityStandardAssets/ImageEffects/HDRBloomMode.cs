/*
 * HDR bloom setting: Auto = 0 by default, or On = 1, Off = 2.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum HDRBloomMode
    {
        Auto = 0,
        On = 1,
        Off = 2,
    }
}
