using System.Collections.Generic;
using FOX3api;

/// <summary>
/// Orders larger ints first; Compare returns 1 when a is smaller, -1 when larger, 0 when equal.
/// </summary>
public class IntDescendingComparer : IComparer<int>
{
    public int Compare(int a, int b)
    {
        return a < b ? 1 : (a > b ? -1 : 0);
    }
}
