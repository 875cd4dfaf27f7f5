/*
 * Stage level of a divergence match, holding the stage config, the opponent user and their team
 * data. It also carries unlock conditions, banner, webview and a number.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class DivergenceMatchStageConfig : ConditionalAccessObject
	{
		public string banner { get; set; }
		public PublicUser opponent { get; set; }
		public ConfigDivergenceMatchStage stage { get; set; }
		public TeamData<ConfigTeamItemMeta> team { get; set; }
		public List<ConfigDivergenceCondition> unlockConditions { get; set; }
		public string webview { get; set; }
		public int number { get; set; }
	}
}
