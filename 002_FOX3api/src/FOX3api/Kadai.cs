/*
 * Mutable progress on one kadai, with xp and psuedoXp and their achieved flags, a trial count and
 * an in-challenge flag.
 */
namespace FOX3api {
    public class Kadai : AbstractChangeableObject {
        public bool achieved { get; set; }
        public int id { get; set; }
        public bool inChallenge { get; set; }
        public int psuedoXp { get; set; }
        public bool psuedoXpAchieved { get; set; }
        public int trialCount { get; set; }
        public int xp { get; set; }
    }
}
