/*
 * Adds a list of player inventory ids, transferedPlayersInventoryId, to BaseInputDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PlayerTransferInDto : BaseInputDto
	{
		public List<int> transferedPlayersInventoryId { get; set; }
	}
}
