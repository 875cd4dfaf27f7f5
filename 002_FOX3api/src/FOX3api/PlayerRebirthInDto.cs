/*
 * Holds materialPlayerInventoryId and targetPlayerInventoryId on top of BaseInputDto.
 */
namespace FOX3api
{
	public class PlayerRebirthInDto : BaseInputDto
	{
		public int materialPlayerInventoryId { get; set; }

		public int targetPlayerInventoryId { get; set; }
	}
}
