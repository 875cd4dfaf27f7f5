/*
 * Runs the startup asset download as a per-frame state machine. Update performs the action for the
 * current Step, and each accepted HTTP request moves the step to Wait until OnHttpSuccess, which
 * branches on lastStep, chooses the next step. The flow sends client details to get the manifest
 * URL and language, then compares a remote MD5 of the manifest index with the one stored in
 * VersionData. It downloads only the manifests whose MD5 changed, then fetches outdated bundles
 * over eight parallel streams. Downloaded bytes are held per slot and written to storage on a
 * later Update, and manifest MD5s and the index MD5 are persisted only in Finish.
 */
using System;
using System.Collections.Generic;

using FOX3api;
using Torravan;
using UnityEngine;


/// <summary>
/// Response shape of the manifest index: MoM maps each manifest name to its download URL and
/// expected MD5, which DownloadMotherOfManifests compares against the cached MD5 to decide what to
/// fetch.
/// </summary>
public class HttpGetMotherOfManifestResponse : BaseDto
{
	public class ManifestInfo
	{
		public string url { get; set; }
		public string md5 { get; set; }
	}

	public Dictionary<string, ManifestInfo> MoM { get; set; }
	public AssetBundleConfig asset_bundle_config { get; set; }
}

public class AssetBundleSequence : SequenceBase
{
	/// <summary>
	/// Fallback image cache size, used when server config is missing or gives zero or below;
	/// ShrinkJITFiles multiplies it by 1024*1024.
	/// </summary>
	private const int DEFAULT_JIT_STORAGE_SIZE = 300;
	/// <summary>
	/// Key under which the index MD5 is kept in VersionData.additionalData between runs; written in
	/// Finish and read in CheckMotherOfManifestsMD5.
	/// </summary>
	private const string MOTHER_OF_MANIFEST_MD5 = "mother_of_manifest_md5";

	/// <summary>
	/// Number of parallel download slots; passed to the base constructor and used as the length of
	/// m_downloadingItems, whose entries are paired by index with httpSendRequestList.
	/// </summary>
	const int STREAM_SIZE = 8;

	private class RequiredManifest
	{
		public string ManifestName;
		public HttpGetMotherOfManifestResponse.ManifestInfo Info;
	}

	/// <summary>
	/// One download slot: a versionItem.size above zero means a transfer is in flight, and a
	/// non-null dataToSave means bytes are waiting to be saved; IsDownloading treats either as
	/// busy.
	/// </summary>
	private class DownloadingItem
	{
		public VersionManagerItem	versionItem = new VersionManagerItem();
		public byte[]	dataToSave = null;

		public enum	Status
		{
			Downloading,
			Saving,
			Idle,
		}
	}
	enum Step
	{
		Init,
		ShrinkJITFiles,
		GetManifestAndLocalizationConfig,

		CheckMotherOfManifestsMD5,
		DownloadMotherOfManifests,
		DownloadManifest,
		FinishManifest,

		WaitForStart,
		AssetBundleDownload,
		Wait,
		Finish,
	}

	private Step _step;
	/// <summary>
	/// Because requests set step to Wait, lastStep then names the step that sent the request, and
	/// OnHttpSuccess uses it to tell which response arrived.
	/// </summary>
	private Step lastStep;
	
	readonly string postfix_md5 = ".md5";

	Queue<VersionManagerItem> m_needUpdateItemDefaults;

	DownloadingItem[]	m_downloadingItems;

	List<RequiredManifest>	m_needDownloadManifests;
	/// <summary>
	/// Index into m_needDownloadManifests of the manifest being fetched; advanced only after that
	/// manifest's versions are imported.
	/// </summary>
	int	m_curProcessedManifestIndex;

	string m_motherOfManifestsURL;
	string m_motherOfManifestsMD5;

	float nextSaveTime;

	System.Action<string> OnFindLateUpdateItem;

	public AssetBundleSequence(GameObject gameObject, System.Action<string> OnFindLateUpdateItem):base(gameObject, STREAM_SIZE)
	{
		this.OnFindLateUpdateItem = OnFindLateUpdateItem;
		step = Step.Init;
		m_needUpdateItemDefaults = new Queue<VersionManagerItem>();
		m_needDownloadManifests = new List<RequiredManifest>();
		BundleResource.Clear();
	}

	/// <summary>
	/// Every assignment, even of the same value, copies the old step into lastStep;
	/// AssetBundleDownload re-assigns itself so that binary responses are routed to its handler.
	/// </summary>
	private Step step
	{
		get
		{
			return _step;
		}
		set
		{
			lastStep = _step;
			_step = value;
		}
	}

	void StartDownload()
	{
		// WaitForStart sets both flags just before this call; isSuccess is then cleared until
		// Finish sets it again.
		if(isReady && isSuccess == true)
		{
			step = Step.AssetBundleDownload;
			isSuccess = false;
			message = LocalizationProxy.instance.GetKey("Download.DownloadingData");

			DebugUtils.Log("Need to update: ");

			totalSize = 0;
			downloadedSize = 0;

			m_needUpdateItemDefaults.Clear();

			var versions = AssetBundleLoader.instance.GetAssetBundleVersions();

			foreach (var anAssetBundles in versions)
			{
				foreach (VersionManagerItem item in anAssetBundles.Value.needUpdateList)
				{
					var category = AssetBundleLoader.GetAssetBundleCategory(item);

					// bg bundles are not downloaded here but passed to the callback with any
					// leading slash removed, e.g. "/bg/a" becomes "bg/a"; only other categories
					// count toward totalSize.
					if (category == "bg")
					{
						var fileName = item.name;
						if(fileName.FastStartsWith("/"))
							fileName = fileName.Substring(1, fileName.Length - 1);
						OnFindLateUpdateItem(fileName);
					}
					else if (category == "jit")
					{
						DebugUtils.LogError("Wrong category: " + item.name);
					}
					else
					{
						totalSize += item.size;
						m_needUpdateItemDefaults.Enqueue(item);
					}
				}
			}

			// Slots are rebuilt empty, so IsDownloading returns false until a request starts.
			m_downloadingItems = new DownloadingItem[STREAM_SIZE];
			for(var i=0; i < m_downloadingItems.Length; i++)
				m_downloadingItems[i] = new DownloadingItem();
		}
	}

	int GetImageCacheSize()
	{
		var database = ServerMasterData.GetDatabase ();
		// Missing database or config, or a size of zero or below, falls back to the default.
		if (database == null || database.ConfigGame == null || database.ConfigGame.configClientParams.imageCacheSize <= 0){
			return DEFAULT_JIT_STORAGE_SIZE;
		}

		return database.ConfigGame.configClientParams.imageCacheSize;
	}

	public override void Update()
	{
		switch(step)
		{
		case Step.Init:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() Init");

				message = LocalizationProxy.instance.GetKey("Download.GettingInfo");

				step = Step.ShrinkJITFiles;
				ProfilerUtility.EndSample();
			}
			break;

		case Step.ShrinkJITFiles:
			{
				// Stays in this step, frame after frame, until the loader reports that the cache
				// import is done.
				if (!AssetBundleLoader.instance.IsImportAllVersionsFromCacheDone) {
					break;
				}

				ProfilerUtility.BeginSample("AssetBundleSequence::Update() ShrinkJITFiles");

				var cacheSize = GetImageCacheSize();

				// With the default 300: maxSize = 300*1024*1024 = 314,572,800 and targetSize =
				// 157,286,400, half of it.
				var maxSize = cacheSize * 1024 * 1024;
				var targetSize = maxSize / 2;
				AssetBundleLoader.instance.DeleteOldJITFiles (maxSize, targetSize);
				step = Step.GetManifestAndLocalizationConfig;
				ProfilerUtility.EndSample();
			}
			break;

		case Step.GetManifestAndLocalizationConfig:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() GetManifestAndLocalizationConfig");

				var req = new DeviceInDto();
				req.clientVersion = "1.7.1";
				req.eaDeviceId = NimbleInformationProxy.eaDeviceId;

				req.deviceType = FOX3api.DeviceType.ANDROID;
				// A null clientId is treated as a first-time download.
				req.isFirstTimeDownload = (UserData.instance.clientId == null);

				DebugUtils.Log("GetManifestRequest");
				DebugUtils.Log("  isFirstTimeDownload:" + req.isFirstTimeDownload);
				DebugUtils.Log("  clientVersion:" + req.clientVersion);
				DebugUtils.Log("  deviceType:" + req.deviceType);

				// If Send returns false, the step is unchanged and the request is retried on the
				// next Update.
				var ret = httpSendRequest.Send<GetManifestOutDto>(HttpCommand.manifest, req);
				if (ret) {
					step = Step.Wait;
				}
				ProfilerUtility.EndSample();
			}
			break;

		case Step.CheckMotherOfManifestsMD5:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() CheckMotherOfManifestsMD5");

				// Fetches the text at the index URL plus ".md5"; as with every TrySendHTTPRequest
				// call, a refused send is retried next frame.
				TrySendHTTPRequest<HttpResponseText>(m_motherOfManifestsURL + postfix_md5, string.Empty);

				ProfilerUtility.EndSample();
			}
			break;

		case Step.DownloadMotherOfManifests:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() DownloadMotherOfManifests");

				TrySendHTTPRequest<HttpGetMotherOfManifestResponse>(m_motherOfManifestsURL, string.Empty);

				ProfilerUtility.EndSample();
			}
			break;

		case Step.DownloadManifest:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() DownloadManifest");
				
				// Also reached with an empty list when every manifest MD5 already matched, going
				// straight to FinishManifest.
				if (m_curProcessedManifestIndex >= m_needDownloadManifests.Count)
				{
					step = Step.FinishManifest;
				}
				else
				{
					var manifestURL = m_needDownloadManifests[m_curProcessedManifestIndex].Info.url;

					TrySendHTTPRequest<HttpGetAssetManifestResponse>(manifestURL, string.Empty);

					ProfilerUtility.EndSample();
				}
			}
			break;

		case Step.FinishManifest:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() FinishManifest");

				// Reached after full manifest processing or through the MD5 shortcut in
				// CheckMotherOfManifestsMD5.
				AssetBundleLoader.instance.DeleteOutOfDateFiles();

				step = Step.WaitForStart;

				ProfilerUtility.EndSample();
			}
			break;

		case Step.WaitForStart:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() WaitForStart");

				isReady = true;
				isSuccess = true;

				StartDownload();

				ProfilerUtility.EndSample();
			}
			break;

		case Step.AssetBundleDownload:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() AssetBundleDownload");

				// Without network this step does nothing and checks again next frame.
				if(!SceneDownload.instance.CheckNetwork())
				{
					break;
				}

				// チェック中に終了が入る場合があるので、チェック中は新しいリクエストは投げてはいけない。
				if(m_needUpdateItemDefaults.Count <= 0 && IsDownloading() == false)
				{
					step = Step.Finish;
				}
				else
				{
					if (SceneDownload.instance.IsWhileNotEoughStorageDialog())
					{
						// ダイアログ表示中
						break;
					}

					// 残っているデータをセーブする。
					for(var i = 0;  i < m_downloadingItems.Length; i++)
					{
						var downloadingItem = m_downloadingItems[i];

						if(downloadingItem.dataToSave == null)
							continue;

						var name = downloadingItem.versionItem.name;
						if(name.FastStartsWith("/"))
							name = name.Substring(1);

						// The file is saved without the leading slash, but UpdateVersion gets the
						// original name.
						var isSuccess = BundleResource.SaveAndSetNoBackupFlag(name, downloadingItem.dataToSave);

						if (isSuccess) 
						{
							AssetBundleLoader.instance.UpdateVersion(downloadingItem.versionItem.name);
							downloadedSize += downloadingItem.dataToSave.Length;
							downloadingItem.dataToSave = null;
						} 
						else 
						{
							// A failed save stops the loop and leaves this slot's data and later
							// slots' data in place; the dialog check above then holds further work
							// until the dialog closes, after which the save is tried again.
							SceneDownload.instance.ShowNotEnoughStorageDialog();
							break;
						}
					}

					// downloadingSize is recomputed each frame as the bytes in flight, not
					// accumulated.
					downloadingSize = 0;

					for(var i=0; i < httpSendRequestList.Count; i++)
					{
						// A stream takes new work only when it is idle after a successful request;
						// the queue head is peeked and dequeued only if Get accepts it, so a
						// refused Get retries the same item.
						if(httpSendRequestList[i].isFinish && httpSendRequestList[i].isSuccess && m_needUpdateItemDefaults.Count > 0)
						{
							var aDefault = m_needUpdateItemDefaults.Peek();

							var fileName = aDefault.name;

							DebugUtils.Log("Download Start:" + fileName);

							var url = AssetBundleLoader.instance.TryGetAssetBundleURL(fileName);
							var ret = httpSendRequestList[i].Get<HttpResponseBinary>(url, fileName);
							if(ret == true)
							{
								// Slot i is tied to stream i; its versionItem.size feeds the
								// progress sum below and is zeroed when the bytes arrive.
								m_downloadingItems[i].versionItem = new VersionManagerItem(aDefault);
								m_needUpdateItemDefaults.Dequeue();

								step = Step.AssetBundleDownload;
							}
						}

						// Example: a 2,000,000-byte item at progress 0.25 adds 500,000; slots
						// whose size was zeroed on arrival add nothing.
						downloadingSize += (int)(m_downloadingItems[i].versionItem.size * httpSendRequestList[i].progress);
					}

					ProfilerUtility.EndSample();
				}

				break;
			}
		case Step.Wait:
			{
				break;
			}

		case Step.Finish:
			{
				ProfilerUtility.BeginSample("AssetBundleSequence::Update() Finish");
				isFinish = true;
				isSuccess = true;

				ProfilerUtility.BeginSample("Flush Manifest");

				// Recorded only after the download loop ends; when the index MD5 matched, the list
				// is empty and only the index MD5 is rewritten.
				foreach (var requiredManifest in m_needDownloadManifests)
				    AssetBundleLoader.instance.FlushVersion(requiredManifest.ManifestName, requiredManifest.Info.md5);
				
				ProfilerUtility.EndSample();

				ProfilerUtility.BeginSample("Save");

				var database = VersionData.GetDatabase();
			    // Lets the next run's CheckMotherOfManifestsMD5 skip the index and manifest
			    // downloads while the remote MD5 is unchanged.
			    database.additionalData[MOTHER_OF_MANIFEST_MD5] = m_motherOfManifestsMD5;
				VersionData.GetInstance().Save();

				ProfilerUtility.EndSample();

				ProfilerUtility.EndSample();
				break;
			}
		}
	}

	/// <summary>
	/// Issues a GET on the shared single request and moves to Wait only if it was accepted;
	/// otherwise the current step repeats on the next Update.
	/// </summary>
	void TrySendHTTPRequest<T>(string url, string command) where T : BaseDto, new()
	{
		var ret = httpSendRequest.Get<T>(url, command);

		if (ret)
		{
			step = Step.Wait;
		}
	}

	public override void OnHttpSuccess (object param)
	{
		switch(lastStep)
		{
		case Step.GetManifestAndLocalizationConfig:
			{
				var resp = param as GetManifestOutDto;
				DebugUtils.Log("GetManifestSuccess");
				
				var languageName = LocalizationProxy.instance.CurrentLanguageName;
				var languages = resp.supportedLanguages;
				bool isFound = false;
				// Keeps the current language if the server lists it, otherwise uses the server
				// default.
				for(int i=0;i<languages.Count;i++)
				{
					if(languages[i].name == languageName)
					{
						isFound = true;
						break;
					}
				}
				if(!isFound)
				{
					languageName = resp.defaultLanguage.name;
				}

				var clientVersion = "1.7.1";
			
				// Fills the URL template, e.g. ".../{lang}/{client_version}/..." with language
				// "ja" becomes ".../ja/1.7.1/...".
				m_motherOfManifestsURL = resp.manifestUrlBase.Replace("{lang}",languageName).Replace("{client_version}",clientVersion);
				DebugUtils.LogInfo("  manifestUrl:" + m_motherOfManifestsURL);
				LocalizationProxy.instance.SetCurrentLanguage(languageName);

				// Prefers a per-language news URL and falls back to downloadNewsUrl when the map
				// is null or lacks the language.
				var newsURL = null != resp.downloadNewsUrls && resp.downloadNewsUrls.ContainsKey(languageName) ? resp.downloadNewsUrls[languageName] : resp.downloadNewsUrl;
				SceneDownload.instance.ShowNews(newsURL);

				step = Step.CheckMotherOfManifestsMD5;

				break;
			}

		case Step.CheckMotherOfManifestsMD5:
			{
				var resp = param as HttpResponseText;

				m_motherOfManifestsMD5 = resp.text;
				
				string mom_MD5 = null;

				var database = VersionData.GetDatabase();
				var hasPrevMD5 = database.additionalData.TryGetValue(MOTHER_OF_MANIFEST_MD5, out mom_MD5);

				// A matching MD5 skips both index and manifest downloads; with no stored value the
				// index is always downloaded.
				if(hasPrevMD5 && (mom_MD5 == m_motherOfManifestsMD5))
				{
					step = Step.FinishManifest;
				}
				else
				{
					step = Step.DownloadMotherOfManifests;
				}

				break;
			}

		case Step.DownloadMotherOfManifests:
			{
                var response = param as HttpGetMotherOfManifestResponse;

				var assetBundleLoader = AssetBundleLoader.instance;
				// Clear outdated manifest entries
				assetBundleLoader.ClearOutOfDateManifests(response.MoM);
				assetBundleLoader.SetAssetBundleConfig(response.asset_bundle_config);

				m_needDownloadManifests.Clear();

				foreach (var pair in response.MoM)
				{
					var manifestName = pair.Key;
					var remoteManifestInfo = pair.Value;
					var cachedMD5 = assetBundleLoader.GetCachedVersionMD5(manifestName);

					// Only manifests whose cached MD5 differs from the remote MD5 are queued.
					if (cachedMD5 == remoteManifestInfo.md5)
						continue;

				    m_needDownloadManifests.Add(new RequiredManifest{ManifestName = manifestName, Info = remoteManifestInfo});
				}

				step = Step.DownloadManifest;
				
				break;
			}

		case Step.DownloadManifest:
			{
				DebugUtils.Assert(m_curProcessedManifestIndex < m_needDownloadManifests.Count);
				
				DebugUtils.Log("AssetBundleManifestDownloadSuccess");

				var resp = param as HttpGetAssetManifestResponse;
				
				var requiredManifest = m_needDownloadManifests[m_curProcessedManifestIndex];

				AssetBundleLoader.instance.ImportVersions(resp, requiredManifest.ManifestName, requiredManifest.Info);
				// Re-entering DownloadManifest makes Update request the next manifest, or finish
				// once the index reaches the count.
				++m_curProcessedManifestIndex;

				step = Step.DownloadManifest;
				break;
			}

		case Step.AssetBundleDownload:
			{
				var resp = param as HttpResponseBinary;
				
				DebugUtils.Log("AssetBundleDownloadSuccess : name: " + resp.name + " size:" + resp.bytes.Length);
				
				for(var i = 0; i < m_downloadingItems.Length; i++)
				{
					var item = m_downloadingItems[i];

					// Responses are matched to slots by bundle name because several streams may be
					// in flight.
					if(item.versionItem.name != resp.name)
						continue;

					// 保存用に取っておく
					item.dataToSave = resp.bytes;
					// 保存している間はダウンロード中とする。
					item.versionItem.size = 0;
				}
				
				step = Step.AssetBundleDownload;
				
				break;
			}
		}
	}

	/// <summary>
	/// True while any slot has bytes in transit (size above zero) or bytes waiting to be saved.
	/// </summary>
	bool IsDownloading()
	{
		for (var i=0; i < m_downloadingItems.Length; i++)
		{
			var downloadingItem = m_downloadingItems[i];
			if(downloadingItem.versionItem.size > 0 || downloadingItem.dataToSave != null)
			{
				return true;
			}
		}

		return false;
	}

	public override void OnHttpFailed(HttpResponseError err)
	{
		// Failures go to the base class handler whatever the step was.
		DefaultOnHttpFailed(err);
	}
}
