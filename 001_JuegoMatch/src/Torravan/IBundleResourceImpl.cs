/*
 * Declares the internal contract for loading Unity assets from asset bundles, in blocking and
 * callback forms, plus mounting, unmounting and tracking of bundles. Most loads take a resource
 * path alone or together with an explicit bundle name, and the async variants hand their result to
 * an Action instead of returning it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Torravan {
	internal interface IBundleResourceImpl {
		void Clear();
		
		T MountAndLoad<T>(string path) where T: UnityEngine.Object;
		T MountAndLoad<T>(string assetBundleName, string path) where T: UnityEngine.Object;
		T Load<T>(string path) where T: UnityEngine.Object;
		T Load<T>(string assetBundleName, string path) where T: UnityEngine.Object;
		/// <summary>
		/// TryLoad reports success through the bool and hands the asset back in the out parameter.
		/// </summary>
		bool TryLoad<T>(string path, out T result) where T: UnityEngine.Object;

		/// <summary>
		/// Declared as a start and finish pair; only Finish returns the list of bundle names.
		/// </summary>
		void StartListUpAssetBundleNames();
		List<string> FinishListUpAssetBundleNames();

		/// <summary>
		/// This overload has no Object constraint on T and yields the raw AssetBundleRequest
		/// instead of the asset.
		/// </summary>
		void MountAndLoadASync<T>(string path, Action<AssetBundleRequest> callback);
		void MountAndLoadASync<T>(string path, Action<T> callback) where T: UnityEngine.Object;
		void MountAndLoadASync<T>(string assetBundleName, string path, Action<T> callback) where T: UnityEngine.Object;
		void LoadAsync<T>(string path, Action<T> callback) where T: UnityEngine.Object;
		void LoadAsync<T>(string assetBundleName, string path, Action<T> callback) where T: UnityEngine.Object;
		void TryLoadAsync<T>(string path, Action<T> callback) where T: UnityEngine.Object;
		AssetBundle PrepareAssetBundle(string assetBundleName);
		void PrepareAssetBundleAsync(string assetBundleName, Action<AssetBundle> callback);

		bool IsAssetBundleLoaded(string assetBundleName);
		List<string> GetAutoLoadedAssetBundleNames(bool includeMounted);
		void UnloadAutoLoadedAssetBundles();
		void UnloadAutoLoadedAssetBundle(string assetBundleName);
		void UnloadAutoLoadedAssetBundleForResource(string path);
		void MountAssetBundle(string assetBundleName);
		void MountAssetBundles(List<string> assetBundleNames);
		void MountAssetBundleAsync(string assetBundleName, Action callback);
		void MountAssetBundlesAsync(List<string> assetBundleNames, Action callback);
		void UnmountAssetBundle(string assetBundleName);
		void UnmountAssetBundles(List<string> assetBundleNames);
		void UnmountForResource(string path);
		void EnsureResourceExistsAsync(string path, Action callback);
		void EnsureAssetBundleExistsAsync(string assetBundleName, Action callback);
	}
}
