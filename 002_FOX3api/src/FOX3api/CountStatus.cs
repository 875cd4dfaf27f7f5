/*
 * Count and reset time per event type, then per int key within it.
 */
using System.Collections.Generic;

namespace FOX3api {
	public class CountStatus {
		public Dictionary<ConfigEventType, Dictionary<int, CountAndResetTime>> status { get; set; }
	}
}
