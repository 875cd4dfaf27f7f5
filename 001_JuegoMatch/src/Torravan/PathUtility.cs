using System.IO;

public static class PathUtility
{
    /// <summary>
    /// "Prefabs/Foo.prefab" gives "Prefabs/Foo"; the folders stay.
    /// </summary>
    public static string GetPathWithoutExtension(string path)
    {
        string extension = Path.GetExtension(path);
        return string.IsNullOrEmpty(extension) ? path : path.Substring(0, path.Length - extension.Length);
    }
}
