/*
 * Adds a single trainedPlayerInventoryId to BaseInputDto.
 */
namespace FOX3api
{
	public class PlayerLimitBreakInDto : BaseInputDto
	{
		public int trainedPlayerInventoryId { get; set; }
	}
}
