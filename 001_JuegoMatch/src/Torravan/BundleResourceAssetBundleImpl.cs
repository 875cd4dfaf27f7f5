#if !UNITY_EDITOR
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

namespace Torravan
{
	public class BundleResourceAssetBundleImpl : IBundleResourceImpl
	{
        class LoadedAssetBundles
        {
            Dictionary<string, AssetBundleData> data = new Dictionary<string, AssetBundleData>();
            List<string> toRemove = new List<string>();

            public void Add(string name, AssetBundle bundle, AssetBundleData[] depends, bool autoLoaded)
            {
                name = name.ToLower();

                bundle.name = name;

                data[name] = new AssetBundleData(bundle, depends, autoLoaded);
            }

            public AssetBundle Get(string name)
            {
                name = name.ToLower();

                DebugUtils.Assert(data.ContainsKey(name), "Using invalid AssetBundle", DebugUtils.Hockey.SEND_ALWAYS);
                DebugUtils.Assert(data[name].assetBundle != null, "Using invalid AssetBundle", DebugUtils.Hockey.SEND_ALWAYS);

                return data[name].assetBundle;
            }

            public void Retain(string name, bool autoLoaded)
            {
                this.GetData(name).Retain(autoLoaded);
            }

            public AssetBundleData GetData(string name)
            {
                return data[name.ToLower()];
            }

            public void ReleaseIfNotAutoLoaded(string name)
            {
                string _name = name.ToLower();

                AssetBundleData item;
                if (!data.TryGetValue(_name, out item))
                {
                    DebugUtils.LogWarning("Invalid AssetBundle unload: " + name, DebugUtils.Hockey.SEND_NEVER);
                }
                else
                {
                    item.ReleaseIfNotAutoLoaded();
                    this.Normalize();
                }
            }

            public bool Contains(string assetBundleName)
            {
                return data.ContainsKey(assetBundleName.ToLower());
            }

            public List<string> GetAutoLoadedNames(bool includeMounted)
            {
                List<string> result = new List<string>();
                foreach (string name in data.Keys)
                {
                    AssetBundleData item = data[name];
                    if (!item.autoLoaded)
                        continue;
                    if (includeMounted || item.referenceCount == 0)
                    {
                        result.Add(name);
                    }
                }
                return result;
            }

            public void UnloadAutoLoaded()
            {
                foreach (string name in data.Keys)
                {
                    AssetBundleData item = data[name];
                    if (!item.autoLoaded)
                        continue;

                    item.ReleaseIfAutoLoaded();
                }

                this.Normalize();
            }

            public void UnloadAutoLoaded(string assetBundleName)
            {
                AssetBundleData resource = data[assetBundleName.ToLower()];

                if (!resource.autoLoaded)
                    return;

                resource.ReleaseIfAutoLoaded();
                this.Normalize();
            }

            public Dictionary<string, AssetBundleData> GetAllData()
            {
                return data;
            }

            void Normalize()
            {
                toRemove.Clear();
                foreach (string key in data.Keys)
                {
                    if (data[key].IsReleased)
                    {
                        toRemove.Add(key);
                    }
                }

                foreach (string key in toRemove)
                {
                    data.Remove(key);
                }
            }
        }

        class AssetBundleData
        {
            AssetBundleData[] depends;
            public int referenceCount = 0;

            public AssetBundleData(AssetBundle assetBundle, AssetBundleData[] depends, bool autoLoaded)
            {
                this.referenceCount = 0;
                this.depends = depends;
                this.assetBundle = assetBundle;
                this.autoLoaded = autoLoaded;

                this.referenceCount = 0;
                Retain(autoLoaded);
            }

            public UnityEngine.AssetBundle assetBundle { get; private set; }
            public bool autoLoaded { get; private set; }
            public bool IsReleased { get { return this.assetBundle == null; } }

            public void Retain(bool autoLoaded)
            {
                for (int i = 0; i < depends.Length; ++i)
                {
                    AssetBundleData depend = depends[i];
                    depend.Retain(autoLoaded);
                }

                if (autoLoaded)
                {
                    this.autoLoaded = true;
                }
                else
                {
                    ++referenceCount;
                }
            }

            public void ReleaseIfNotAutoLoaded()
            {
                for (int i = 0; i < depends.Length; ++i)
                {
                    AssetBundleData depend = depends[i];
                    depend.ReleaseIfNotAutoLoaded();
                }

                --referenceCount;
                if (!autoLoaded && referenceCount == 0 && this.assetBundle != null)
                {
                    UnloadAssetBundle(this.assetBundle);
                }
            }

            public void ReleaseIfAutoLoaded()
            {
                for (int i = 0; i < depends.Length; ++i)
                {
                    AssetBundleData depend = depends[i];
                    depend.ReleaseIfAutoLoaded();
                }

                autoLoaded = false;
                if (referenceCount == 0 && this.assetBundle != null)
                {
                    UnloadAssetBundle(this.assetBundle);
                }
            }

            void UnloadAssetBundle(AssetBundle ab)
            {
                ab.Unload(true);
                ab = null;
            }
        }

        const string ASSETNAME_PREFIX = "Assets/AssetBundles/";
        const string assetBundleManifestName = "Android";
        AssetBundleManifest m_manifest = null;
        List<string> assetBundleNames;

        LoadedAssetBundles loadedBundles = new LoadedAssetBundles();

        List<string> dependencies = new List<string>();

		public BundleResourceAssetBundleImpl()
		{ }

        public void Clear()
        {
            m_manifest = null;
        }

        public T MountAndLoad<T>(string path) where T : UnityEngine.Object
        {
            T result;
            if (!this.TryLoadInternal(path, false, out result))
            {
                return HandleLoadError<T>(path);
            }
            return result;
        }

        public T MountAndLoad<T>(string assetBundleName, string path) where T : UnityEngine.Object
        {
            T result;
            if (!this.TryLoadInternal(assetBundleName, path, false, out result))
            {
                return HandleLoadError<T>(path);
            }
            return result;
        }

        public T Load<T>(string path) where T : UnityEngine.Object
        {
            T result;
            if (!this.TryLoadInternal(path, true, out result))
            {
                return HandleLoadError<T>(path);
            }
            return result;
        }

        public T Load<T>(string assetBundleName, string path) where T : UnityEngine.Object
        {
            T result;
            if (!this.TryLoadInternal(assetBundleName, path, true, out result))
            {
                return HandleLoadError<T>(path);
            }
            return result;
        }

        private T HandleLoadError<T>(string path) where T : UnityEngine.Object
        {
            HandleLoadError(path);
            return (T)((object)null);
        }
        private void HandleLoadError(string path)
        {
            StringBuilder messageBuilder = new StringBuilder();
            messageBuilder.Append("Can't load resource: ");
            messageBuilder.AppendLine(path);

            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfo(path);
            if (info == null)
            {
                messageBuilder.Append("Not asset bundle");
            }
            else
            {
                messageBuilder.Append("AssetBundle: ");
                messageBuilder.Append(info.name);
                messageBuilder.Append(",C:");
                messageBuilder.AppendLine(info.compressOnDisk.ToString());

                if (FileExists(info.name))
                    messageBuilder.Append("Exists !");
                else
                    messageBuilder.Append("Does not exist !");
            }

            DebugUtils.LogError(messageBuilder.ToString(), DebugUtils.Hockey.SEND_ALWAYS);
        }

        public bool TryLoad<T>(string path, out T result) where T : UnityEngine.Object
        {
            return this.TryLoadInternal<T>(path, true, out result);
        }

        public void StartListUpAssetBundleNames()
        {
            assetBundleNames = new List<string>();
        }

        public List<string> FinishListUpAssetBundleNames()
        {
            List<string> result = assetBundleNames;
            assetBundleNames = null;
            return result;
        }

        private bool TryLoadInternal<T>(string assetBundleName, string path, bool autoLoad, out T result) where T : UnityEngine.Object
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfoByAssetBundleName(assetBundleName);
            return TryLoadInternal<T>(info, path, autoLoad, out result);
        }

        private bool TryLoadInternal<T>(string path, bool autoLoad, out T result) where T : UnityEngine.Object
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfo(path);
            return TryLoadInternal<T>(info, path, autoLoad, out result);
        }

        private bool TryLoadInternal<T>(AssetBundleInfo info, string path, bool autoLoad, out T result) where T : UnityEngine.Object
        {
            if (info == null)
            {
                result = Resources.Load<T>(PathUtility.GetPathWithoutExtension(path));
                return result != null;
            }

            result = null;
            if (assetBundleNames != null)
                assetBundleNames.Add(info.name);
            if (FileExists(info.name))
            {
                ProfilerUtility.BeginSample(path);

                AssetBundle assetBundle = LoadAssetBundle(info.name, autoLoad);
                if (assetBundle)
                {
                    result = assetBundle.LoadAsset<T>(ASSETNAME_PREFIX + path);
                }
                ProfilerUtility.EndSample();

                return result != null;
            }
            else
            {
                // ダウンロードフェーズでは初期バンドルも始めからあるので何もしなくていい
                if (info.category != "init")
                {
                    //だめだったら、ダウンロード開始
                    DownloadAssetBundle(info.name, null);
                }

                return false;
            }
        }

        public void MountAndLoadASync<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            this.LoadAsyncInternal<T>(path, delegate(T obj)
            {
                if (obj == null)
                {
                    obj = HandleLoadError<T>(path);
                }
                callback(obj);
            }, false);
        }

        public void MountAndLoadASync<T>(string assetBundleName, string path, Action<T> callback) where T : UnityEngine.Object
        {
            this.LoadAsyncInternal<T>(assetBundleName, path, delegate(T obj)
            {
                if (obj == null)
                {
                    obj = HandleLoadError<T>(path);
                }
                callback(obj);
            }, false);
        }

        public void MountAndLoadASync<T>(string path, Action<AssetBundleRequest> callback)
        {
            this.LoadAsyncInternal<T>(path, delegate(AssetBundleRequest assetBundleRequest)
            {
                if (assetBundleRequest == null)
                {
                    HandleLoadError(path);
                }
                callback(assetBundleRequest);
            }, false);
        }

        public void LoadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            this.LoadAsyncInternal<T>(path, delegate(T obj)
            {
                if (obj == null)
                {
                    obj = HandleLoadError<T>(path);
                }
                callback(obj);
            }, true);
        }

        public void LoadAsync<T>(string assetBundleName, string path, Action<T> callback) where T : UnityEngine.Object
        {
            this.LoadAsyncInternal<T>(assetBundleName, path, delegate(T obj)
            {
                if (obj == null)
                {
                    obj = HandleLoadError<T>(path);
                }
                callback(obj);
            }, true);
        }

        public void TryLoadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            this.LoadAsyncInternal<T>(path, callback, true);
        }

        private void LoadAsyncInternal<T>(string path, Action<T> callback, bool autoLoad) where T : UnityEngine.Object
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfo(path);
            LoadAsyncInternal<T>(info, path, callback, autoLoad);
        }

        private void LoadAsyncInternal<T>(string assetBundleName, string path, Action<T> callback, bool autoLoad) where T : UnityEngine.Object
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfoByAssetBundleName(assetBundleName);
            LoadAsyncInternal<T>(info, path, callback, autoLoad);
        }

        private void LoadAsyncInternal<T>(AssetBundleInfo info, string path, Action<T> callback, bool autoLoad) where T : UnityEngine.Object
        {
            if (info == null)
            {
                callback(Resources.Load<T>(PathUtility.GetPathWithoutExtension(path)));
            }
            else
            {
                Action<AssetBundle> doLoadFile = delegate(AssetBundle ab)
                {
                    T asset = null;
                    if (ab)
                    {
                        asset = ab.LoadAsset<T>(ASSETNAME_PREFIX + path);
                    }

                    if (callback != null)
                    {
                        callback(asset);
                    }
                };

                if (FileExists(info.name))
                {
                    LoadAssetBundleByCompression(info, autoLoad, doLoadFile);
                }
                else
                {
                    //だめだったら、ダウンロード開始
                    DownloadAssetBundle(info.name, () =>
                    {
                        LoadAssetBundleByCompression(info, autoLoad, doLoadFile);
                    });
                }
            }
        }

        private void LoadAsyncInternal<T>(string path, Action<AssetBundleRequest> callback, bool autoLoad)
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfo(path);
            if (info == null)
            {
                callback(null);
            }
            else
            {
                if (callback != null && loadedBundles.Contains(info.name))
                {
                    loadedBundles.Retain(info.name, autoLoad);
                    AssetBundleRequest request = loadedBundles.Get(info.name).LoadAssetAsync<T>(ASSETNAME_PREFIX + path);
                    callback(request);
                    return;
                }

                Action<AssetBundle> doLoadFile = delegate(AssetBundle ab)
                {
                    AssetBundleRequest request = null;
                    if (ab)
                    {
                        request = ab.LoadAssetAsync<T>(ASSETNAME_PREFIX + path);
                    }

                    if (callback != null)
                    {
                        callback(request);
                    }
                };

                if (FileExists(info.name))
                {
                    LoadAssetBundleByCompression(info, autoLoad, doLoadFile);
                }
                else
                {
                    //だめだったら、ダウンロード開始
                    DownloadAssetBundle(info.name, () =>
                    {
                        LoadAssetBundleByCompression(info, autoLoad, doLoadFile);
                    });
                }
            }
        }

        private void LoadAssetBundleByCompression(AssetBundleInfo info, bool autoLoad, Action<AssetBundle> onLoad)
        {
            // 圧縮してあるかどうかで展開・読み込み方法が変わる
            if (info.compressOnDisk)
            {
                LoadAssetBundle(info.name, autoLoad, onLoad);
            }
            else
            {
                AssetBundle ab = LoadAssetBundle(info.name, autoLoad);
                onLoad(ab);
            }
        }

        public AssetBundle PrepareAssetBundle(string assetBundleName)
        {
            return LoadAssetBundle(assetBundleName, true);
        }

        public bool IsAssetBundleLoaded(string assetBundleName)
        {
            return loadedBundles.Contains(assetBundleName);
        }

        public void PrepareAssetBundleAsync(string assetBundleName, Action<AssetBundle> callback)
        {
            LoadAssetBundle(assetBundleName, true, callback);
        }

        public List<string> GetAutoLoadedAssetBundleNames(bool includeMounted)
        {
            return loadedBundles.GetAutoLoadedNames(includeMounted);
        }

        public void UnloadAutoLoadedAssetBundles()
        {
            loadedBundles.UnloadAutoLoaded();
        }

        public void UnloadAutoLoadedAssetBundle(string assetBundleName)
        {
            loadedBundles.UnloadAutoLoaded(assetBundleName);
        }

        public void UnloadAutoLoadedAssetBundleForResource(string path)
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfo(path);
            if (info == null)
            {
                DebugUtils.LogWarning("Invalid unload For resource: " + path, DebugUtils.Hockey.SEND_NEVER);
                return;
            }

            UnloadAutoLoadedAssetBundle(info.name);
        }

        public void MountAssetBundle(string assetBundleName)
        {
            LoadAssetBundle(assetBundleName, false);
        }

        public void MountAssetBundles(List<string> assetBundleNames)
        {
            for (int i = 0, max = assetBundleNames.Count; i < max; ++i)
            {
                LoadAssetBundle(assetBundleNames[i], false);
            }
        }

        public void MountAssetBundleAsync(string assetBundleName, Action callback)
        {
            LoadAssetBundle(assetBundleName, false, delegate(AssetBundle AssetBundle)
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void MountAssetBundlesAsync(List<string> assetBundleNames, Action callback)
        {
            int bundleNum = assetBundleNames.Count;

            for (int i = 0; i < assetBundleNames.Count; ++i)
            {
                LoadAssetBundle(assetBundleNames[i], false, delegate(AssetBundle bundle)
                 {
                     --bundleNum;

                     if (bundleNum == 0 && callback != null)
                         callback();
                 });
            }
        }

        public void UnmountAssetBundle(string assetBundleName)
        {
            loadedBundles.ReleaseIfNotAutoLoaded(assetBundleName);
        }

        public void UnmountAssetBundles(List<string> assetBundleNames)
        {
            for (int i = 0; i < assetBundleNames.Count; ++i)
            {
                loadedBundles.ReleaseIfNotAutoLoaded(assetBundleNames[i]);
            }
        }

        public void UnmountForResource(string path)
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfo(path);
            if (info == null)
            {
                DebugUtils.LogWarning("Invalid Unmount For resource: " + path, DebugUtils.Hockey.SEND_NEVER);
                return;
            }

            UnmountAssetBundle(info.name);
        }

        public void EnsureResourceExistsAsync(string path, Action callback)
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfo(path);

            if (info == null)
            {
                callback();
            }
            else
            {
                if (FileExists(info.name))
                {
                    callback();
                }
                else
                {
                    DownloadAssetBundle(info.name, callback);
                }
            }
        }

        public void EnsureAssetBundleExistsAsync(string assetBundleName, Action callback)
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfoByAssetBundleName(assetBundleName);

            if (info == null)
            {
                callback();
            }
            else
            {
                if (FileExists(info.name))
                {
                    callback();
                }
                else
                {
                    DownloadAssetBundle(info.name, callback);
                }
            }
        }

        private void DownloadAssetBundle(string assetBundleName, Action callback)
        {
            AssetBundleLoader.instance.Download(assetBundleName, callback);
        }

        private AssetBundle LoadAssetBundle(string assetBundleName, bool autoLoaded)
        {
            if (!loadedBundles.Contains(assetBundleName))
            {
                if (!EnsureManifest())
                {
                    return null;
                }

                ProfilerUtility.BeginSample(assetBundleName);

                this.GetDependencies(assetBundleName);

                ProfilerUtility.BeginSample("LoadImmediate dependencies");
                for (int i = 0; i < dependencies.Count; ++i)
                {
                    var dependency = dependencies[i];
                    if (!loadedBundles.Contains(dependency))
                    {
                        ProfilerUtility.BeginSample(dependency);

                        AssetBundle depReq = this.LoadImmediate(dependency);
                        ProfilerUtility.EndSample();

                        if (depReq == null)
                        {
                            ProfilerUtility.EndSample();
                            ProfilerUtility.EndSample();
                            return null;
                        }

                        var depends = GetDependedData(dependency);
                        loadedBundles.Add(dependency, depReq, depends, autoLoaded);
                        if (!autoLoaded)
                            DropCreationReference(dependency);
                    }
                }
                ProfilerUtility.EndSample();

                ProfilerUtility.BeginSample("LoadImmediate assetBundleName");
                AssetBundle ab = this.LoadImmediate(assetBundleName);
                ProfilerUtility.EndSample();

                ProfilerUtility.EndSample();

                if(ab == null)
                    return null;

                var _depends = GetDependedData(assetBundleName);
                loadedBundles.Add(assetBundleName, ab, _depends, autoLoaded);
            }
            else
            {
                loadedBundles.Retain(assetBundleName, autoLoaded);
            }

            return loadedBundles.Get(assetBundleName);
        }

        private void LoadAssetBundle(string assetBundleName, bool autoLoaded, Action<AssetBundle> callback)
        {
            if (loadedBundles.Contains(assetBundleName))
            {
                loadedBundles.Retain(assetBundleName, autoLoaded);
                callback(loadedBundles.Get(assetBundleName));
            }
            else
            {
                if (!EnsureManifest())
                {
                    callback(null);
                    return;
                }

                this.GetDependencies(assetBundleName);

                // 依存分を非同期読み込み
                for (int i = 0; i < dependencies.Count; ++i)
                {
                    string dependency = dependencies[i];
                    if (!loadedBundles.Contains(dependency))
                    {
                        this.Load(dependency, delegate(AssetBundle bundle)
                        {
                            AssetBundleData[] depends = GetDependedData(dependency);
                            loadedBundles.Add(dependency, bundle, depends, autoLoaded);
                            if (!autoLoaded)
                                DropCreationReference(dependency);
                        });
                    }
                }

                this.Load(assetBundleName, delegate(AssetBundle bundle)
                {
                    AssetBundleData[] depends = GetDependedData(assetBundleName);
                    loadedBundles.Add(assetBundleName, bundle, depends, autoLoaded);

                    callback(bundle);
                });
            }
        }

        private string[] GetDirectDependencies(string assetBundleName)
        {
            return m_manifest.GetDirectDependencies(assetBundleName.ToLower());
        }

        /// <summary>
        /// 依存関係リストを再帰的に取得するメソッド
        /// </summary>
        private void GetDependencies(string assetBundleName)
        {
            dependencies.Clear();
            foreach (var item in GetDirectDependencies(assetBundleName))
            {
                GetDependenciesInternal(item);
            }
        }

        /// <summary>
        /// 依存関係リストを再帰的に取得する戻り値無しメソッド
        /// 内部処理用
        /// </summary>
        private void GetDependenciesInternal(string assetBundleName)
        {
            foreach (var item in GetDirectDependencies(assetBundleName))
            {
                GetDependenciesInternal(item);
            }
            dependencies.Add(assetBundleName);
        }

        private bool EnsureManifest()
        {
            if (m_manifest == null)
            {
                if (!FileExists(assetBundleManifestName))
                {
                    return false;
                }

                AssetBundle target = LoadImmediate(assetBundleManifestName);

                m_manifest = (target.LoadAsset("AssetBundleManifest") as AssetBundleManifest);
                target.Unload(false);
            }
            return true;
        }

        private void DropCreationReference(string assetBundleName)
        {
            foreach (var item in GetDirectDependencies(assetBundleName))
            {
                DropCreationReference(item);
            }
            --loadedBundles.GetData(assetBundleName).referenceCount;
        }

        private AssetBundleData[] GetDependedData(string assetBundleName)
        {
            string[] result = GetDirectDependencies(assetBundleName);
            AssetBundleData[] depends = new AssetBundleData[result.Length];

            for (int i = 0; i < depends.Length; ++i)
            {
                depends[i] = loadedBundles.GetData(result[i]);
            }

            return depends;
        }

        private void Load(string assetBundleName, Action<AssetBundle> callback)
        {
            AssetBundleLoader.instance.Load(assetBundleName, callback);
        }

        private AssetBundle LoadImmediate(string assetBundleName)
        {
            return AssetBundleLoader.instance.LoadImmediate(assetBundleName);
        }

        bool FileExists(string assetBundleName)
        {
            return BundleResource.AssetBundleFileExists(assetBundleName);
        }

	}
}
#endif
