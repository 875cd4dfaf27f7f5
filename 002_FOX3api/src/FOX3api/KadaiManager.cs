/*
 * Mutable manager state with active duration managers, expiration, remaining matches and manager
 * ids. It also maps player inventory ids to int lists.
 */
using System.Collections.Generic;

namespace FOX3api 
{
	public class KadaiManager : AbstractChangeableObject 
	{
		public List<DurationManager> activeDurationManagers { get; set; }
		public long expiration { get; set; }
		public long lastPermanentManagerId { get; set; }
		public int managerId { get; set; }
		public Dictionary<int, List<int>> playersInvIdImpactedByManagerToKadaiList { get; set; }
		public int remainingMatches { get; set; }
	}
}
