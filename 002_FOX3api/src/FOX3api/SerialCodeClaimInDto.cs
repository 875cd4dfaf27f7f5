/*
 * A BaseEventInDto that carries a single code string.
 */
namespace FOX3api
{
	public class SerialCodeClaimInDto : BaseEventInDto
	{
		public string code { get; set; }
	}
}
