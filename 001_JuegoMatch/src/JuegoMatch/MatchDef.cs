/*
 * Shared match vocabulary: enums for period, phase, team side and home/away side, half lengths in
 * seconds, and static helpers. The helpers flip each two-value enum, localize a period name, and
 * map the local team to home or away through MatchWork.mySide. They also fetch a player from
 * either the local roster or the selected opponent's players.
 */
using FOX3api;
using Torravan;

namespace JuegoMatch
{
	public class MatchDef
	{
		public enum MatchPeriod
		{
			FirstHalf,
			SecondHalf
		}
		public enum MatchPhase
		{
			Offense,
			Defense
		}
		public enum TeamSide
		{
			Player,
			Opponent
		}
		public enum Side
		{
			Home,
			Away
		}
		/// <summary>
		/// 45*60 gives 2700 seconds per half.
		/// </summary>
		public const int FirstHalfTimeSeconds = 45*60;
		public const int SecondHalfTimeSeconds = 45*60;
		/// <summary>
		/// Returns null for any value other than the two defined periods, so a caller that displays
		/// the result must handle null.
		/// </summary>
		public static string ToPeriodString(MatchDef.MatchPeriod period)
		{
			switch (period)
			{
			case MatchDef.MatchPeriod.FirstHalf:
				return SingletonMono<LocalizationProxy>.instance.GetKey("Common.1sthalf", new string[0]);
			case MatchDef.MatchPeriod.SecondHalf:
				return SingletonMono<LocalizationProxy>.instance.GetKey("Common.2ndhalf", new string[0]);
			default:
				return null;
			}
		}
		public static MatchDef.TeamSide GetOtherTeamSide(MatchDef.TeamSide teamSide)
		{
			if (teamSide == MatchDef.TeamSide.Player)
			{
				return MatchDef.TeamSide.Opponent;
			}
			return MatchDef.TeamSide.Player;
		}
		public static MatchDef.Side GetOtherSide(MatchDef.Side side)
		{
			if (side == MatchDef.Side.Home)
			{
				return MatchDef.Side.Away;
			}
			return MatchDef.Side.Home;
		}
		/// <summary>
		/// Player maps to MatchWork.mySide and Opponent to its opposite; for example, with mySide
		/// Away, Opponent yields Home.
		/// </summary>
		public static MatchDef.Side GetSide(MatchDef.TeamSide teamSide)
		{
			return (teamSide != MatchDef.TeamSide.Player) ? MatchDef.GetOtherSide(SingletonMono<MatchWork>.instance.mySide) : SingletonMono<MatchWork>.instance.mySide;
		}
		public static MatchDef.MatchPhase GetOtherSidePhase(MatchDef.MatchPhase phase)
		{
			if (phase == MatchDef.MatchPhase.Offense)
			{
				return MatchDef.MatchPhase.Defense;
			}
			return MatchDef.MatchPhase.Offense;
		}
		/// <summary>
		/// For Player the inventoryId is looked up in the local player store, otherwise in the
		/// selected opponent's players, so the opponent branch needs GetSelectOpponent to return
		/// non-null.
		/// </summary>
		public static Player GetPlayer(MatchDef.TeamSide side, int inventoryId)
		{
			if (side == MatchDef.TeamSide.Player)
			{
				return SingletonMono<PlayerProxy>.instance.GetLocalPlayer(inventoryId);
			}
			Players players = SingletonMono<MatchProxy>.instance.GetSelectOpponent().players;
			return PlayerAPIUtility.GetUsersPlayer(players, inventoryId);
		}
	}
}
