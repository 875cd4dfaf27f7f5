/*
 * Device platforms ANDROID = 0, IOS = 1, and Unity, which takes 2.
 */
namespace FOX3api
{
	public enum DeviceType
	{
		ANDROID=0,
		IOS=1,
		Unity
	}
}
