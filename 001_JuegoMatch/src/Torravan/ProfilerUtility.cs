using UnityEngine;

/// <summary>
/// Named profiler samples, handed on to the engine's profiler; Begin and End calls must pair up.
/// </summary>
public static class ProfilerUtility
{
    public static void BeginSample(string name)
    {
        Profiler.BeginSample(name);
    }

    public static void EndSample()
    {
        Profiler.EndSample();
    }
}
