/*
 * Adds lastLogin, a long, to what PublicUserOutDto carries.
 */
namespace FOX3api
{
	public class GetPublicProfileOutDto : PublicUserOutDto
	{
		public long lastLogin { get; set; }
	}
}
