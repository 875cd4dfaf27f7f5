/*
 * Maps ConfigDivergenceConditionType keys to string values under utcTimeConditions.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ConditionalAccessObject
	{
		public Dictionary<ConfigDivergenceConditionType, string> utcTimeConditions { get; set; }
	}
}
