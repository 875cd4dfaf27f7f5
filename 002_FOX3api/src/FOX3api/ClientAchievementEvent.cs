/*
 * Extends ConfigAchievementEvent with eventMeta, a stages dictionary keyed by integer, and a
 * naviMessage string.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class ClientAchievementEvent : ConfigAchievementEvent, IEventMetaHolder
	{
		public EventMeta eventMeta { get; set; }

		public Dictionary<int, ClientAchievementStage> stages { get; set; }

		public string naviMessage { get; set; }
	}
}
