/*
 * Input DTO naming another user by a string id.
 */
namespace FOX3api
{
	public class GetPublicProfileInDto : BaseInputDto
	{
		public string otherUserId { get; set; }
	}
}
