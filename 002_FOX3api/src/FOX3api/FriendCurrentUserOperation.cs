/*
 * Friend operations for the current user, 0 to 4, from sending a request to removing a friend.
 */
namespace FOX3api
{
	public enum FriendCurrentUserOperation
	{
		SEND_REQUEST=0,
		CANCEL_SEND_REQUEST=1,
		APPROVE_RECEIVED_REQUEST=2,
		REJECT_RECEIVED_REQUEST=3,
		REMOVE_FRIEND=4
	}
}
