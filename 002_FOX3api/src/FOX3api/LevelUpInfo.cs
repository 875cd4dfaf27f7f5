/*
 * Number of level-ups and the resulting maximum stamina increase.
 */
namespace FOX3api {
	public class LevelUpInfo {
		public int maxStaminaIncrease { get; set; }
		public int numberOfLevelUp { get; set; }
	}
}
