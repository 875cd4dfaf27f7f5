/*
 * Mutable gacha state with box and scenario gachas keyed by int, plus the retry gacha.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class Gacha : AbstractChangeableObject {
		
		public Dictionary<int, BoxGacha> boxGachas { get; set; }
		public RetryGacha retryGacha { get; set; }
		public Dictionary<int, ScenarioGacha> scenarioGachas { get; set; }
	}
}
