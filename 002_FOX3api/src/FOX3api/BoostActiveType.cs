/*
 * Boost states; the first six carry fixed values 0 to 5, with NONE as the default.
 */
namespace FOX3api
{
	public enum BoostActiveType
	{
		NONE = 0,
		LOCKED = 1,
		UNLOCKED = 2,
		ACTIVATABLE = 3,
		ACTIVATED = 4,
		EXPIRED = 5,
		/// <summary>
		/// Finished takes 6 from EXPIRED = 5, and each later member adds one, so Used ends at 16.
		/// </summary>
		Finished,
		Fire,
		FireNext,
		IconOff,
		Locked_BadgeDone,
		Locked_BadgeNone,
		Locked_ToUnlock,
		Lockout,
		UnLocked_NoActive,
		Unused,
		Used
	}
}
