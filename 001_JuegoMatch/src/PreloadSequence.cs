/*
 * Loads what the home screen and the first match scenes need, as a state machine that advances at
 * most one step per Update call. The first step remounts a fixed set of home bundles, rebuilds the
 * spawn pools and the radar chart manager, and requests home data. The next step measures and
 * starts downloads of missing scene-animation bundles and item images. Later steps poll until
 * those downloads and the player textures drain, until the home data callback has stored its
 * result, and until banner images are fetched, then raise isReady, isFinish and isSuccess
 * together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;

/// <summary> preload sequence </summary>
public class PreloadSequence : SequenceBase {
	/// <summary>
	/// Steps run in declaration order; each Update handles one, and the wait steps stay put until
	/// their condition holds.
	/// </summary>
	private enum Step {
		MountForHome,
		Download,
		WaitDownload,
		WaitGetHomeData,
		WaitBanner,
		Finish,
	}
	
	/// <summary>
	/// The constructor overrides the field initializer, so a new sequence starts at MountForHome
	/// rather than Download.
	/// </summary>
	public PreloadSequence(GameObject gameObject) : base(gameObject, 1) {
		step = Step.MountForHome;
	}

	private List<string> processingAssetBundles;
	
	private bool isBannerDownloadCompleted;

	private Step step = Step.Download;

	/// <summary>
	/// Maps each missing bundle to its reported download size; the download callback removes an
	/// entry, so an empty map means every started bundle download has reported completion.
	/// </summary>
	private Dictionary<string, int> downloadingItemSizes = new Dictionary<string, int>();
	/// <summary>
	/// -1 means not measured yet, and Progress reports 0 for the download half; 0 means nothing had
	/// to be downloaded, and Progress reports 1.
	/// </summary>
	private int totalDownloadSize = -1;

    /// <summary>
    /// UnmountAll releases this same list before MountForHome mounts it again.
    /// </summary>
    private static List<string> mountBundlesForHome = new List<string> {
            "init/sound/se.unity3d",
            "init/prefabs/sceneui/playeritem.unity3d",
            "init/prefabs/sceneui/sceneteamdeck.unity3d",
            "init/prefabs/sceneui/common.unity3d"
    };
    /// <summary>
    /// Builds one bundle path per initial scene in the master data's scenario flow, plus one for
    /// its failure scene when failSceneId is positive; for example id 12 with failSceneId 0 yields
    /// only init/matchbundles/juegoanimations/12.unity3d. With no flow data the list is empty and
    /// no scene bundles are queued.
    /// </summary>
    private List<string> GetBundleNamesForJuegoScenesByMD()
    {
        List<string> assetBundles = new List<string>();

        ServerMasterDatabase database = ServerMasterData.GetDatabase();

        FOX3api.ConfigScenarioFlow flowData = database.ConfigScenarioFlow;
        if (flowData == null) { return assetBundles; }

        List<FOX3api.ConfigInitialScene> initialScenes = flowData.configInitialScene;
        foreach (FOX3api.IConfigBasicScene initialScene in initialScenes) 
        {
            assetBundles.Add("init/matchbundles/juegoanimations/" + initialScene.id + ".unity3d");
            if (initialScene.failSceneId > 0)
            {
                assetBundles.Add("init/matchbundles/juegoanimations/" + initialScene.failSceneId + ".unity3d");
            }
        }

        return assetBundles;
    }

    /// <summary>0.5以下がアセットバンドルロード進行時で0.5以上が一戦目の3Dシーン用のアニメーションアセットロード進行時です</summary>
    public float Progress {
        get {
            float downloadProgress = 0;

            if (totalDownloadSize == 0) {
                downloadProgress = 1f;
            } else if (totalDownloadSize == -1) {
                downloadProgress = 0f;
            } else {
                // Example: totalDownloadSize 1000 with 250 still pending gives 0.75, and with
                // initProgress 0.2 the result is 0.375 + 0.1 = 0.475.
                downloadProgress = 1f - (float)RemainingDownloadSize / (float)totalDownloadSize;
            }

            return downloadProgress * 0.5f + SingletonMono<JuegoMatch.JuegoPrefabManager>.instance.initProgress * 0.5f;
        }
    }

	public int RemainingDownloadSize {
		get {
			// Sums pending sizes from three sources: player textures, the scene bundles tracked in
			// downloadingSize, and the image pool's outstanding downloads.
			return SingletonMono<PlayerItemTextureLoader>.instance.DownloadingSize + downloadingSize + SingletonMono<ImagePool>.instance.CheckDownload();
		}
	}

public override void Update() {
	switch (step) {
	case Step.MountForHome:
		UnmountAll();
		// Home data is requested here, well before WaitGetHomeData polls for it.
		GetHomeData();
		SpawnPoolUtility.DestroyAllImmediate();
		GameObject mainPoolPrefab = BundleResource.Load<GameObject>("Prefabs/MainPool.prefab");
		SpawnPoolUtility.TryCreatePool("MainPool", mainPoolPrefab);
		mainPoolPrefab = BundleResource.Load<GameObject>("Prefabs/MainUIPool.prefab");
		SpawnPoolUtility.TryCreatePool("MainUIPool", mainPoolPrefab);
		// An existing radar chart manager is torn down before a fresh one is instantiated from the
		// prefab and initialized.
		if (null!=SingletonMono<RadarChartManager>.instance) 
		{
			SingletonMono<RadarChartManager>.instance.DestroyObject();			
		}
		GameObject radarChartManagerPrefab = BundleResource.Load<GameObject>("Init/Prefabs/Common/RadarChart/RadarChartManager.prefab");
		UnityEngine.Object.Instantiate(radarChartManagerPrefab);
		SingletonMono<RadarChartManager>.instance.Init();
		MountForHome();
		step = Step.Download;
		break;
	case Step.Download:
		message = SingletonMono<LocalizationProxy>.instance.GetKey("Download.Prepare");
		step = Step.WaitDownload;
		// Only bundles not yet on disk are sized and queued, and downloadingSize grows by each
		// one's size.
		processingAssetBundles = GetBundleNamesForJuegoScenesByMD();
		for (int i = 0; i < processingAssetBundles.Count; i++) {
			if (!BundleResource.AssetBundleFileExists(processingAssetBundles[i])) {
				string assetBundleName = processingAssetBundles[i];
				int size = SingletonMono<AssetBundleLoader>.instance.GetAssetBundleDownloadSize(assetBundleName);
				downloadingItemSizes[assetBundleName] = size;
				downloadingSize += size;
			}
		}
		// Snapshot taken after the bundle sizes are added and before the item images are prepared
		// below; it is the denominator for Progress.
		totalDownloadSize = RemainingDownloadSize;
		
		// Iterates over a copied key list because the completion callback removes entries from the
		// dictionary.
		foreach(string key in new List<string>(downloadingItemSizes.Keys)) {
			// The callback captures a copy made in each iteration, since the .NET 3.5 compiler
			// shares one foreach variable across all iterations.
			string name = key;
			BundleResource.EnsureAssetBundleExistsAsync(name, delegate() {
				// The key check makes a repeated callback for the same name subtract its size only
				// once.
				if(downloadingItemSizes.ContainsKey(name)) {
					int size = downloadingItemSizes[name];
					downloadingItemSizes.Remove(name);
					downloadingSize -= size;
				}
			});
		}
		
		// Item images start with no completion callback; WaitDownload polls CheckDownload instead.
		SingletonMono<ImagePool>.instance.PrepareDownload(SingletonMono<ItemProxy>.instance.GetImageUrlAll());
		SingletonMono<ImagePool>.instance.StartDownload(null, false);
		break;
	case Step.WaitDownload:
		// All three sources must be drained; shader warmup and sound-effect preloading run once,
		// on the pass that first sees them drained.
		if (SingletonMono<PlayerItemTextureLoader>.instance.DownloadingCount == 0 && downloadingItemSizes.Count == 0 && SingletonMono<ImagePool>.instance.CheckDownload() == 0) {
			ProfilerUtility.BeginSample("PreloadSequence::Update(). WarmupAllShaders");
			UnityEngine.Shader.WarmupAllShaders();
			ProfilerUtility.EndSample();
			SingletonMono<SoundManager>.instance.PreloadAllSE();
			step = Step.WaitGetHomeData;
		}
		break;
	case Step.WaitGetHomeData:
		// Polls the value that the GetHomeData callback stores; it stays null until that callback
		// runs.
		if (SingletonMono<HomeProxy>.instance.PreLoadGetHomeData != null) {
			PreLoadBanners();
			step = Step.WaitBanner;
		}
		break;
	case Step.WaitBanner:
		// Set either at once by PreLoadBanners when no banner URLs exist, or by the image pool's
		// completion callback.
		if (isBannerDownloadCompleted) {
			step = Step.Finish;
		}
		break;
	case Step.Finish:
		isReady = true;
		isFinish = true;
		isSuccess = true;
		break;
	}
}

private void MountForHome() {
	ProfilerUtility.BeginSample("PreloadSequence::MountForHome");
	BundleResource.MountAssetBundles(mountBundlesForHome);
	ProfilerUtility.EndSample();
}

private void UnmountAll() {
	BundleResource.UnmountAssetBundles(mountBundlesForHome);
}

/// <summary> fetch data for loginout </summary>
private void GetHomeData() {
	// Cleared first so a result from an earlier run can't satisfy WaitGetHomeData; the callback
	// stores the DTO through an as-cast, so a response of another type leaves it null and the wait
	// continues.
	SingletonMono<HomeProxy>.instance.PreLoadGetHomeData = null;
	SingletonMono<HomeProxy>.instance.SetCompleteCallback(delegate(HttpCommand command, object baseDto) {
		SingletonMono<HomeProxy>.instance.PreLoadGetHomeData = baseDto as FOX3api.LoginOutDto;
	});
	SingletonMono<HomeProxy>.instance.GetHomeData();
}

/// <summary>
/// Collects URLs from three banner lists in order (home top, scout main, gacha top), skipping any
/// list that is null or empty.
/// </summary>
private void PreLoadBanners() {
	List<BannerProperty> homeTopBanners;
	List<string> bannerUrls = new List<string>();
	homeTopBanners = SingletonMono<EventProxy>.instance.GetHomeTopBannerSortedList();
	if (homeTopBanners != null && homeTopBanners.Count > 0) {
		for (int i = 0; i < homeTopBanners.Count; i++) {
			bannerUrls.Add(homeTopBanners[i].GetUrl());
		}
	}
	homeTopBanners = SingletonMono<EventProxy>.instance.GetHomeScoutMainBannerSortedList();
	if (homeTopBanners != null && homeTopBanners.Count > 0) {
		for (int i = 0; i < homeTopBanners.Count; i++) {
			bannerUrls.Add(homeTopBanners[i].GetUrl());
		}
	}
	homeTopBanners = SingletonMono<EventProxy>.instance.GetHomeBannerSortedList(Banner.BANNER_TYPE.GACHA_TOP);
	if (homeTopBanners != null && homeTopBanners.Count > 0) {
		for (int i = 0; i < homeTopBanners.Count; i++) {
			bannerUrls.Add(homeTopBanners[i].GetUrl());
		}
	}
	// With nothing to fetch the flag is set here, so WaitBanner moves on at the next Update.
	if (bannerUrls == null || bannerUrls.Count <= 0) {
		isBannerDownloadCompleted = true;
		return;
	}
	isBannerDownloadCompleted = false;
	SingletonMono<ImagePool>.instance.PrepareDownload(bannerUrls.ToArray());
	SingletonMono<ImagePool>.instance.StartDownload(delegate() { isBannerDownloadCompleted = true; }, true);
}
}
