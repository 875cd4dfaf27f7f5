using System.Collections.Generic;

/// <summary>
/// The asset bundle layout sent with the mother of manifests (JSON): which bundle holds which
/// resource, and how each bundle is handled.
/// </summary>
public class AssetBundleConfig
{
    /// <summary>
    /// Bundle name without ".unity3d" (e.g. "init/prefabs/sceneui/common") to its info.
    /// </summary>
    public Dictionary<string, AssetBundleInfo> assetBundles { get; set; }

    /// <summary>
    /// Resource path as given to BundleResource.Load (lower case, e.g. "init/prefabs/sceneui/common/x.prefab")
    /// to the name of the bundle that holds it (without ".unity3d").
    /// </summary>
    public Dictionary<string, string> resources { get; set; }

    /// <summary>
    /// Null when the resource is in no bundle; with ignoreCase the path is looked up in lower case.
    /// </summary>
    public AssetBundleInfo GetInfo(string resourcePath, bool ignoreCase)
    {
        string assetBundleName;
        if (resources == null || !resources.TryGetValue(ignoreCase ? resourcePath.ToLower() : resourcePath, out assetBundleName))
        {
            return null;
        }
        return GetInfoByAssetBundleName(assetBundleName);
    }

    public AssetBundleInfo GetInfoByAssetBundleName(string assetBundleName)
    {
        AssetBundleInfo info;
        return assetBundles != null && assetBundles.TryGetValue(assetBundleName, out info) ? info : null;
    }
}

public class AssetBundleInfo
{
    /// <summary>
    /// The bundle's file name, e.g. "init/prefabs/sceneui/common.unity3d".
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// "init" (downloaded up front), "bg" (in the background) or "jit" (when first needed).
    /// </summary>
    public string category { get; set; }

    public bool compressOnDisk { get; set; }

    public bool compressOnTransfer { get; set; }
}
