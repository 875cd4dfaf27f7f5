/*
 * Input DTO with pickupCount, a single integer count.
 */
namespace FOX3api
{
	public class GetRandomFriendsInDto : BaseInputDto
	{
		public int pickupCount { get; set; }
	}
}
