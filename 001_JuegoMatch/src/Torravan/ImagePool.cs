using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Torravan
{
    public class ImagePool : SingletonMono<ImagePool>
    {
        public enum Error
        {
            NETWORK,
            IO
        }

        public delegate void CallbackAllDownloaded();

        private const string IMAGEPOOL_PATH = "imagepool/"; 

		/// <summary>
		/// Pending URLs, kept as given; the coroutine reads them by index and moves a failed item
		/// to the end.
		/// </summary>
		private List<string> downloadFiles = new List<string>();
		private string basePath;
		/// <summary>
		/// Index of the item being fetched; a failure removes the item at this index instead of
		/// advancing it.
		/// </summary>
		private int currentDownload;
		private Texture2D lastTexture;
		private string lastTextureName;
		/// <summary>
		/// Failure counts keyed by local file name, cleared after a success, after a final failure
		/// and on completion.
		/// </summary>
		private Dictionary<string, int> retryCount = new Dictionary<string, int>();
		private List<CallbackAllDownloaded> downloadedCallbackList = new List<CallbackAllDownloaded>();
		private bool isAbort;
        private bool isDownloading;
		private const int RETRY_MAX = 3;
		/// <summary>
		/// Seconds a download may go without any change in progress before it is abandoned.
		/// </summary>
		private static readonly int timeOutSecond = 20;

        public static ImagePool Create(GameObject go, Action<Error> callbackDisplayError, Func<bool> callbackWaitHideError)
        {
            ImagePool cli = go.AddComponent<ImagePool>();
            cli.Init(callbackDisplayError, callbackWaitHideError);
            return cli;
        }

		/// <summary>
		/// No-op and never-waiting defaults, replaced by the callbacks passed to Create.
		/// </summary>
		private Action<Error> ShowErrorDialog = (error) => {};
		private Func<bool> WaitErrorDialog = () => false;

		private void Init(Action<Error> callbackDisplayError, Func<bool> callbackWaitDialogError)
		{
			basePath = FileUtils.CacheDir + IMAGEPOOL_PATH;
			ShowErrorDialog = callbackDisplayError;
			WaitErrorDialog = callbackWaitDialogError;
		}

        private void Start()
        {
        }

		private bool IsAlreadyDownloading(string fileName)
		{
			for(int i = 0; i < downloadFiles.Count; i++)
			{
				if (fileName == downloadFiles[i])
					return true;
			}
			return false;
		}

		/// <summary>
		/// Skips URLs whose file is already cached or that are already queued, and returns the
		/// whole queue length, including items queued earlier.
		/// </summary>
		public int PrepareDownload(IEnumerable<string> fileNames)
		{
			IEnumerator<string> it = fileNames.GetEnumerator();
			while (it.MoveNext())
			{
                string fileName = URL2Local(it.Current);
                string filePath = basePath + fileName;
				if (System.IO.File.Exists(filePath))
					continue	;

				if (IsAlreadyDownloading(it.Current))
					continue;

				downloadFiles.Add(it.Current);
			}
			return downloadFiles.Count;
		}

		public void StartDownload(CallbackAllDownloaded callbackAllDownloaded = null, bool skipDownloadError = true)
		{
			StartDownloadInner(false, callbackAllDownloaded, skipDownloadError);
		}

		/// <summary>
		/// Callbacks are copied and the list is cleared before any is called, so a callback that
		/// registers another keeps it for the next completion.
		/// </summary>
		private void OnComplete()
		{
			CallbackAllDownloaded[] callbacks = downloadedCallbackList.ToArray();
			downloadedCallbackList.Clear();
			retryCount.Clear();
			for(int i = 0, count = callbacks.Length; i < count; i++)
			{
				callbacks[i]();
			}
		}

		private void StartDownloadInner(bool isUseLastTexture, CallbackAllDownloaded callbackAllDownloaded, bool skipDownloadError)
		{
			if (callbackAllDownloaded != null)
				downloadedCallbackList.Add(callbackAllDownloaded);

			// When the coroutine is already running, no second one starts; the running loop reads
			// the list count on every pass and picks up new items.
			isAbort = false;
			currentDownload = 0;
			if (downloadFiles.Count > 0)
			{
    			if (isDownloading == false)
				StartCoroutine(DownloadFiles(isUseLastTexture, skipDownloadError));
			}
			else
			{
				// An empty queue completes at once, calling the callbacks synchronously.
				OnComplete();
			}
		}

        private string URL2Local(string url)
        {
            if (url.StartsWith("http://", StringComparison.Ordinal))
            {
                return url.Substring(7);
            }
            else if (url.StartsWith("https://", StringComparison.Ordinal))
            {
                return url.Substring(8);
            }
            return url;
        }

		/// <summary>
		/// Counts a failure and allows a retry while the count stays at or below RETRY_MAX.
		/// Failures one to three return true and the fourth returns false, so an item gets four
		/// attempts.
		/// </summary>
		private bool IsRetry(string fileName)
		{
			if (retryCount.ContainsKey(fileName))
			{
				if(++retryCount[fileName] > RETRY_MAX)
				{
					return false;
				}
			}
			else
			{
				retryCount.Add(fileName, 1);
			}
			return true;
		}

        private IEnumerator DownloadFiles(bool isUseLastTexture, bool skipDownloadError)
        {
			isDownloading = true;
			// CancelDownload only sets isAbort, so the current item finishes first and this check
			// stops the loop before the next one.
			while (currentDownload < downloadFiles.Count && !isAbort)
			{
				var fileName = downloadFiles[currentDownload];
                var localFileName = URL2Local(fileName);
				using (var www = new WWW(fileName))
				{
					bool isAborted = false;
					
					float progress = 0.0f;
					float abortTime = Time.time + timeOutSecond;
					// Polls every 0.1 seconds, and each change in progress pushes the deadline 20
					// seconds ahead. Example: a transfer stalled at 0.4 from time 30 is disposed
					// once Time.time passes 50.
					while (isAborted == false && www.isDone == false)
					{
						float tickCount = Time.time;
						if (progress != www.progress)
						{
							progress = www.progress;
							abortTime = tickCount + timeOutSecond;
						}
						else if (abortTime < tickCount)
						{
							isAborted = true;
							www.Dispose();
						}
						yield return new WaitForSeconds(0.1f);
					}
					yield return www;

					// The failed item leaves its slot without the index advancing, so the next
					// item moves into that slot. A retry, or a new attempt after the dialog when
					// errors are not skipped, goes to the end of the list.
					if (isAborted || www.error != null)
					{
						downloadFiles.RemoveAt(currentDownload);
						if (IsRetry(localFileName))
						{
							DebugUtils.Log("ImagePool Download retry: " + fileName + "\n");
							downloadFiles.Add(fileName);
						}
						else
						{
							retryCount.Remove(localFileName);
							if (skipDownloadError)
							{
								DebugUtils.LogWarning("ImagePool Download Error: " + fileName + "\n");
							}
							else
							{
								ShowErrorDialog(Error.NETWORK);
								while (WaitErrorDialog())
								{
									yield return null;
								}
								// Its retry count was removed above, so after the dialog the item
								// starts a fresh cycle of four attempts.
								downloadFiles.Add(fileName);
							}
						}
						continue;
					}

					if (retryCount.ContainsKey(localFileName))
					{
						retryCount.Remove(localFileName);
					}

					// Only GetTexture sets this, so the first file fetched in that run is also
					// decoded into memory. The second LoadImage argument marks the texture as not
					// readable from script.
					if (isUseLastTexture)
					{
						lastTextureName = fileName;//これが無いと上手くいかないらしい
						lastTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
						lastTexture.LoadImage(www.bytes, true);
						lastTexture.wrapMode = TextureWrapMode.Clamp;
						isUseLastTexture = false;
					}

					bool isIOError = false;
					try
					{
						if (!System.IO.Directory.Exists(basePath))
							System.IO.Directory.CreateDirectory(basePath);
						
						// Local names keep the URL's host and path, so nested folders are created
						// to mirror them.
						string fullDir = basePath + Path.GetDirectoryName(localFileName);
						if (!System.IO.Directory.Exists(fullDir))
						{
							System.IO.Directory.CreateDirectory(fullDir);
						}
						
						System.IO.File.WriteAllBytes(basePath + localFileName, www.bytes);
					}
					catch (System.IO.IOException e)
					{
						DebugUtils.Log("file write error: " + e.GetType());
						isIOError = true;
					}
					
					// After a write failure the item is queued again once the dialog is dismissed,
					// while the index still moves past its old slot.
					if (isIOError)
					{
						ShowErrorDialog(Error.IO);
						while (WaitErrorDialog())
						{
							yield return null;
						}
						downloadFiles.Add(fileName);
					}
					
					currentDownload++;
				}
			}
			// The list is emptied only when the loop ends, whether it finished or was aborted, so
			// a cancelled run drops its remaining items.
			downloadFiles.Clear();
			isDownloading = false;
			OnComplete();
        }

		public int CheckDownload()
		{
			return downloadFiles.Count;
		}

        /// <summary>
        /// A cached file is read and decoded again on every call. Otherwise the in-memory copy from
        /// a GetTexture-started run is returned when the URL matches. Failing both, the URL is
        /// queued, a download starts and null is returned, so callers ask again later.
        /// </summary>
        public Texture2D GetTexture(string fileName, bool skipDownloadError = true)
        {
            string localFileName = URL2Local(fileName);
            string path = basePath + localFileName;
			if (System.IO.File.Exists(path))
            {
				var bytes = System.IO.File.ReadAllBytes(path);
				var tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
				tex.LoadImage(bytes);
				tex.wrapMode = TextureWrapMode.Clamp;
				return tex;
            }

			if (lastTextureName == fileName)
			{
				return lastTexture;
			}

			if (!IsAlreadyDownloading(fileName))
			{
				downloadFiles.Add(fileName);
				StartDownloadInner(true, null, skipDownloadError);
			}

            return null;
		}

        /// <summary>
        /// ImagePoolからtextureを取得する際のURLとローカルファイル名から、
        /// ファイルが存在するかを判別する
        /// </summary>
        public bool TextureExists(string fileName)
        {
            var localFileName = URL2Local(fileName);
            var path = basePath + localFileName;
            return System.IO.File.Exists(path);
        }

		/// <summary>
		/// Walks the cache folder depth-first with paths relative to basePath and '/' separators. A
		/// file is kept when it matches a stayFiles entry, and that entry is blanked so it matches
		/// only once. Each folder is then deleted only if empty, since the IOException from a
		/// non-empty folder is ignored; the root goes too when nothing remains. Returns the number
		/// of deleted files.
		/// </summary>
		private int DeleteFiles(string path, ref string[] stayFiles)
		{
			int deleteCount = 0;
			string itemPath = basePath + path;
			if ( !System.IO.Directory.Exists(itemPath)) {
				return 0;
			}

			string[] dirList = System.IO.Directory.GetDirectories(itemPath);
			for (var i = 0; i < dirList.Length; i++)
			{
				deleteCount += DeleteFiles(path + Path.GetFileName(dirList[i]) + "/", ref stayFiles);
			}
			string[] fileList = System.IO.Directory.GetFiles(itemPath);
			for (var i = 0; i < fileList.Length; i++)
			{
				string fileName = path + Path.GetFileName(fileList[i]);
				bool needDelete = true;
				if (stayFiles != null)
				{
					for (var j = 0; j < stayFiles.Length; j++)
					{
						if (stayFiles[j] == fileName)
						{
							stayFiles[j] = string.Empty;
							needDelete = false;
							break;
						}
					}
				}
				if (needDelete)
				{
					System.IO.File.Delete(basePath + fileName);
					deleteCount++;
				}
			}

			try { System.IO.Directory.Delete(itemPath); } catch (IOException) { }

			return deleteCount;
		}

		/// <summary>
		/// Converts the caller's array to local names in place before matching; a null array
		/// deletes every cached file.
		/// </summary>
		public int ClearOtherFiles(string[] fileNames)
		{
			if (fileNames != null)
			{
				for (var i = 0; i < fileNames.Length; i++)
				{
					fileNames[i] = URL2Local(fileNames[i]);
				}
			}
			return DeleteFiles(string.Empty, ref fileNames);
		}

		public int ClearAllFiles()
		{
			return ClearOtherFiles(null);
		}

		/// <summary>
		/// Returns the current queue index; the running loop stops before its next item.
		/// </summary>
		public int CancelDownload()
		{
			isAbort = true;
			return currentDownload;
		}
    }
}
