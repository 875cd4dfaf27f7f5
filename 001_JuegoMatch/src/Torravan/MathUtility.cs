namespace Torravan
{
    public static class MathUtility
    {
        /// <summary>
        /// Modulo that stays in 0..m-1 for negative values too: Mod(-1, 4) is 3.
        /// </summary>
        public static int Mod(int value, int m)
        {
            int r = value % m;
            return r < 0 ? r + m : r;
        }
    }
}
