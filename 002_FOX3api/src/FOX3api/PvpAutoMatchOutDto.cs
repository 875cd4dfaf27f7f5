/*
 * Adds the PvpMatchingData results, an AutoMatchStatus and a string-keyed FriendStatus map to
 * SingleFoxUserOutDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class PvpAutoMatchOutDto : SingleFoxUserOutDto
	{
		public Dictionary<string, FriendStatus> opponentFriendStatus { get; set; }

		public List<PvpMatchingData> pvpAutoMatchResults { get; set; }

		public AutoMatchStatus pvpAutoMatchStatus { get; set; }
	}
}
