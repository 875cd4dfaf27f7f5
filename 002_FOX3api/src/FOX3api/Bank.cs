/*
 * Two long balances plus a per-SpentType dictionary; reading an absent key through the indexer
 * throws instead of returning zero.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class Bank : AbstractChangeableObject
	{
		public long appleBalance { get; set; }

		public long googleBalance { get; set; }

		public Dictionary<SpentType, long> spentByType { get; set; }
	}
}
