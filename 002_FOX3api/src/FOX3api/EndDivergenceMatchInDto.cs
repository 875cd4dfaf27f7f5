/*
 * Adds an int eventId to InteractiveMatchInDto.
 */
namespace FOX3api
{
	public class EndDivergenceMatchInDto : InteractiveMatchInDto
	{
		public int eventId { get; set; }
	}
}
