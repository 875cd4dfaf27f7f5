/*
 * Bloom blend choices: Screen = 0, the default, or Add = 1.
 */
namespace UnityStandardAssets.ImageEffects
{
    public enum BloomScreenBlendMode
    {
        Screen = 0,
        Add = 1,
    }
}
