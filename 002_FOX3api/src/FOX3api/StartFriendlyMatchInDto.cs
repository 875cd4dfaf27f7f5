/*
 * Adds a friendId string to StartMatchInDto.
 */
namespace FOX3api
{
	public class StartFriendlyMatchInDto : StartMatchInDto
	{
		public string friendId { get; set; }
	}
}
