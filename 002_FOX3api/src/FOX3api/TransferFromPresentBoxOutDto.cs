/*
 * Here presents holds Player objects, while expiredPresents holds Present objects, so the two
 * lists are not interchangeable.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class TransferFromPresentBoxOutDto : SingleFoxUserOutDto
	{
		public List<Present> expiredPresents { get; set; }
		public List<Player> presents { get; set; }
		public int tp { get; set; }
	}
}
