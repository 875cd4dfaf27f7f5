/*
 * Holds the integers points, rank and size plus two DetailedRankingData lists, ranking and
 * rankingAroundUser, on top of TokenOutputDto.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class RankingOutDto : TokenOutputDto
	{
		public int points { get; set; }

		public int rank { get; set; }

		public List<DetailedRankingData> ranking { get; set; }
		public List<DetailedRankingData> rankingAroundUser { get; set; }

		public int size { get; set; }
	}
}
