/*
 * Defines string identifiers as public static fields whose text matches each field's own name, so
 * callers can refer to them through UserInfoField instead of repeating literals.
 */
using FOX3api;

namespace FOX3api
{
	public class UserInfoField : IInfoField
	{
		/// <summary>
		/// These are static fields, not const, so callers read them at run time and the compiler
		/// does not copy their text into calling code.
		/// </summary>
		public static string SHARDID = "SHARDID";

		public static string AUTH = "AUTH";

		public static string BANK = "BANK";

		public static string RECEIPTS = "RECEIPTS";

		public static string ITEMS = "ITEMS";

		public static string POINTS = "POINTS";

		public static string QUEST = "QUEST";

		public static string STATUS = "STATUS";

		public static string USERLOG = "USERLOG";

		public static string EVENT_STATUS = "EVENT_STATUS";

		public static string GACHA = "GACHA";

		public static string NEXT_PRESENT_ID = "NEXT_PRESENT_ID";

		public static string PRESENT_BOX_SIZE = "PRESENT_BOX_SIZE";

		/// <summary>
		/// The two RESERVED_ entries repeat ITEM_PRESENTBOX and PLAYER_PRESENTBOX with a prefix, so
		/// each pair stays two distinct strings.
		/// </summary>
		public static string ITEM_PRESENTBOX = "ITEM_PRESENTBOX";

		public static string PLAYER_PRESENTBOX = "PLAYER_PRESENTBOX";

		public static string RESERVED_ITEM_PRESENTBOX = "RESERVED_ITEM_PRESENTBOX";

		public static string RESERVED_PLAYER_PRESENTBOX = "RESERVED_PLAYER_PRESENTBOX";

		public static string NAME = "NAME";

		public static string VERSION = "VERSION";

		public static string LVL = "LVL";

		public static string EXP = "EXP";

		public static string PLAYERS = "PLAYERS";

		public static string ACHIEVEMENTS = "ACHIEVEMENTS";

		public static string BATTLE_HISTORY = "BATTLE_HISTORY";

		public static string ASYNC = "ASYNC";

		public static string PROFILE = "PROFILE";

		public static string FRIENDS = "FRIENDS";

		public static string DIVISION = "DIVISION";

		public static string PVPDATA = "PVPDATA";

		public static string PVP_SEASON = "PVP_SEASON";

		public static string LEAGUEID = "LEAGUEID";

		public UserInfoField()
		{
		}
	}
}
