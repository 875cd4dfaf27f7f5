/*
 * Tracks one gacha's retry state: the drawn players as PlayerReturnType entries and a remaining
 * count.
 */
namespace FOX3api
{
	using System.Collections.Generic;

	public class RetryGacha : AbstractChangeableObject
	{
		public List<PlayerReturnType> drawnPlayers { get; set; }

		public int gachaId { get; set; }

		public int remainingCount { get; set; }

		public RetryGacha()
		{
		}
	}
}
