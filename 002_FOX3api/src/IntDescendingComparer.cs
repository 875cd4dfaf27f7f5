using System.Collections.Generic;
using FOX3api;

/// <summary>
/// Orders larger ints first; Compare returns 1 when a is smaller, otherwise -1.
/// </summary>
public class IntDescendingComparer : IComparer<int>
{
    public int Compare(int a, int b)
    {
        return a < b ? 1 : -1;
    }
}
