/*
 * Carries a list of KadaiSlotData entries, plus the inherited eventsMd5.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class DeleteKadaiFromSlotInDto : BaseInputDto
	{
		public List<KadaiSlotData> data { get; set; }
	}
}
