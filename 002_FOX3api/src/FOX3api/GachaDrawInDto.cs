/*
 * Input DTO with an event id, a sheet id and a retry flag.
 */
namespace FOX3api
{
	public class GachaDrawInDto : BaseInputDto
	{
		public int eventId { get; set; }

		public bool retry { get; set; }

		public int sheetId { get; set; }
	}
}
