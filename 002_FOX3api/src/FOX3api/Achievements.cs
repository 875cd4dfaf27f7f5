/*
 * Wraps a dictionary from integer keys to Achievement entries, and it is null until assigned.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class Achievements : AbstractChangeableObject
	{
		public Dictionary<int, Achievement> achievementMap { get; set; }
	}
}
