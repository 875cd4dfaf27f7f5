/*
 * League level of a divergence match, listing entry stage ids alongside its banner, webview and
 * unlock conditions.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class DivergenceMatchLeagueConfig : ConditionalAccessObject
	{
		public string banner { get; set; }
		public List<int> entryStagesId { get; set; }
		public ConfigDivergenceLeague league { get; set; }
		public List<ConfigDivergenceCondition> unlockConditions { get; set; }
		public string webview { get; set; }
	}
}
