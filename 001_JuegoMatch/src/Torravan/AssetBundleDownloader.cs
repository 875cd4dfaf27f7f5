/*
 * Downloads asset bundles and writes them to storage, then runs each bundle's callbacks. Download
 * queues requests keyed by URL, and Update, called each frame by the owner, starts up to eight as
 * coroutines on the owner MonoBehaviour. Successful bytes go through m_toSaveRequests to a
 * low-priority worker thread that saves them. Saved requests return through m_finishedRequests to
 * Update, which runs the callbacks. The save, finished and retry queues are shared with that
 * thread under lockObject. Failed downloads go back to the front of the pending list, and Destroy
 * interrupts the thread.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

namespace Torravan
{
	public class AssetBundleDownloader
	{
		const float TIMEOUT_SECOUNDS = 20.0f;
		const int MAX_ALL_DOWNLOADS = 8;
		//--- For background download
		const int MAX_BG_DOWNLOAD = 1;
		/// <summary>
		/// When false, background items that fail to save are requeued quietly and failed
		/// background downloads show no dialog, instead of the storage or network error dialog.
		/// </summary>
		public bool NotifyUserOnErrorForBackGroundItems{ private get; set; }

		/// <summary>
		/// True only when both the local flag and the user's setting allow it; the setter stores
		/// only the local flag.
		/// </summary>
		bool BgDownloadEnabled {
			get {
				return bgDownloadEnabled && UserProxy.instance.IsBGDownloadEnabled();
			}
			set {
				bgDownloadEnabled = value;
			}
		}
		bool bgDownloadEnabled = false;

		MonoBehaviour m_owner;
		/// <summary>
		/// Maps a "/name" path to a base URL; a null or empty result means the bundle cannot be
		/// requested.
		/// </summary>
		Func<string, string> m_getAssetBundleURLFunc;
		State m_state;

		object lockObject = new object();

		/// <summary>
		/// Pending requests in start order, with m_requestsDic indexing the same requests by URL so
		/// repeat calls merge; AddRequest and DequeueRequest keep the two in step.
		/// </summary>
		LinkedList<DownloadRequest> m_requestsList = new LinkedList<DownloadRequest>();
		Dictionary<string, DownloadRequest> m_requestsDic = new Dictionary<string, DownloadRequest>();

		/// <summary>
		/// Requests whose coroutine is running, keyed by URL; its count is what limits concurrent
		/// downloads to MAX_ALL_DOWNLOADS.
		/// </summary>
		Dictionary<string, DownloadRequest> m_processingRequests = new Dictionary<string, DownloadRequest>();

		Queue<DownloadRequest> m_toSaveRequests = new Queue<DownloadRequest>();
		Queue<DownloadRequest> m_finishedRequests = new Queue<DownloadRequest>();
		Queue<DownloadRequest> m_retryRequests = new Queue<DownloadRequest>();

		Thread m_thread = null;

		/// <summary>
		/// Recomputed only by RefreshDownloadSize, so it is not reduced as downloads finish.
		/// </summary>
		int sizeDownloading = 0;
		HashSet<string> bgDownloadItems = new HashSet<string>();

		public AssetBundleDownloader(MonoBehaviour owner, Func<string, string> getAssetBundleURLFunc)
		{
			m_thread = new Thread(() => { this.ThreadLoop(); });
			m_thread.Priority = System.Threading.ThreadPriority.Lowest;
			m_thread.Start();

			m_owner = owner;
			m_getAssetBundleURLFunc = getAssetBundleURLFunc;
		}

        public void Destroy()
        {
            if (m_thread != null)
            {
                // Interrupt raises ThreadInterruptedException at the thread's Sleep, which makes
                // ThreadLoop break out.
                m_thread.Interrupt();
                m_thread = null;
            }
        }

		public void Update()
		{
			// While an error dialog is open nothing advances: no new downloads start and no
			// callbacks run.
			if (State.WaitErrorDialog == m_state)
			{
				return;
			}

			if (State.NotEnoughStorage == m_state)
			{
				// The thread only sets NotEnoughStorage, so the dialog is created here on the main
				// thread; pressing OK returns to Update and the thread retries the same request
				// still at the head of m_toSaveRequests.
				CreateNotEnoughStorageDialog(m_owner.gameObject, (object obj) => { DialogBase.CurrentClose(); m_state = State.Update; });
				m_state = State.WaitErrorDialog;
			}

			ProfilerUtility.BeginSample("AssetBundleDownloader::Update() Process Download Requests");
			var remainCount = m_requestsList.Count;
			if (remainCount > 0 && m_processingRequests.Count < MAX_ALL_DOWNLOADS)
			{
				ProfilerUtility.BeginSample("AssetBundleLoader::Update::internetReachability");
				NetworkReachability internetWork = Application.internetReachability;
				ProfilerUtility.EndSample();
				if (internetWork == NetworkReachability.NotReachable)
				{
					// Requests stay queued; they start on a later frame once the dialog is
					// dismissed and the network is reachable.
					ShowErrorDialog(true);
				}
				else
				{
					ProcessDownloadRequests();
				}
			}
			ProfilerUtility.EndSample();

			ProfilerUtility.BeginSample("AssetBundleDownloader::Update() BG download");
			if (BgDownloadEnabled && m_requestsList.Count == 0)
			{
				// Items are fed only when no foreground request is waiting, and at most one enters
				// the list. If Download merges the name into a running request or finds no URL,
				// the list stays empty and the loop takes the next item.
				while (bgDownloadItems.Count > 0 && m_requestsList.Count < MAX_BG_DOWNLOAD)
				{
					// A HashSet has no first-item accessor, so an arbitrary item is taken via the
					// enumerator and removed before Download so it is not picked again.
					var e = bgDownloadItems.GetEnumerator();
					e.MoveNext();
					var name = e.Current;
					bgDownloadItems.Remove(name);
					Download(name, null, true);
				}
			}
			ProfilerUtility.EndSample();

			ProfilerUtility.BeginSample("Finalizing request");
			DownloadRequest req = null;
			lock (lockObject)
			{
				while (m_retryRequests.Count > 0)
				{
					AddRequest(m_retryRequests.Dequeue(), false);
				}
				// Only one finished request completes per frame, spreading callback work over
				// frames.
				if (m_finishedRequests.Count > 0)
				{
					req = m_finishedRequests.Dequeue();
				}
			}

			if (req != null)
			{
				DebugUtils.Assert(null != req.data);
				BundleResource.SetNoBackupFlag(req.assetBundleName);
				if (OnExecuteCallback != null)
				{
					OnExecuteCallback(req.assetBundleName);
				}

				if (req.callback != null)
				{
					ProfilerUtility.BeginSample("Processing callback");
					req.callback();
					ProfilerUtility.EndSample();
				}
			}
			ProfilerUtility.EndSample();
		}

		void ProcessDownloadRequests()
		{
			ProfilerUtility.BeginSample("AssetBundleDownloader::ProcessDownloadQueue()");
			// StartCoroutine runs DownloadFile up to its first yield at once, which adds the
			// request to m_processingRequests, so this loop sees the count rise and stops at
			// eight.
			while (m_requestsList.Count > 0 && m_processingRequests.Count < MAX_ALL_DOWNLOADS)
			{
				DownloadRequest req = DequeueRequest();
				m_owner.StartCoroutine(DownloadFile(req));
			}
			ProfilerUtility.EndSample();
		}

		void ThreadLoop()
		{
			while (true)
			{
				try
				{
					// About 33 ms between checks, so roughly 30 save attempts per second at most.
					Thread.Sleep(1000 / 30);

					lock (lockObject)
					{
						// 何れかの AssetBundle をストレージへ保存
						if (State.Update == m_state && m_toSaveRequests.Count > 0)
						{
							// Peek rather than Dequeue so a request that fails to save stays first
							// and is retried after the storage dialog closes.
							var req = m_toSaveRequests.Peek();
							DebugUtils.Assert(null != req.data);

							var storaged = BundleResource.Save(req.assetBundleName, req.data);

							if (storaged)
							{
								m_toSaveRequests.Dequeue();
								m_finishedRequests.Enqueue(req);
							}
							else if (!req.backGroundItem || NotifyUserOnErrorForBackGroundItems)
							{
								m_state = State.NotEnoughStorage;
							}
							else
							{
								// The request is handed to m_retryRequests. Update puts it back at
								// the front of the pending list, so it is downloaded and saved
								// again.
								m_toSaveRequests.Dequeue();
								m_retryRequests.Enqueue(req);
							}
						}
					}
				}
				catch (Exception e)
				{
					if (e is ThreadInterruptedException || e is ThreadAbortException)
					{
						break;
					}

					// Other exceptions are logged and the loop keeps running.
					DebugUtils.LogError("AssetBundleDownloader::ThreadLoop exception " + e.ToString());
				}
			}
		}

		public int GetNumDownloadRemaining()
		{
			// Counts waiting foreground and background items, not those downloading or waiting to
			// be saved.
			return bgDownloadItems.Count + m_requestsList.Count;
		}

		public int GetSizeDownloadRemaining()
		{
			return sizeDownloading;
		}

		public bool IsDownloadingFileRemaining()
		{
			return GetNumDownloadRemaining() > 0;
		}

		public Action<string> OnExecuteCallback;

		public void EnableBackGroundDownload(bool bgDownloadEnabled)
		{
			BgDownloadEnabled = bgDownloadEnabled;
		}

		public void DownloadOnBackground(List<string> assetBundleNames)
		{
			// Names already pending in m_requestsList are removed so they are not queued twice;
			// running ones are merged later by Download.
			bgDownloadItems.UnionWith(assetBundleNames);
			var e = m_requestsList.GetEnumerator();
			while (e.MoveNext())
			{
				bgDownloadItems.Remove(e.Current.assetBundleName);
			}
			RefreshDownloadSize();
		}

		public void Download(string assetBundleName, Action onDownload, bool backGroundItem = false)
		{
            string assetBundlePath = "/" + assetBundleName;
			string baseURL = m_getAssetBundleURLFunc(assetBundlePath);

			if (string.IsNullOrEmpty(baseURL))
			{
				DebugUtils.LogError("Can't find the base URL for : " + assetBundleName);
				// The callback still runs when no URL exists, so callers waiting on it are not
				// left hanging.
				if (onDownload != null)
					onDownload();
				return;
			}

			DownloadRequest req = null;
			string url = baseURL + assetBundlePath;
			// A second call for the same URL, pending or in progress, attaches its callback to the
			// existing request instead of downloading again.
			if (!m_requestsDic.TryGetValue(url, out req))
			{
				m_processingRequests.TryGetValue(url, out req);
			}

			if (req != null)
			{
				req.callback += onDownload;
				// A foreground caller upgrades a background request so its failures raise dialogs;
				// a background call never downgrades one.
				if (!backGroundItem)
				{
					req.backGroundItem = false;
				}
				return;
			}

			req = new DownloadRequest();
			req.assetBundleName = assetBundleName;
			req.url = url;
			req.callback = onDownload;
			req.backGroundItem = backGroundItem;
			req.data = null;

			AddRequest(req);

			RefreshDownloadSize();
		}

		public DialogBase CreateNotEnoughStorageDialog(GameObject go, SimpleButtonBase.buttonCallBack callback)
		{
			DialogOk.InitParam initParam = DialogOk.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				LocalizationProxy.instance.GetKey("Download.NotEnoughStorage.Title"),
				LocalizationProxy.instance.GetKey("Download.NotEnoughStorage.Message").Replace("\\n", "\n"),
				callback,
				null,
				"Normal",
				null);

			return DialogOk.Create(go, initParam);
		}

		void RefreshDownloadSize()
		{
			// Sums sizes of running, pending and background names, e.g. one running bundle of 100
			// plus pending ones of 50 and 30 gives 180.
			sizeDownloading = 0;

			var e = m_processingRequests.GetEnumerator();
			while (e.MoveNext())
			{
				var name = e.Current.Value.assetBundleName;
				sizeDownloading += AssetBundleLoader.instance.GetAssetBundleDownloadSize(name);
			}
			var e2 = m_requestsList.GetEnumerator();
			while (e2.MoveNext())
			{
				var name = e2.Current.assetBundleName;
				sizeDownloading += AssetBundleLoader.instance.GetAssetBundleDownloadSize(name);
			}
			var e3 = bgDownloadItems.GetEnumerator();
			while (e3.MoveNext())
			{
				var name = e3.Current;
				sizeDownloading += AssetBundleLoader.instance.GetAssetBundleDownloadSize(name);
			}
		}

		private class DownloadRequest
		{
			public string assetBundleName;
			public string url;
			public Action callback;
			public byte[] data;
			public bool backGroundItem;
		}
		enum State
		{
			Update,
			WaitErrorDialog,
			NotEnoughStorage
		}

		private IEnumerator DownloadFile(DownloadRequest req)
		{
			m_processingRequests.Add(req.url, req);

			// Deadline is measured in Time.time, so the 20 seconds follow game time rather than
			// wall-clock time.
			float timeOut = Time.time + TIMEOUT_SECOUNDS;

			using (var www = new WWW(req.url))
			{
				www.threadPriority = UnityEngine.ThreadPriority.Low;

				while (!www.isDone && Time.time < timeOut)
				{
					yield return null;
				}

				// Removed before the outcome is checked so the slot frees on success, failure and
				// timeout alike.
				m_processingRequests.Remove(req.url);

				if (www.isDone && www.error == null && www.bytes != null)
				{
					req.data = www.bytes;
					lock (lockObject)
					{
						// Locked because the worker thread dequeues from this queue.
						m_toSaveRequests.Enqueue(req);
					}
					yield break;
				}

				if (www.isDone)
				{
					DebugUtils.Log("Download failed: " + req.assetBundleName, DebugUtils.Hockey.SEND_NEVER);
				}
				else
				{
					DebugUtils.Log("Download timeout: " + req.assetBundleName, DebugUtils.Hockey.SEND_NEVER);
				}

				// A failed or timed-out request returns to the front of the pending list and is
				// retried on a later Update.
				AddRequest(req, false);

				if (!req.backGroundItem || NotifyUserOnErrorForBackGroundItems)
					ShowErrorDialog(false);
			}
		}

		private void ShowErrorDialog(bool isNetworkDisabled)
		{
			// Only one dialog at a time: nothing is shown if one is already waiting or another
			// NGUI dialog is visible, and the state is left unchanged.
			if (State.WaitErrorDialog == m_state || NGUIDialogManager.instance.IsVisible())
			{
				return;
			}

			string message = isNetworkDisabled ? "Http.Error.Disabled.Message" : "Http.Error.Timeout.Message";
			string title = isNetworkDisabled ? "Http.Error.Title.NETWORK_DISABLED" : "Common.ErrorTitle";

			var initParam = DialogOk.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				LocalizationProxy.instance.GetKey(title),
				LocalizationProxy.instance.GetKey(message),
				OnClickDialogOk,
				null,
				"Normal",
				null);
			DialogOk dialog = DialogOk.Create(m_owner.gameObject, initParam);
			dialog.ChangeParentResident();
			m_state = State.WaitErrorDialog;
		}

		private void OnClickDialogOk(object param)
		{
			DialogBase.CurrentClose();
			// Returning to Update lets downloads, saves and callbacks resume.
			m_state = State.Update;
		}

		/// <summary>
		/// Retries pass last as false so they jump ahead of newer requests.
		/// </summary>
		void AddRequest(DownloadRequest req, bool last = true)
		{
			m_requestsDic[req.url] = req;
			if (last)
			{
				m_requestsList.AddLast(req);
			}
			else
			{
				m_requestsList.AddFirst(req);
			}
		}

		DownloadRequest DequeueRequest()
		{
			// Callers must check that m_requestsList is not empty first.
			DownloadRequest req = m_requestsList.First.Value;
			m_requestsList.RemoveFirst();
			m_requestsDic.Remove(req.url);

			return req;
		}
	}
}
