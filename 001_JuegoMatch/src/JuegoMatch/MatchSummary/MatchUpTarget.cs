/*
 * Picks out, from one turn's player info, the players involved in a match-up for the given side.
 * Both team tables are scanned in turn. On the chosen side, a player with an active status becomes
 * ActivePlayer and players with a matchUp status become support players. On the other side,
 * players with a matchUp status go to MatchUpPlayers.
 */
using System.Collections.Generic;

namespace JuegoMatch.MatchSummary
{
    public class MatchUpTarget
    {
        /// <summary>
        /// Result of FindMatchUpPlayers. ActivePlayer is null when no player on the chosen side is
        /// active.
        /// </summary>
        public struct PlayersData
        {
            public TurnSummary.PlayerInfo ActivePlayer;
            public List<TurnSummary.PlayerInfo> ActiveSupportPlayers;
            public List<TurnSummary.PlayerInfo> MatchUpPlayers;
        }

        public static PlayersData FindMatchUpPlayers(TurnSummary.TurnData turnData, MatchDef.TeamSide side)
        {
            // A new struct has null lists, so the checks below allocate fresh ones and each call
            // returns its own lists.
            PlayersData data = new PlayersData();
            data.ActivePlayer = null;
            if (data.ActiveSupportPlayers == null)
            {
                data.ActiveSupportPlayers = new List<TurnSummary.PlayerInfo>();
            }
            else
            {
                data.ActiveSupportPlayers.Clear();
            }
            if (data.MatchUpPlayers == null)
            {
                data.MatchUpPlayers = new List<TurnSummary.PlayerInfo>();
            }
            else
            {
                data.MatchUpPlayers.Clear();
            }
            foreach (var kv in turnData.playerInfo[MatchDef.TeamSide.Player])
            {   // 選手
                var playerInfo = kv.Value;
                if (side == MatchDef.TeamSide.Player)
                {
                    if (playerInfo.status.active != null)
                    {
                        // If several players are active, the last one met in iteration order wins.
                        // A player with both statuses is both ActivePlayer and a support player.
                        data.ActivePlayer = playerInfo;
                    }
                    if (playerInfo.status.matchUp != null)
                    {
                        data.ActiveSupportPlayers.Add(playerInfo);
                    }
                }
                else
                {
                    if (playerInfo.status.matchUp != null)
                    {
                        data.MatchUpPlayers.Add(playerInfo);
                    }
                }
            }
            // Mirrors the loop above for the opponent table. With side Opponent, the roles swap,
            // and the user's matchUp players become MatchUpPlayers.
            foreach (var kv in turnData.playerInfo[MatchDef.TeamSide.Opponent])
            {   // 相手
                var playerInfo = kv.Value;
                if (side == MatchDef.TeamSide.Opponent)
                {
                    if (playerInfo.status.active != null)
                    {
                        data.ActivePlayer = playerInfo;
                    }
                    if (playerInfo.status.matchUp != null)
                    {
                        data.ActiveSupportPlayers.Add(playerInfo);
                    }
                }
                else
                {
                    if (playerInfo.status.matchUp != null)
                    {
                        data.MatchUpPlayers.Add(playerInfo);
                    }
                }
            }
            return data;
        }
    }
}
