/*
 * A DetailedRankingData list, the user's own entry and string-keyed FriendStatus values.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PvpRanking
	{
		public Dictionary<string, FriendStatus> friendStatus { get; set; }

		public List<DetailedRankingData> rankList { get; set; }

		public DetailedRankingData userRank { get; set; }
	}
}
