/*
 * Gacha meta adding a draw minimum, a draw maximum and omake item ids.
 */
using System.Collections.Generic;

namespace FOX3api {
	public class GachaConfigMeta : ConfigGachaMeta {
		public int drawMax { get; set; }
		public int drawMin { get; set; }
		public List<int> omakeItems { get; set; }
    }
}
