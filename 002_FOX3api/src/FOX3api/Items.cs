/*
 * Mutable item holdings, including club and league emblem maps keyed by string and gacha ticket
 * counts. It also holds recovery item counts and expiring recovery item lists per recovery type,
 * plus candy counts.
 */
using System.Collections.Generic;

namespace FOX3api 
{
	public class Items : AbstractChangeableObject 
	{
		/// <summary>
		/// Club emblems nest three levels, a string key and then two int keys, ending in an int
		/// value.
		/// </summary>
		public Dictionary<string, Dictionary<int, Dictionary<int, int>>> clubEmblems { get; set; }
		public Dictionary<ConfigRecoveryType, List<ExpireRecoveryItem>> expireRecoveryItems { get; set; }
		public Dictionary<string, int> gachaTicketItems { get; set; }
		public Dictionary<string, Dictionary<int, int>> leagueEmblems { get; set; }
		public Dictionary<ConfigRecoveryType, int> recoveryItems { get; set; }
		// candy item id (ConfigCandyItem.id) -> count held
		public Dictionary<int, int> candyItems { get; set; }
	}
}
