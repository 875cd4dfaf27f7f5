/*
 * Training selection holding a player inventory id, a kadai id, a kadai skill flag with its id,
 * and a recovery count.
 */
namespace FOX3api {
	public class KadaiSelectedForTraining : AbstractChangeableObject {
		public int kadaiId { get; set; }
        public bool kadaiSkill { get; set; }
        public int kadaiSkillId { get; set; }
        public int playerInvId { get; set; }
        public int recoveryCount { get; set; }
    }
}
