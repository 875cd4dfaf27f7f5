/*
 * Serializable basic status extended with the active action, a kadai id and a matchup record.
 */
using System;

namespace FOX3apiClone
{
    [Serializable]
    public class PlayerStatus : BasicPlayerStatus
    {
        public PlayerAction active;
        public int kadaiId;
        public MatchUp matchUp;
    }
}
