/*
 * Input DTO with a FriendCurrentUserOperation and the other user's id as a string.
 */
namespace FOX3api
{
	public class FriendOperationInDto : BaseInputDto
	{
		public FriendCurrentUserOperation operation { get; set; }

		public string otherUserId { get; set; }
	}
}
