using UnityEngine;
using System;
using System.Collections.Generic;
using Pathfinding.Ionic.Zlib;

namespace Torravan
{
    /// <summary>
    /// Static front for asset bundle work: config lookups go straight to BundleResourceConfig,
    /// loading, mounting and unloading are passed to one shared implementation object, and file
    /// queries and saves go to the AssetBundleLoader singleton.
    /// </summary>
    public static class BundleResource
    {
        /// <summary>
        /// Created once when the class is first used, and every delegating member below shares it,
        /// so replacing this one object changes the behavior of the whole facade.
        /// </summary>
        static IBundleResourceImpl impl = new BundleResourceAssetBundleImpl();
        /// <summary>
        /// The lookups below that read BundleResourceConfig (category, bundle name, save and
        /// no-backup handling) all depend on the config passed in here.
        /// </summary>
        public static void SetConfig(AssetBundleConfig config)
        {
            BundleResourceConfig.SetConfig(config);
        }
        public static string GetCategoryByAssetBundleName(string assetBundleName)
        {
            var bundleInfo = BundleResourceConfig.GetAssetBundleInfoByAssetBundleName(assetBundleName);
            // A bundle name not found in the config gives null here instead of throwing.
            if (bundleInfo == null) return null;
            return bundleInfo.category;
        }
        public static void Clear()
        {
            impl.Clear();
        }
        /// <summary>
        /// The path-only overloads leave it to the implementation to find the bundle for a path,
        /// while the two-argument forms name the bundle explicitly.
        /// </summary>
        public static T MountAndLoad<T>(string path) where T : UnityEngine.Object
        {
            return impl.MountAndLoad<T>(path);
        }
        public static T MountAndLoad<T>(string assetBundleName, string path) where T : UnityEngine.Object
        {
            return impl.MountAndLoad<T>(assetBundleName, path);
        }
        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return impl.Load<T>(path);
        }
        public static T Load<T>(string assetBundleName, string path) where T : UnityEngine.Object
        {
            return impl.Load<T>(assetBundleName, path);
        }
        public static bool TryLoad<T>(string path, out T result) where T : UnityEngine.Object
        {
            return impl.TryLoad<T>(path, out result);
        }
        /// <summary>
        /// Paired with FinishListUpAssetBundleNames, which returns the collected list, so call this
        /// one first.
        /// </summary>
        public static void StartListUpAssetBundleNames()
        {
            impl.StartListUpAssetBundleNames();
        }
        public static List<string> FinishListUpAssetBundleNames()
        {
            return impl.FinishListUpAssetBundleNames();
        }
        public static void MountAndLoadASync<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            impl.MountAndLoadASync(path, callback);
        }
        public static void MountAndLoadASync<T>(string assetBundleName, string path, Action<T> callback) where T : UnityEngine.Object
        {
            impl.MountAndLoadASync(assetBundleName, path, callback);
        }
        /// <summary>
        /// Unlike the other overloads, T has no constraint here and the callback gets the raw
        /// AssetBundleRequest rather than a typed asset.
        /// </summary>
        public static void MountAndLoadASync<T>(string path, Action<AssetBundleRequest> callback)
        {
            impl.MountAndLoadASync<T>(path, callback);
        }
        public static void LoadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            impl.LoadAsync(path, callback);
        }
        public static void LoadAsync<T>(string assetBundleName, string path, Action<T> callback) where T : UnityEngine.Object
        {
            impl.LoadAsync(assetBundleName, path, callback);
        }
        public static void TryLoadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object
        {
            impl.TryLoadAsync(path, callback);
        }
        public static AssetBundle PrepareAssetBundle(string assetBundleName)
        {
            return impl.PrepareAssetBundle(assetBundleName);
        }
        public static bool IsAssetBundleLoaded(string assetBundleName)
        {
            return impl.IsAssetBundleLoaded(assetBundleName);
        }
        public static void PrepareAssetBundleAsync(string assetBundleName, Action<AssetBundle> callback)
        {
            impl.PrepareAssetBundleAsync(assetBundleName, callback);
        }
        public static List<string> GetAutoLoadedAssetBundleNames(bool includeMounted = false)
        {
            // The sample brackets only the implementation call, and the result is held in a local
            // so EndSample runs before returning.
            ProfilerUtility.BeginSample("BundleResource::GetAutoLoadedAssetBundleNames()");
            List<string> names = impl.GetAutoLoadedAssetBundleNames(includeMounted);
            ProfilerUtility.EndSample();
            return names;
        }
        public static void UnloadAutoLoadedAssetBundles()
        {
            impl.UnloadAutoLoadedAssetBundles();
        }
        public static void UnloadAutoLoadedAssetBundle(string assetBundleName)
        {
            impl.UnloadAutoLoadedAssetBundle(assetBundleName);
        }
        public static void UnloadAutoLoadedAssetBundleForResource(string path)
        {
            impl.UnloadAutoLoadedAssetBundleForResource(path);
        }
        public static void MountAssetBundle(string assetBundleName)
        {
            // The mount methods are wrapped in profiler samples, while the unmount and unload
            // methods are not.
            ProfilerUtility.BeginSample("BundleResource::MountAssetBundle()");
            impl.MountAssetBundle(assetBundleName);
            ProfilerUtility.EndSample();
        }
        public static void MountAssetBundles(List<string> assetBundleNames)
        {
            ProfilerUtility.BeginSample("BundleResource::MountAssetBundles()");
            impl.MountAssetBundles(assetBundleNames);
            ProfilerUtility.EndSample();
        }
        public static void MountAssetBundleAsync(string assetBundleName, Action callback)
        {
            // For the async variants the sample covers only the time spent inside this call, so
            // any work done after it returns, including a later callback, is not measured.
            ProfilerUtility.BeginSample("BundleResource::MountAssetBundleAsync()");
            impl.MountAssetBundleAsync(assetBundleName, callback);
            ProfilerUtility.EndSample();
        }
        public static void MountAssetBundlesAsync(List<string> assetBundleNames, Action callback)
        {
            ProfilerUtility.BeginSample("BundleResource::MountAssetBundlesAsync()");
            impl.MountAssetBundlesAsync(assetBundleNames, callback);
            ProfilerUtility.EndSample();
        }
        public static void UnmountAssetBundle(string assetBundleName)
        {
            impl.UnmountAssetBundle(assetBundleName);
        }
        public static void UnmountAssetBundles(List<string> assetBundleNames)
        {
            impl.UnmountAssetBundles(assetBundleNames);
        }
        public static void UnmountForResource(string path)
        {
            impl.UnmountForResource(path);
        }
        public static void EnsureResourceExistsAsync(string path, Action callback)
        {
            impl.EnsureResourceExistsAsync(path, callback);
        }
        public static string GetAssetBundleName(string path)
        {
            return BundleResourceConfig.GetAssetBundleName(path);
        }
        public static void EnsureAssetBundleExistsAsync(string assetBundleName, Action callback)
        {
            impl.EnsureAssetBundleExistsAsync(assetBundleName, callback);
        }
        /// <summary>
        /// File queries skip the shared implementation and ask the AssetBundleLoader singleton
        /// directly.
        /// </summary>
        public static bool AssetBundleFileExists(string assetBundleName)
        {
            return SingletonMono<AssetBundleLoader>.instance.Exists(assetBundleName);
        }
        public static long GetAssetBundleFileSize(string assetBundleName)
        {
            return SingletonMono<AssetBundleLoader>.instance.GetFileSize(assetBundleName);
        }
        public static DateTime GetAssetBundleFileLastAccessTime(string assetBundleName)
        {
            return SingletonMono<AssetBundleLoader>.instance.GetAssetBundleFileLastAccessTime(assetBundleName);
        }
        /// <summary>
        /// Converts the data to the bundle's on-disk format first, so a bundle name missing from
        /// the config returns false and nothing is written.
        /// </summary>
        public static bool Save(string assetBundleName, byte[] data)
        {
            bool compressOnDisk;
            data = GetDataToSave(assetBundleName, data, out compressOnDisk);
            if (data == null) return false;
            return SingletonMono<AssetBundleLoader>.instance.Save(assetBundleName, compressOnDisk, data);
        }
        /// <summary>
        /// Same conversion and failure rule as Save, but it writes through the loader's no-backup
        /// variant.
        /// </summary>
        public static bool SaveAndSetNoBackupFlag(string assetBundleName, byte[] data)
        {
            bool compressOnDisk;
            data = GetDataToSave(assetBundleName, data, out compressOnDisk);
            if (data == null) return false;
            return SingletonMono<AssetBundleLoader>.instance.SaveAndSetNoBackupFlag(assetBundleName, compressOnDisk, data);
        }
        public static void SetNoBackupFlag(string assetBundleName)
        {
            // Unlike the save methods this gives no result, and a name missing from the config is
            // skipped silently.
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfoByAssetBundleName(assetBundleName);
            if (info != null)
                SingletonMono<AssetBundleLoader>.instance.SetNoBackupFlag(assetBundleName, info.compressOnDisk);
        }
        /// <summary>
        /// Picks the on-disk byte form from two config flags and reports the disk flag through
        /// compressOnDisk. With transfer compressed and disk not, the data is decompressed. With
        /// disk compressed and transfer not, it is compressed. When the two flags match, the input
        /// array is returned unchanged.
        /// </summary>
        private static byte[] GetDataToSave(string assetBundleName, byte[] src, out bool compressOnDisk)
        {
            AssetBundleInfo info = BundleResourceConfig.GetAssetBundleInfoByAssetBundleName(assetBundleName);
            if (info != null)
            {
                // dst starts as src so the matching-flag case returns the input as is. It is also
                // passed by ref to compressBuffer, which can assign the compressed result to it.
                byte[] dst = src;
                compressOnDisk = info.compressOnDisk;
                // Example: info with compressOnTransfer true and compressOnDisk false takes this
                // branch, so Save receives the decompressed bytes and compressOnDisk false.
                if (!info.compressOnDisk && info.compressOnTransfer)
                    dst = lzma.decompressBuffer(src, true, 0);
                else if (info.compressOnDisk && !info.compressOnTransfer)
                    lzma.compressBuffer(src, ref dst, true);
                return dst;
            }
            else
            {
                // The out parameter has to be assigned on every path, and the null return is what
                // Save and SaveAndSetNoBackupFlag check to return false.
                compressOnDisk = false;
                return null;
            }
        }
    }
}
