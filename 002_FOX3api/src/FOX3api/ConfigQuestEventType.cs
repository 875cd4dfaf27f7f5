/*
 * Quest event effects: XP, SC and TP up, stamina down, special rewards, as 0 to 4.
 */
namespace FOX3api
{
	public enum ConfigQuestEventType
	{
		XP_UP = 0,
		SC_UP = 1,
		TP_UP = 2,
		STAMINA_DOWN = 3,
		SPECIAL_REWARDS = 4
	}
}
