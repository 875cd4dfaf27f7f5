using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The device calls of the game's native plugin, as far as the desktop can answer them.
/// </summary>
public static class TorravanNativePluginWrapper
{
    /// <summary>
    /// Called when the OS interrupts the app's audio (a call, an alarm) and hands it back.
    /// </summary>
    public static Action OnAudioInterruptionCallback;

    /// <summary>
    /// Free bytes on the drive that holds the app's data.
    /// </summary>
    public static ulong GetFreeDiskSpace()
    {
        return (ulong)new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace;
    }

    /// <summary>
    /// True while another app plays music; no other app's player is known here.
    /// </summary>
    public static bool isOSBackgroundMusicPlaying()
    {
        return false;
    }

    public static void OnApplicationQuit()
    {
        OnAudioInterruptionCallback = null;
    }
}
