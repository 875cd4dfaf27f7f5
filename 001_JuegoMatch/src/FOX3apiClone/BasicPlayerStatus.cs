/*
 * Serializable base record of a player's stamina and integer x, y position.
 */
using System;

namespace FOX3apiClone
{
    [Serializable]
    public class BasicPlayerStatus
    {
        public int dummy;
        public int stamina;
        public int x;
        public int y;
    }
}
