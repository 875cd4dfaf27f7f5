/*
 * Kadai applied to a group, with owner and member position ids, goal side and stat effect.
 */
using System.Collections.Generic;

namespace FOX3api {
	public class GroupKadai {
		public int kadaiId { get; set; }
		public int ownerPosId { get; set; }
		public List<int> playerPosIds { get; set; }
		public GoalSide side { get; set; }
		public PlayerStats effect { get; set; }
	}
}
