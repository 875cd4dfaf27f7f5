/*
 * Player actions KEEP = 0 to SUPPORT = 7; CC through RP follow as 8 to 15, with None at 12.
 */
namespace FOX3api
{
	public enum PlayerActionType
	{
		KEEP = 0,
		PASS = 1,
		DRIBBLE = 2,
		SHOOT = 3,
		DEFENSE = 4,
		PHYSICAL = 5,
		GOALKEEPING = 6,
		SUPPORT = 7,
		CC,
		MA,
		Marking,
		MD,
		None,
		PK,
		PlayerMove,
		RP
	}
}
