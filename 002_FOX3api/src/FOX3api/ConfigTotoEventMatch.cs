/*
 * Config entry for one match between two team ids in a group. It holds a start time string, a
 * result value, the acceptDraw flag, and regular and PK scores for each team.
 */
namespace FOX3api
{
	public class ConfigTotoEventMatch : ConfigBaseObject
	{
        public bool acceptDraw { get; set; }
        public string description { get; set; }
        public string group { get; set; }
        /// <summary>
        /// groupId is typed as a string here, while matchId and the team ids are ints.
        /// </summary>
        public string groupId { get; set; }
        public int matchId { get; set; }
        public ConfigTotoMatchResultType result { get; set; }
        public string startTime { get; set; }
        public int teamOneId { get; set; }
        public int teamOnePKScore { get; set; }
        public int teamOneScore { get; set; }
        public int teamTwoId { get; set; }
        public int teamTwoPKScore { get; set; }
        public int teamTwoScore { get; set; }
    }
}
