/*
 * Gacha config with an id, box and step flags, a step total and its meta entries.
 */
using System.Collections.Generic;

namespace FOX3api {
	public class GachaConfig {
		public int id { get; set; }
		public bool isBoxGacha { get; set; }
		public bool isStep { get; set; }
		public List<GachaConfigMeta> metas { get; set; }

		public int totalSteps { get; set; }
	}
}
