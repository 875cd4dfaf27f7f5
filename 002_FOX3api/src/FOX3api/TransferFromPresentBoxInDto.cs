/*
 * Adds an integer list, transferedPlayersPresentId, to BaseInputDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TransferFromPresentBoxInDto : BaseInputDto
	{
		public List<int> transferedPlayersPresentId { get; set; }
	}
}
