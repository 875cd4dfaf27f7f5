using System.Collections.Generic;

/// <summary>
/// Which manifest lists each asset bundle; filled from a worker thread while the main thread reads it.
/// </summary>
public class BundleToManifestData
{
    readonly Dictionary<string, string> manifestNames = new Dictionary<string, string>();

    public void AddAssetBundleName(string assetBundleName, string manifestName)
    {
        lock (manifestNames)
        {
            manifestNames[assetBundleName] = manifestName;
        }
    }

    /// <summary>
    /// Null when no manifest lists the bundle.
    /// </summary>
    public string TryGetManifestName(string assetBundleName)
    {
        lock (manifestNames)
        {
            string manifestName;
            return manifestNames.TryGetValue(assetBundleName, out manifestName) ? manifestName : null;
        }
    }
}
