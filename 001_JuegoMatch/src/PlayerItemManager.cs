/*
 * Singleton component that loads three player item prefabs when created and keeps a path-keyed
 * cache of textures whose asset bundles have been mounted. Cache entries marked
 * isDestroyBeforeMatch are unmounted and dropped by ClearCachedSingleTexture, and the others
 * survive it. The LoadPlayerTexture coroutine waits for the player proxy, takes the local players
 * once, and walks them from currentCount. For each player it requests the icon and big textures
 * whose bundle files are not yet on disk, pausing briefly after each request.
 */
using System.Collections;
using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Torravan;

public class PlayerItemManager : SingletonMono<PlayerItemManager>
{
    public class SingleTextureCache
    {
        public bool isDestroyBeforeMatch;
        public Texture2D texture;
    }

    public GameObject prfPlayerItem;
    public GameObject prfPlayerItemBig;
    public GameObject prfPlayerItemBG;

    /// <summary>
    /// Keyed by the texture's .png path; an entry appears only after its bundle has mounted.
    /// </summary>
    Dictionary<string, SingleTextureCache> singleTextureCache = new Dictionary<string, SingleTextureCache>();

    /// <summary>
    /// Index of the next player for LoadPlayerTexture. Together with players it is kept as a field,
    /// so a rerun continues where the last one stopped.
    /// </summary>
    int currentCount = 0;
    Player[] players = null;

    /// <summary>
    /// Adding the component through Create runs Init, which loads the three prefabs; a bare
    /// AddComponent leaves them unset.
    /// </summary>
    public static PlayerItemManager Create(GameObject go)
    {
        PlayerItemManager _pim = go.AddComponent<PlayerItemManager>();
        _pim.Init();

        return _pim;
    }

    void Init()
    {
        prfPlayerItem = BundleResource.Load<GameObject>("Prefabs/SceneUI/PlayerItem/PlayerItem.prefab");
        prfPlayerItemBig = BundleResource.Load<GameObject>("Prefabs/SceneUI/PlayerItem/PlayerItemBig.prefab");
        prfPlayerItemBG = BundleResource.Load<GameObject>("Prefabs/SceneUI/PlayerItem/PlayerItemBG.prefab");
    }

    /// <summary>
    /// Returns null for an unknown path, including one whose bundle mount has not finished.
    /// </summary>
    public Texture2D GetSingleTextrue(string path) {
	    if (singleTextureCache.ContainsKey (path)) {
            return singleTextureCache[path].texture;
	    }
	    return null;
    }

    /// <summary>
    /// The bundle name comes from the path, so Textures/Icon.png becomes textures/icon.unity3d. The
    /// given texture is cached only inside the mount callback, and a path already cached is
    /// ignored.
    /// </summary>
    public void AddSingleTextrue(string path, Texture2D tex, bool isDestroyBeforeMatch) {
	    if (!singleTextureCache.ContainsKey (path)) {
            string assetbundleName = path.Replace(".png", ".unity3d");

            // convert to lower case because Android is case sensitive
            assetbundleName = assetbundleName.ToLower();
            BundleResource.MountAssetBundleAsync(assetbundleName, () =>
            {
                var item = new SingleTextureCache();
                item.isDestroyBeforeMatch =isDestroyBeforeMatch;
                item.texture = tex;

                singleTextureCache[path] = item;
            });
	    }
    }

    /// <summary>
    /// A new dictionary is built because entries cannot be removed from the one being enumerated.
    /// Flagged entries have their bundle unmounted and are dropped; the rest carry over unchanged.
    /// </summary>
    public void ClearCachedSingleTexture() {
        Dictionary<string, SingleTextureCache> newCache = new Dictionary<string, SingleTextureCache>();
        
        foreach (var pair in singleTextureCache) {
            var path = pair.Key;
            var info = pair.Value;
            
            if (info.isDestroyBeforeMatch) {
                string assetbundleName = pair.Key.Replace(".png", ".unity3d");
                // convert to lower case because Android is case sensitive
                assetbundleName = assetbundleName.ToLower();
                
                BundleResource.UnmountAssetBundle(assetbundleName);
            } else {
                newCache.Add(path, info);
            }
        }

        singleTextureCache = newCache;
    }

    IEnumerator LoadPlayerTexture()
    {
        // Players are fetched once, after polling the proxy every 0.2 seconds until it reports
        // ready.
        if (null == players)
        {
            while (!PlayerProxy.instance.isReady)
            {
                yield return new WaitForSeconds(0.2f);
            }
            players = PlayerProxy.instance.GetLocalPlayers(true);
            yield return new WaitForSeconds(0.1f);
        }

        while (currentCount < players.Length)
        {
            Player player = players[currentCount];
            PlayerItemTextureAssetInfo assetInfo = PlayerItemTextureLoader.instance.GetPlayerItemTextureInfo(player.id);
            string path = assetInfo.AssetBundleName;
            // The icon texture is requested only when its bundle file is missing. The callback
            // discards the result, so the call is made only for its loading side effect.
            if (!BundleResource.AssetBundleFileExists(path))
            {
                PlayerItemTextureLoader.instance.GetPlayerIconTextureAsync(player.id, delegate(Texture2D tex)
                { return; });
                yield return new WaitForSeconds(0.1f);
            }

            // Same check for the big texture, with a 0.1-second pause after each request to spread
            // the work over time.
            PlayerItemTextureAssetInfo bigAssetInfo = PlayerItemTextureLoader.instance.GetBigPlayerItemTextureAssetInfo(player.id);
            if (!BundleResource.AssetBundleFileExists(bigAssetInfo.AssetBundleName))
            {
                PlayerItemTextureLoader.instance.LoadBigPlayerItemTexture(player.id, delegate(Texture2D tex)
                { return; });
                yield return new WaitForSeconds(0.1f);

            }

            // Advanced after both checks, so each player is visited once per run.
            currentCount++;
        }

        yield return null;
    }

    void Update()
    {
    }
}
