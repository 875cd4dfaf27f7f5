/*
 * Friend relation states: NONE = 0, FRIEND = 1, request sent 2, request received 3.
 */
namespace FOX3api
{
	public enum FriendStatus
	{
		NONE = 0,
		FRIEND = 1,
		REQUEST_SENT = 2,
		REQUEST_RECEIVED = 3
	}
}
