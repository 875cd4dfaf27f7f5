/*
 * Serializable pair of an action parameter and an integer target, used as MatchUp's base.
 */
using System;

namespace FOX3apiClone
{
    [Serializable]
    public class PlayerAction
    {
        public FOX3api.ConfigPlayerPrimaryParameter action;
        public int target;
    }
}
