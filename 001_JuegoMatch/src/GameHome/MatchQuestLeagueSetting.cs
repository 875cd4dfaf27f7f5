/*
 * Declares MatchQuestLeagueSetting, a MatchSetting subclass that adds no members.
 */
namespace GameHome {

	public class MatchQuestLeagueSetting : MatchSetting {

	}

}
