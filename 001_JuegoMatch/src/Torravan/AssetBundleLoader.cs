/*
 * Loads, saves and tracks the version state of asset bundle files on disk for a Unity scene object
 * that ticks three parts each frame: a downloader, a queued file loader and a metadata store.
 * Version data is kept per manifest, and a reverse map from bundle name to manifest lets the
 * downloader look up a bundle's base URL and report finished downloads so the right manifest's
 * version record is updated. Metadata keys bundle names with a leading slash, so the public
 * wrappers add one before calling in. File access goes through the loader, which prefers an
 * LZMA-compressed ".arc" copy of a bundle when loading and falls back to the plain file. Version
 * records must be imported, from a server response or from the local cache, before URLs, download
 * sizes or version updates can be resolved for their bundles.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using Pathfinding.Serialization.JsonFx;

namespace Torravan
{
    public class AssetBundleLoader : SingletonMono<AssetBundleLoader>
    {
        private AssetBundleDownloader m_downloader;

        MetaData metaData = new MetaData();
        Loader loader = new Loader();

        public bool NotifyUserOnErrorForBackGroundItems { private get; set; }

        /// <summary>
        /// Lowercases the item name and strips one leading slash before the category lookup, so
        /// "/JIT/x" and "jit/x" get the same category; only the first slash is removed.
        /// </summary>
        public static string GetAssetBundleCategory(VersionManagerItem item)
        {
            string name = item.name.ToLower();
            if (name.FastStartsWith("/"))
            {
                name = name.Substring(1, name.Length - 1);
            }
            return BundleResource.GetCategoryByAssetBundleName(name);
        }

        public static AssetBundleLoader Create(GameObject go)
        {
            AssetBundleLoader c = go.AddComponent<AssetBundleLoader>();
            return c;
        }

        /// <summary>
        /// The downloader is built right after the base setup, so it exists before the first Update
        /// tick calls into it.
        /// </summary>
        public override void Awake()
        { 
	base.Awake();
            CreateDownloader();
        }

        private void OnApplicationQuit()
        {
            metaData.OnApplicationQuit();
        }

        public void OnDestroy()
        {
            m_downloader.Destroy();
        }

        /// <summary>
        /// Order per frame: downloads progress first, then at most one queued bundle load starts,
        /// then at most one pending version save is written.
        /// </summary>
        void Update()
        {
            ProfilerUtility.BeginSample("AssetBundleLoader::Update() Downloader");
            m_downloader.Update();
            ProfilerUtility.EndSample();

            ProfilerUtility.BeginSample("AssetBundleLoader::Update() InnerLoader");
            loader.Update(this);
            ProfilerUtility.EndSample();

            ProfilerUtility.BeginSample("AssetBundleLoader::Update() MetaData");
            metaData.Update();
            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// The downloader gets TryGetAssetBundleURL to find each bundle's base URL, and its
        /// completion callback records the new version; it passes the name without a slash, so one
        /// is prepended to match the metadata keys.
        /// </summary>
        private void CreateDownloader()
        {
            m_downloader = new AssetBundleDownloader(this, TryGetAssetBundleURL);
            m_downloader.OnExecuteCallback = (assetBundleName) =>
            {
                metaData.UpdateVersion("/" + assetBundleName);
            };
        }

        /// <summary>
        /// Destroying and rebuilding drops every queued download; the new instance is wired with
        /// the same URL lookup and completion callback as at startup.
        /// </summary>
        public void CancelDownload()
        {
            if (m_downloader != null)
                m_downloader.Destroy();
            CreateDownloader();
        }

        public int GetNumDownloadRemaining()
        {
            return m_downloader.GetNumDownloadRemaining();
        }

        public int GetSizeDownloadRemaining()
        {
            return m_downloader.GetSizeDownloadRemaining();
        }

        public bool IsDownloadingFileRemaining()
        {
            return GetNumDownloadRemaining() > 0;
        }

        public void EnableBackGroundDownload(bool bgDownloadEnabled)
        {
            ProfilerUtility.BeginSample("AssetBundleLoader::EnableBackGroundDownload");
            m_downloader.EnableBackGroundDownload(bgDownloadEnabled);
            ProfilerUtility.EndSample();
        }

        public void DownloadOnBackground(List<string> assetBundleNames)
        {
            m_downloader.DownloadOnBackground(assetBundleNames);
        }

        public void Download(string assetBundleName, Action onDownload)
        {
            m_downloader.Download(assetBundleName,onDownload);
        }

        public DialogBase CreateNotEnoughStorageDialog(GameObject go, SimpleButtonBase.buttonCallBack callback)
        {
            return m_downloader.CreateNotEnoughStorageDialog(go, callback);
        }

        public bool IsImportAllVersionsFromCacheDone
        {
            get { return metaData.IsImportAllVersionsFromCacheDone; }
        }

        public IDictionary<string, AssetVersionManager> GetAssetBundleVersions()
        {
            return metaData.GetAssetBundleVersions();
        }

        public void DeleteOutOfDateFiles()
        {
            metaData.DeleteOutOfDateFiles();
        }

        public void ClearOutOfDateManifests(Dictionary<string, HttpGetMotherOfManifestResponse.ManifestInfo> manifestDic)
        {
            metaData.ClearOutOfDateManifests(manifestDic);
        }

        public static bool HasOldVersionData()
        {
            return MetaData.HasOldVersionData();
        }

        public void SetAssetBundleConfig(AssetBundleConfig config)
        {
            metaData.SetAssetBundleConfig(config);
        }

        /// <summary>
        /// Metadata keys carry a leading slash; an unmapped bundle yields 0.
        /// </summary>
        public int GetAssetBundleDownloadSize(string assetBundleName)
        {
            return metaData.GetAssetBundleDownloadSize("/" + assetBundleName);
        }

        public string GetCachedVersionMD5(string manifestName)
        {
            return metaData.GetCachedVersionMD5(manifestName);
        }

        public void FlushVersion(string manifestName, string md5)
        {
            metaData.FlushVersion(manifestName, md5);
        }

        public void ImportAllVersionsFromCacheAsync()
        {
            metaData.ImportAllVersionsFromCacheAsync();
        }

        public void ImportAllVersionsFromCache()
        {
            metaData.ImportAllVersionsFromCache();
        }

        public void ImportVersions(HttpGetAssetManifestResponse res, string manifestName, HttpGetMotherOfManifestResponse.ManifestInfo manifestInfo)
        {
            metaData.ImportVersions( res, manifestName, manifestInfo );
        }

        public void UpdateVersion(string assetBundleNameWithSlash)
        {
            metaData.UpdateVersion(assetBundleNameWithSlash);
        }

        public void DeleteOldJITFiles(long sizeLimit, long sizeAfterReduced)
        {
            metaData.DeleteOldJITFiles(sizeLimit, sizeAfterReduced);
        }

        /// <summary>
        /// Returns null when the bundle is not mapped to any imported manifest or that manifest has
        /// no stored URL.
        /// </summary>
        public string TryGetAssetBundleURL(string assetBundleNameWithSlash)
        {
            string url = metaData.TryGetAssetBundleURL(assetBundleNameWithSlash);
            return url;
        }

        /// <summary>
        /// Plain string concatenation with no separator inserted, so the name's own leading part
        /// must fit the root path.
        /// </summary>
        public static string ToRealPath(string assetBundleName)
        {
            return FileUtils.AssetBundleFileRoot + assetBundleName;
        }

        public void Load(string assetBundleName, Action<AssetBundle> callback)
        {
            loader.Load(ToRealPath(assetBundleName), callback);
        }

        public AssetBundle LoadImmediate(string assetBundleName)
        {
            return loader.LoadImmediate(ToRealPath(assetBundleName));
        }

        public bool Save(string assetBundleName, bool isCompressed, byte[] data)
        {
            return loader.Save(ToRealPath(assetBundleName), isCompressed, data);
        }

        public void SetNoBackupFlag(string assetBundleName, bool isCompressed)
        {
            loader.SetNoBackupFlag(ToRealPath(assetBundleName), isCompressed);
        }

        public bool SaveAndSetNoBackupFlag(string assetBundleName, bool isCompressed, byte[] data)
        {
            return loader.SaveAndSetNoBackupFlag(ToRealPath(assetBundleName), isCompressed, data);
        }

        public bool Exists(string assetBundleName)
        {
            return loader.Exists(ToRealPath(assetBundleName));
        }

        public long GetFileSize(string assetBundleName)
        {
            return loader.GetFileSize(ToRealPath(assetBundleName));
        }

        public DateTime GetAssetBundleFileLastAccessTime(string assetBundleName)
        {
            return loader.GetAssetBundleFileLastAccessTime(ToRealPath(assetBundleName));
        }

        public void Delete(string assetBundleName)
        {
            loader.Delete(ToRealPath(assetBundleName));
        }

        /// <summary>
        /// Holds one version manager per manifest name plus the bundle-to-manifest map, and
        /// persists config, URLs and MD5s as additional data in the version store under keys built
        /// from the manifest name and a suffix.
        /// </summary>
        private class MetaData
        {
            private class FileInfo
            {
                public string name;
                public DateTime lastAccessedTime;
                public int sizeInStorage;
            }

            /// <summary>
            /// Ascending by last access time, so after sorting the least recently used file comes
            /// first.
            /// </summary>
            private class FileInfoCompare : Comparer<FileInfo>
            {
                public static FileInfoCompare instance = new FileInfoCompare();
                public override int Compare(FileInfo x, FileInfo y)
                {
                    return DateTime.Compare(x.lastAccessedTime, y.lastAccessedTime);
                }
            }

            /// <summary>
            /// Legacy config key; only checked by HasOldVersionData to detect data written under
            /// the older scheme.
            /// </summary>
            const string ASSETBUNDLE_CONFIG_OLD = ".config";
            const string ASSETBUNDLE_CONFIG = "AssetBundleConfigV1.1";
            const string ASSETBUNDLE_MD5 = ".md5";

            const string ASSETBUNDLE_URL = ".url";
            /// <summary>
            /// Persistent version managers are stored under this prefix plus the manifest name;
            /// FillWithCachedAssetBundleManifests strips it again to recover manifest names.
            /// </summary>
            const string ASSETBUNDLE_VERSION_PREFIX = "AssetBundleV1.1_";

            Thread thread;

            Dictionary<string, AssetVersionManager> m_assetBundleVersions = new Dictionary<string, AssetVersionManager>();
            BundleToManifestData m_bundleToManifestData = new BundleToManifestData();

            public bool IsImportAllVersionsFromCacheDone { get; private set; }

            public void OnApplicationQuit()
            {
                if (null == thread) return;
                thread.Abort();
            }

            /// <summary>
            /// Minimum seconds between two throttled manifest saves, so a burst of finished
            /// downloads does not rewrite a manifest on every frame.
            /// </summary>
            const float MANIFEST_SAVE_PADDING_TIME = 3.0f;
            float m_lastManifestSaveTime = 0.0f;
            /// <summary>
            /// Manifests whose version data changed and still need saving; a set, so many updates
            /// to one manifest queue only one save.
            /// </summary>
            HashSet<string> m_versionSaveRequests = new HashSet<string>();

            public void Update()
            {
                if (thread != null)
                {
                    if (thread.IsAlive)
                    {
                        return;
                    }
                    thread = null;
                }

                // Nothing to save, so the throttle timer is left untouched.
                if (m_versionSaveRequests.Count <= 0)
                {
                    return;
                }

                float currentTime = Time.time;
                // Example: last save at 10.0 s, now 12.5 s, so 2.5 ≤ 3.0 and the save waits; at
                // 13.1 s it proceeds.
                if (currentTime - m_lastManifestSaveTime <= MANIFEST_SAVE_PADDING_TIME)
                {
                    return;
                }

                // Takes whichever element the set enumerates first; one manifest is saved per pass
                // and the rest wait for later frames, each at least 3 s apart.
                var itr = m_versionSaveRequests.GetEnumerator();
                itr.MoveNext();

                string name = itr.Current;
                var vm = GetOrAddAssetBundleVersionManager(name);
                vm.Save(true);
                m_versionSaveRequests.Remove(name);
                m_lastManifestSaveTime = currentTime;
            }


            public IDictionary<string, AssetVersionManager> GetAssetBundleVersions()
            {
                return m_assetBundleVersions;
            }

            public string TryGetAssetBundleURL(string assetBundleNameWithSlash)
            {
                // The map is filled only by ImportVersions or ImportVersionsFromCache, so before
                // either runs every lookup returns null.
                var manifestName = m_bundleToManifestData.TryGetManifestName(assetBundleNameWithSlash);
                if (string.IsNullOrEmpty(manifestName)) return null;

                string url = VersionManager.GetAdditionalData(manifestName + ASSETBUNDLE_URL);
                return url;
            }

            public void ImportVersions(HttpGetAssetManifestResponse res, string manifestName, HttpGetMotherOfManifestResponse.ManifestInfo manifestInfo)
            {
                // The response must carry a resource list; the assert reports when it does not.
                DebugUtils.Assert(null != res.resources, string.Empty, DebugUtils.Hockey.SEND_ALWAYS);

                string assetBundleURL = res.url;

                AssetVersionManager vm = GetOrAddAssetBundleVersionManager(manifestName);
                // Import, then store the URL, then save, then map bundles; the map step comes last
                // so lookups only resolve once the manifest's items and URL are both in place.
                vm.Import(res.resources);
                VersionManager.SetAdditionalData(manifestName + ASSETBUNDLE_URL, assetBundleURL);
                vm.Save(true);

                UpdateBundleToManifestData(vm.GetItems(), manifestName);
            }

            /// <summary>
            /// Runs the full cache import on a new lowest-priority thread; callers can poll
            /// IsImportAllVersionsFromCacheDone to learn when it has finished.
            /// </summary>
            public void ImportAllVersionsFromCacheAsync()
            {
                new Thread(() =>
                {
                    ImportAllVersionsFromCache();
                })
                { Priority = System.Threading.ThreadPriority.Lowest }.Start();
            }

            public void ImportAllVersionsFromCache()
            {
                // Without a cached config no manifest is imported, yet the done flag is still set
                // so waiting callers do not block.
                if (TrySetAssetBundleConfig())
                {
                    var manifestList = new List<string>();
                    FillWithCachedAssetBundleManifests(manifestList);
                    foreach (var manifestName in manifestList)
                    {
                        ImportVersionsFromCache(manifestName);
                    }
                }
                IsImportAllVersionsFromCacheDone = true;
            }


            /// <summary>
            /// Clears the list first, then collects every version store key that starts with the
            /// version prefix, minus that prefix; for example "AssetBundleV1.1_main" becomes
            /// "main".
            /// </summary>
            void FillWithCachedAssetBundleManifests(List<string> manifestList)
            {
                manifestList.Clear();

                var store = VersionData.GetDatabase();
                foreach (var kv in store.versionList)
                {
                    var name = kv.Key;
                    if (!name.FastStartsWith(ASSETBUNDLE_VERSION_PREFIX))
                    {
                        continue;
                    }
                    var manifestName = name.Remove(0, ASSETBUNDLE_VERSION_PREFIX.Length);
                    manifestList.Add(manifestName);
                }
            }

            /// <summary>
            /// Removes persistent version data for each cached manifest whose name is absent from
            /// the server's manifest dictionary; manifests present in it are kept.
            /// </summary>
            public void ClearOutOfDateManifests(Dictionary<string, HttpGetMotherOfManifestResponse.ManifestInfo> manifestDic)
            {
                var manifestList = new List<string>();
                FillWithCachedAssetBundleManifests(manifestList);
                foreach (var manifestName in manifestList)
                {
                    if (manifestDic.ContainsKey(manifestName))
                    {
                        continue;
                    }

                    DebugUtils.LogInfo("Deleting versions for manifest: " + manifestName);
                    VersionManager.DeleteVersionManager(ASSETBUNDLE_VERSION_PREFIX + manifestName);
                }
            }


            /// <summary>
            /// Reimports the stored version data, then maps its bundles to this manifest only if a
            /// URL was saved for it; otherwise those bundles stay unmapped and later URL, size and
            /// version lookups for them fail.
            /// </summary>
            void ImportVersionsFromCache(string manifestName)
            {
                TrySetAssetBundleConfig();
                AssetVersionManager vm = GetOrAddAssetBundleVersionManager(manifestName);
                vm.Reimport();

                string assetBundleURL = VersionManager.GetAdditionalData(manifestName + ASSETBUNDLE_URL);
                if (!string.IsNullOrEmpty(assetBundleURL))
                {
                    UpdateBundleToManifestData(vm.GetItems(), manifestName);
                }
                else
                {
                    DebugUtils.LogError("ImportVersionsFromCache failed to find assetBundleURL for: " + manifestName);
                }
            }

            /// <summary>
            /// Evicts least recently accessed JIT bundles once their total stored size reaches
            /// sizeLimit, until the running total drops to sizeAfterReduced or below.
            /// </summary>
            public void DeleteOldJITFiles(long sizeLimit, long sizeAfterReduced)
            {
                List<FileInfo> files = new List<FileInfo>();
                int totalSize = 0;

                // Add all JIT files to list
                var assetBundleVersions = GetAssetBundleVersions();
                foreach( var manifestItem in assetBundleVersions)
                {
                    var itemList = manifestItem.Value.GetItems();
                    for ( int i = 0; i < itemList.Count; ++i)
                    {
                        var item = itemList[i];

                        // Only available items whose category resolves to "jit" count toward the
                        // total; every other item is neither summed nor deleted.
                        if (item.status != VersionManagerItem.Status.AVAILABLE)
                        {
                            continue;
                        }
                        if (AssetBundleLoader.GetAssetBundleCategory(item) != "jit")
                        {
                            continue;
                        }

                        var info = new FileInfo();
                        info.name = item.name;
                        info.sizeInStorage = item.sizeInStorage;

                        files.Add(info);
                        totalSize += info.sizeInStorage;
                    }
                }

                // Below the limit nothing is touched; a total exactly equal to the limit still
                // triggers eviction.
                if (totalSize < sizeLimit)
                {
                    return;
                }

                // Get lastAccessedTime of all jit files and sort by it
                for (int i = 0; i < files.Count; ++i)
                {
                    var info = files[i];
                    info.lastAccessedTime = BundleResource.GetAssetBundleFileLastAccessTime( info.name );
                }
                // Sorted oldest access first so the loop below deletes the least recently used
                // files first.
                files.Sort(0, files.Count, FileInfoCompare.instance);

                //Remove oldest until totalSize is below sizeAfterReduced 
                for (int i = totalSize, j = 0; j < files.Count && i > sizeAfterReduced; ++j)
                {
                    FileInfo info = files[j];
                    i -= info.sizeInStorage;
                    SingletonMono<AssetBundleLoader>.instance.Delete( info.name );
                }
            }

            /// <summary>
            /// Strips one leading slash because the version item names carry it while the bundle
            /// file lookup takes the name without it.
            /// </summary>
            private bool IsAssetBundleExists(VersionManagerItem item)
            {
                string name = item.name;
                if (name.FastStartsWith("/"))
                {
                    name = name.Substring(1);
                }
                return BundleResource.AssetBundleFileExists(name);
            }

            /// <summary>
            /// Same slash handling as IsAssetBundleExists; the long size is narrowed to int for the
            /// version manager.
            /// </summary>
            private int GetAssetBundleFileSize(VersionManagerItem item)
            {
                string name = item.name;
                if (name.FastStartsWith("/"))
                {
                    name = name.Substring(1);
                }
                return (int)BundleResource.GetAssetBundleFileSize(name);
            }

            /// <summary>
            /// Items in the "init" or "bg" categories are reported as needing sync now; all others
            /// are not.
            /// </summary>
            private bool NeedSyncItemNow(VersionManagerItem item)
            {
                var category = AssetBundleLoader.GetAssetBundleCategory(item);
                return category == "init"
                    || category == "bg";
            }

            /// <summary>
            /// Returns false and leaves the current config unchanged when no config is cached or
            /// the cached one cannot be parsed.
            /// </summary>
            private bool TrySetAssetBundleConfig()
            {
                AssetBundleConfig config = GetCachedAssetBundleConfig();
                if (null == config)
                {
                    return false;
                }

                BundleResource.SetConfig(config);
                return true;
            }

            /// <summary>
            /// The in-memory map is keyed by the bare manifest name, while the manager itself is
            /// created under the prefixed name it persists with; each new manager gets this class's
            /// sync, existence and size callbacks.
            /// </summary>
            AssetVersionManager GetOrAddAssetBundleVersionManager(string manifestName)
            {
                AssetVersionManager vm = null;
                if (m_assetBundleVersions.ContainsKey(manifestName))
                {
                    vm = m_assetBundleVersions[manifestName];
                }
                else
                {
                    string name = ASSETBUNDLE_VERSION_PREFIX + manifestName;
                    vm = new AssetVersionManager(name, NeedSyncItemNow, IsAssetBundleExists, GetAssetBundleFileSize);
                    m_assetBundleVersions.Add(manifestName, vm);
                }
                return vm;
            }

            /// <summary>
            /// Returns null both when nothing is stored and when the JSON fails to parse; the parse
            /// error is logged, not thrown.
            /// </summary>
            static AssetBundleConfig GetCachedAssetBundleConfig()
            {
                string content = VersionManager.GetAdditionalData(ASSETBUNDLE_CONFIG);
                if (string.IsNullOrEmpty(content))
                {
                    return null;
                }

                AssetBundleConfig config = null;
                try
                {
                    config = JsonParser.Deserialize<AssetBundleConfig>(content);
                }
                catch (Exception e)
                {
                    DebugUtils.LogError("Invalid asset bundle config: " + e.ToString());
                }
                return config;
            }

            public string GetCachedVersionMD5(string manifestName)
            {
                return VersionManager.GetAdditionalData(manifestName + ASSETBUNDLE_MD5);
            }

            /// <summary>
            /// Each item name, slash included, maps to this manifest; later calls with the same
            /// name go to AddAssetBundleName, whose behavior decides how a duplicate is handled.
            /// </summary>
            void UpdateBundleToManifestData(IEnumerable<VersionManagerItem> items, string manifestName)
            {
                var itr = items.GetEnumerator();
                while (itr.MoveNext())
                {
                    m_bundleToManifestData.AddAssetBundleName(itr.Current.name, manifestName);
                }
            }

            /// <summary>
            /// For each manifest, deletes every file queued in its needDeleteList and saves the
            /// manager once if anything was removed.
            /// </summary>
            public void DeleteOutOfDateFiles()
            {
                foreach (var itr in m_assetBundleVersions)
                {
                    var vm = itr.Value;
                    DebugUtils.Log("Number of asset bundles to be deleted: " + vm.needDeleteList.Count);
                    bool needSave = false;
                    // The loop takes index 0 each pass and removes nothing itself, so it ends only
                    // once OnDeleteFile takes that item out of needDeleteList.
                    while (vm.needDeleteList.Count > 0)
                    {
                        var vmItem = vm.needDeleteList[0];
                        try
                        {
                            // Any exception from the delete is swallowed, so the item is still
                            // marked deleted and the loop moves on.
                            SingletonMono<AssetBundleLoader>.instance.Delete(vmItem.name);
                        }
                        catch (Exception)
                        {
                        }

                        vm.OnDeleteFile(vmItem.name);
                        needSave = true;
                    }
                    if ( needSave )
                        vm.Save( true );
                }
            }

            /// <summary>
            /// Saves the manager, then stores the MD5 under the manifest name plus ".md5", which
            /// GetCachedVersionMD5 reads back.
            /// </summary>
            public void FlushVersion(string manifestName, string md5)
            {
                AssetVersionManager vm = GetOrAddAssetBundleVersionManager(manifestName);
                vm.Save();
                VersionManager.SetAdditionalData(manifestName + ASSETBUNDLE_MD5, md5);
            }

            /// <summary>
            /// Marks the bundle as updated in memory right away but defers writing to disk: the
            /// manifest is queued for the throttled save in Update.
            /// </summary>
            public void UpdateVersion(string assetBundleNameWithSlash)
            {
                string manifestName = m_bundleToManifestData.TryGetManifestName(assetBundleNameWithSlash);
                if (string.IsNullOrEmpty(manifestName))
                {
                    DebugUtils.LogError("Can't find the manifest name for : " + assetBundleNameWithSlash);
                    return;
                }

                AssetVersionManager vm = GetOrAddAssetBundleVersionManager(manifestName);
                vm.OnUpdateFile(assetBundleNameWithSlash);
                m_versionSaveRequests.Add(manifestName);
            }

            public int GetAssetBundleDownloadSize(string assetBundleNameWithSlash)
            {
                string manifestName = m_bundleToManifestData.TryGetManifestName(assetBundleNameWithSlash);
                if (string.IsNullOrEmpty(manifestName))
                {
                    DebugUtils.LogError("Can't find the manifest name for : " + assetBundleNameWithSlash);
                    return 0;
                }

                AssetVersionManager vm = GetOrAddAssetBundleVersionManager(manifestName);
                return vm.GetDownloadSize(assetBundleNameWithSlash);
            }

            /// <summary>
            /// True when the legacy config key holds any non-empty value.
            /// </summary>
            public static bool HasOldVersionData()
            {
                return !string.IsNullOrEmpty(VersionManager.GetAdditionalData(ASSETBUNDLE_CONFIG_OLD));
            }

            /// <summary>
            /// Applies the config now and caches it as JSON under the current key so a later cache
            /// import can restore it through TrySetAssetBundleConfig.
            /// </summary>
            public void SetAssetBundleConfig(AssetBundleConfig config)
            {
                BundleResource.SetConfig(config);
                VersionManager.SetAdditionalData(ASSETBUNDLE_CONFIG, JsonWriter.Serialize(config));
            }
        }

        /// <summary>
        /// Serializes asynchronous bundle loads: requests queue per path, only one load runs at a
        /// time, and repeat requests for a queued path share one load.
        /// </summary>
        private class Loader
        {
            private class LoadingRequest
            {
                public string path;
                public Action<AssetBundle> callback;
            }

            const string compressedExt = ".arc";
            /// <summary>
            /// Set while a load coroutine runs so Update starts no second load; it is cleared only
            /// at the coroutine's end.
            /// </summary>
            bool isLoading = false;
            Queue<LoadingRequest> loadingQueue = new Queue<LoadingRequest>();
            /// <summary>
            /// Pending requests by path, so repeat requests for that path join the existing entry
            /// and LoadImmediate can detect a pending async load.
            /// </summary>
            Dictionary<string, LoadingRequest> loadingRequests = new Dictionary<string, LoadingRequest>();

            public void Update(AssetBundleLoader c)
            {
                // At most one request is started per frame, and only when no load is running.
                if (!isLoading && loadingQueue.Count > 0)
                {
                    LoadingRequest r = loadingQueue.Dequeue();
                    c.StartCoroutine(LoadAsCoroutine(r.path));
                }
            }

            public void Load(string path, Action<AssetBundle> callback)
            {
                LoadingRequest r;
                if (loadingRequests.TryGetValue(path, out r))
                {
                    //same path is already in queue
                    //LoadAssetBundle() can be called multiple times per path when multiple prefab is depending on same assetbundle
                    r.callback += callback;
                }
                else
                {
                    r = new LoadingRequest();
                    r.path = path;
                    r.callback = callback;
                    loadingRequests[path] = r;

                    loadingQueue.Enqueue(r);
                }
            }

            public AssetBundle LoadImmediate(string path)
            {
                // Refuses a synchronous load while an async one is queued or running for the same
                // path, returning null instead.
                if (loadingRequests.ContainsKey(path))
                {
                    Debug.LogError("LoadImmediate(): LoadAsync request already exist for " + path);
                    return null;
                }

                AssetBundle ret = null;
                ProfilerUtility.BeginSample(path);
                byte[] loadedData;
                // When an ".arc" file exists it is used even if reading or decompression produced
                // no data, in which case null is returned without trying the plain file.
                if (TryLoadBinaryAndDecompress(path, out loadedData))
                {
                    if (null != loadedData)
                    {
                        ProfilerUtility.BeginSample("CreateFromMemoryImmediate");
                        ret = AssetBundle.LoadFromMemory(loadedData);
                        ProfilerUtility.EndSample();
                    }
                }
                else
                {
                    ret = AssetBundle.LoadFromFile(path);
                }
                ProfilerUtility.EndSample();

                return ret;
            }

            private IEnumerator LoadAsCoroutine(string path)
            {
                // Unity runs a coroutine up to its first yield inside StartCoroutine, so this flag
                // is already set when Update returns.
                isLoading = true;

                AssetBundle assetBundle = null;
                byte[] data;
                bool loadDecompressed = TryLoadBinaryAndDecompress(path, out data);

                if (loadDecompressed)
                {
                    if (null != data)
                    {
                        // Only this branch yields a frame; the plain-file branch loads
                        // synchronously.
                        AssetBundleCreateRequest req = AssetBundle.LoadFromMemoryAsync(data);
                        yield return req;
                        assetBundle = req.assetBundle;
                    }

                    DebugUtils.Assert(null != assetBundle, "LoadAssetBundle() compressed: " + path, DebugUtils.Hockey.SEND_ALWAYS);
                }

                else
                {
                    assetBundle = AssetBundle.LoadFromFile(path);
                    DebugUtils.Assert(null != assetBundle, "LoadAssetBundle() NOT compressed: " + path, DebugUtils.Hockey.SEND_ALWAYS);
                }

                // The entry is removed before invoking, so a callback that calls Load for the same
                // path queues a fresh request instead of joining this finished one.
                var callback = loadingRequests[path].callback;
                loadingRequests.Remove(path);

                // A throwing callback is logged with the path and whether the ".arc" copy was
                // used; isLoading is still cleared afterwards so the queue keeps moving.
                try
                {
                    callback.Invoke(assetBundle);
                }
                catch (Exception e)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Failed to load : ");
                    sb.AppendLine(path);
                    sb.Append("Compressed: "); sb.AppendLine(loadDecompressed.ToString());
                    sb.AppendLine(e.ToString());
                    DebugUtils.LogError(sb.ToString());
                }
                isLoading = false;
            }

            /// <summary>
            /// Returns true whenever the ".arc" file exists, even if loading or decompression left
            /// data null; returns false with null data when it does not exist.
            /// </summary>
            bool TryLoadBinaryAndDecompress(string path, out byte[] data)
            {
                path = path + compressedExt;

                if (!File.Exists(path))
                {
                    data = null;
                    return false;
                }

                // Two nested samples are opened and closed in reverse order.
                ProfilerUtility.BeginSample("AssetBundleLoader::LoadBinaryAndUncompress");
                ProfilerUtility.BeginSample(path);

                data = FileUtility.Load(path);
                if (null != data)
                {
                    data = lzma.decompressBuffer(data);
                }

                ProfilerUtility.EndSample();
                ProfilerUtility.EndSample();
                return true;
            }

            /// <summary>
            /// Removes both the plain and ".arc" copies first so only the newly written variant
            /// remains; if that delete hits an IOException nothing is written and false is
            /// returned.
            /// </summary>
            public bool Save(string path, bool isCompressed, byte[] data)
            {
                bool res = Delete(path);
                if (res == false) return false;

                if (isCompressed)
                {
                    path = path + compressedExt;
                }
                return FileUtility.Save(path, data);
            }

            public bool SaveAndSetNoBackupFlag(string path, bool isCompressed, byte[] data)
            {
                // Skips the flag step and returns false if the save failed.
                if (!Save(path, isCompressed, data)) return false;
                SetNoBackupFlag(path, isCompressed);
                return true;
            }

            public void SetNoBackupFlag(string path, bool isCompressed)
            {
                if (isCompressed)
                {
                    path = path + compressedExt;
                }
            }

            public bool Exists(string path)
            {
                return null != GetExistingPath(path);
            }

            /// <summary>
            /// Size of whichever copy GetExistingPath finds; 0 when neither exists or the file
            /// cannot be read.
            /// </summary>
            public long GetFileSize(string path)
            {
                try
                {
                    path = GetExistingPath(path);
                    if (null != path)
                    {
                        return new System.IO.FileInfo(path).Length;
                    }
                }
                catch (System.IO.IOException)
                {
                }
                return 0;
            }

            /// <summary>
            /// Returns DateTime.MinValue when no copy exists or an IOException occurs.
            /// </summary>
            public DateTime GetAssetBundleFileLastAccessTime(string path)
            {
                try
                {
                    path = GetExistingPath(path);
                    if (null != path)
                    {
                        return new System.IO.FileInfo(path).LastAccessTime;
                    }
                }
                catch (System.IO.IOException)
                {
                }
                return DateTime.MinValue;
            }

            /// <summary>
            /// Deletes the plain file and then the ".arc" copy; a missing file is not an error, but
            /// any IOException returns false, and the ".arc" copy is left in place if the plain
            /// delete failed.
            /// </summary>
            public bool Delete(string path)
            {
                try
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }

                    path = path + compressedExt;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                catch (System.IO.IOException)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Checks the plain file before the ".arc" copy, the reverse of the load path, which
            /// tries ".arc" first.
            /// </summary>
            string GetExistingPath(string path)
            {
                if (File.Exists(path)) return path;

                path = path + compressedExt;
                if (File.Exists(path)) return path;

                return null;
            }

        }
    }
}
