/*
 * IsLimited returns ConfigPlayer.limited unchanged; a null configPlayer throws
 * NullReferenceException.
 */
namespace FOX3api
{
	public static class ConfigPlayerExtensions
	{
		public static bool IsLimited(this ConfigPlayer configPlayer)
		{
			return configPlayer.limited;
		}
	}
}
