/*
 * Holds id, level, rarity and two int lists, unlockedOrderKadais and unlockedUniqueKadais.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class SimplePlayer
	{
		public int id { get; set; }

		public int level { get; set; }

		public int rarity { get; set; }

		public List<int> unlockedOrderKadais { get; set; }

		public List<int> unlockedUniqueKadais { get; set; }
	}
}
