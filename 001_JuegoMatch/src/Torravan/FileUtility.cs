using System;
using System.IO;
using Torravan;

public static class FileUtility
{
    /// <summary>
    /// Null when the file cannot be read.
    /// </summary>
    public static byte[] Load(string path)
    {
        try
        {
            return File.ReadAllBytes(path);
        }
        catch (Exception e)
        {
            DebugUtils.LogWarning(e.ToString());
            return null;
        }
    }

    /// <summary>
    /// Creates the folder when missing; false when the file cannot be written.
    /// </summary>
    public static bool Save(string path, byte[] data)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return true;
        }
        catch (Exception e)
        {
            DebugUtils.LogWarning(e.ToString());
            return false;
        }
    }
}
