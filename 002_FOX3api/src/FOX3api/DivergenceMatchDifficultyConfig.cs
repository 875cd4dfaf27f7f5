/*
 * Difficulty level of a divergence match, with its banner, webview, unlock conditions and an
 * int-keyed map of the league configs under it.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class DivergenceMatchDifficultyConfig : ConditionalAccessObject
	{
		public string banner { get; set; }
		public ConfigDivergenceDifficulty difficulty { get; set; }
		public Dictionary<int, DivergenceMatchLeagueConfig> leaguesMap { get; set; }
		public List<ConfigDivergenceCondition> unlockConditions { get; set; }
		public string webview { get; set; }
	}
}
