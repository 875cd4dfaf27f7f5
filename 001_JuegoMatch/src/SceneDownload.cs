/*
 * Runs the loading scene by walking a step through prepare passes of the asset bundle and master
 * data sequences, their full runs, login, MTX restore and preload, updating one sequence per
 * frame. dicSequence maps steps to sequence objects and step++ advances them, so the enum's
 * declaration order is the run order. A sequence error, a maintenance reply or too little storage
 * parks the scene in Error until a dialog button sends it to Title through Finish. On Success the
 * next scene is picked from the previous scene and the tutorial state, and FinishScene switches
 * scenes.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class SceneDownload : SceneTop<SceneDownload> {
	/// <summary>
	/// The match scenes' bundles are mounted on demand, at once; asking mounts them.
	/// </summary>
	public static bool IsMountFinishedForJuegoScenes
	{
		// Every read calls JuegoAssetBundlePreloader.Preload, and the result is always true, so a
		// caller polling this passes on its first check.
		get
		{
			JuegoAssetBundlePreloader.Preload();
			return true;
		}
	}

	/// <summary>
	/// Order matters: step++ moves to the next member, the prepare steps reuse the same sequence
	/// objects as the full steps that follow, and UpdateScene compares (int)step with LoginSequence
	/// to decide whether to show a percentage. Success, Error and Finish have no entry in
	/// dicSequence.
	/// </summary>
	private enum Step {
		Init,
		AssetBundlePrepare,
		MasterDataPrepare,
		AssetBundleSequence,
		MasterDataSequence,
		LoginSequence,
		MTXRestoreSequence,
		PreloadSequence,
		Success,
		Error,
		Finish,
	}

    private Step _step;
    private Step step 
    {
        get
        {
            return _step;
        }
        set
        {
            // Every transition, including those into Error and Finish, is logged as old->new.
            DebugUtils.Log(_step + "->" + value);
            _step = value;            
        }
    }

	/// <summary>
	/// 20 * 1024 * 1024 = 20,971,520. CheckNetwork asks before using a carrier network when the
	/// remaining download is at least this size.
	/// </summary>
	private const int CELLULAR_MAX_SIZE = 20 * 1024 * 1024;

	private DialogBase errorDialog;
	private DialogYesNo confirmDialog;
    private DialogBase notEnoughStorageDialog;

	private UILabel messageLabel;
	private UILabel labelDownloadInfo;
	private UISlider progresBar;

	/// <summary>
	/// One-shot flags: storage is checked once on the first frame that shows a percentage, and once
	/// on the first frame of PreloadSequence.
	/// </summary>
	private bool needToCheckStorageSizeForAssets = true;
	private bool needToCheckStorageSizeForPreloading = true;

	private AssetBundleSequence assetBundleSequence;
	private MasterDataSequence masterDataSequence;
	private LoginSequence loginSequence;
	private MTXRestoreSequence restoreSequence;
    private PreloadSequence preloadSequence;

	private SequenceBase currentSequence;
	private bool isPermitCellular;
	private Dictionary<Step, SequenceBase> dicSequence;
	/// <summary>
	/// Bundle names reported through the asset bundle sequence's callback; FinishScene passes them
	/// to a background download after the scene change.
	/// </summary>
	private List<string> lateDownloadAssetBundles;

	private string showNewsUrl;
	private ShowNewsMode showNewsMode;

	/// <summary>
	/// Close marks that the news webview was closed during the download on Android; UpdateScene
	/// reopens it once the quit dialog is gone.
	/// </summary>
	private enum ShowNewsMode {
		None,
		Show,
		Close,
	}

	private InfoWebViewDialog maintenanceWindow;

	/// <summary>
	/// Closing the maintenance window ends the scene with Title as the next scene.
	/// </summary>
	private void OnMaintenanceWindowButton(object param) {
		maintenanceWindow.Close();
		maintenanceWindow = null;
		nextSceneName = Torravan.SceneManager.SceneName.Title;
		step = Step.Finish;
	}

	public void ShowMaintenance(string url) {
		InfoWebViewDialog.InitParam initParam = InfoWebViewDialog.InitParam.Create(
			InfoWebViewDialog.InitParam.defaultSize,
			SingletonMono<LocalizationProxy>.instance.GetKey("Maintenance.Title"),
			SingletonMono<LocalizationProxy>.instance.GetKey("Maintenance.Close.Label"),
			new SimpleButtonBase.buttonCallBack(OnMaintenanceWindowButton),
			url,
			true,
			"Normal"
		);

		maintenanceWindow = InfoWebViewDialog.Create(SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), initParam);
	}

	public void ShowNews(string url) {

		// Needs children tips, tips/PointLeftTop and tips/PointRightBottom under the scene UI
		// root; FindChild returns null for a missing one, and the member access after it then
		// throws. The two points bound the webview on screen, and its back button is disabled.
		GameObject goManager = SingletonMono<SceneManager>.instance.GetNowSceneUI();

		GameObject goTips = goManager.transform.FindChild("tips").gameObject;
		goTips.SetActive(true);

		Transform point1 = goManager.transform.FindChild("tips/PointLeftTop");
		Transform point2 = goManager.transform.FindChild("tips/PointRightBottom");
		Camera uiCamera = NGUITools.FindInParents<Camera>(goManager);

		showNewsUrl = url;
		showNewsMode = ShowNewsMode.Show;
		WebView.WebViewWindow.Create(url, OnWebviewClosed, OnWebviewReceivedMessage, uiCamera, point1.gameObject, point2.gameObject);
		WebView.WebViewWindow.instance.SetBackButtonEnable(false);
		DebugUtils.Log("show news: " + url);
	}

	private void OnWebviewClosed() {

		if (WebView.WebViewWindow.instance != null) {
			WebView.WebViewWindow.instance.Close();
		}

		// Closing the news opens the quit dialog and marks the news for reopening only while the
		// download is still running on Android.
		if (step != Step.Success && step != Step.Error && step != Step.Finish) {
			if (Application.platform == RuntimePlatform.Android) {
				DetectBackKey.CreateQuitDialog();
				showNewsMode = ShowNewsMode.Close;
			}
		}
	}

	private void OnWebviewReceivedMessage(UniWebViewMessage mes) {
		DebugUtils.Log("OnReceivedMessage");
		DebugUtils.Log("raw=" + mes.rawMessage);
		DebugUtils.Log("path=" + mes.path);
	}

	protected override void InitScene() {
		lateDownloadAssetBundles = new List<string>();
		assetBundleSequence = new AssetBundleSequence(gameObject, delegate(string assetBundleName) {
			lateDownloadAssetBundles.Add(assetBundleName);
		});
		masterDataSequence = new MasterDataSequence(gameObject);
		masterDataSequence.Init();
		loginSequence = new LoginSequence(gameObject);
		loginSequence.Init();
		restoreSequence = new MTXRestoreSequence(gameObject);
        preloadSequence = new PreloadSequence(gameObject);

		// Maintenance peeks are attached only to the asset bundle, master data and login
		// sequences.
		assetBundleSequence.SetPeekFailedCallback(OnPeekHttpMaintenanceFailed);
		masterDataSequence.SetPeekFailedCallback(OnPeekHttpMaintenanceFailed);
		loginSequence.SetPeekFailedCallback(OnPeekHttpMaintenanceFailed);

		dicSequence = new Dictionary<Step, SequenceBase>();
		// AssetBundlePrepare and AssetBundleSequence map to the same assetBundleSequence object,
		// and the two master data steps share masterDataSequence.
		dicSequence.Add(Step.AssetBundlePrepare, assetBundleSequence);
		dicSequence.Add(Step.MasterDataPrepare, masterDataSequence);
		dicSequence.Add(Step.AssetBundleSequence, assetBundleSequence);
		dicSequence.Add(Step.MasterDataSequence, masterDataSequence);
		dicSequence.Add(Step.LoginSequence, loginSequence);
		dicSequence.Add(Step.MTXRestoreSequence, restoreSequence);
        dicSequence.Add(Step.PreloadSequence, preloadSequence);

		GameObject goManager = SingletonMono<SceneManager>.instance.GetNowSceneUI();

		GameObject goTips = goManager.transform.FindChild("tips").gameObject;
		// The tips panel stays hidden until ShowNews activates it.
		goTips.SetActive(false);

		Menu.MenuBG.instance.ShowBackground("Texture/BG_Loading.png", true);

		GameObject goLabelDownloadInfo = goManager.transform.FindChild("Label").gameObject;
		labelDownloadInfo = goLabelDownloadInfo.GetComponent<UILabel>();
		labelDownloadInfo.text = null;

		GameObject goLoading = goManager.transform.FindChild("loading").gameObject;
		progresBar = goLoading.GetComponent<UISlider>();

		GameObject goMessage = goManager.transform.FindChild("Message").gameObject;
		messageLabel = goMessage.GetComponent<UILabel>();

		messageLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Download.ConnectingToServer");

		if (VersionData.GetInstance().isNewData) {
            DebugUtils.Log("VersionData is NewData");
		} else {
            DebugUtils.Log("VersionData is loaded");
		}

		// Client Log
		ClientLogManager.Create();
		SingletonMono<ClientLogManager>.instance.SendMultipleLogs
		(
			new string[] { ClientLogManager.CAT_SCREEN, ClientLogManager.CAT_DEVICE },
			new string[] { SingletonMono<SceneManager>.instance.GetNowSceneName().ToString(), SystemInfo.deviceModel.ToString() }
		);
	}

	/// <summary> 各シーケンスごとにすることをprepare </summary>
	private void PrepareProc() {
		// Prepare steps advance on isReady, not isFinish: once AssetBundlePrepare's sequence is
		// ready the step becomes MasterDataPrepare, and after that AssetBundleSequence, which runs
		// assetBundleSequence again as a full run.
		currentSequence.Update();
		messageLabel.text = currentSequence.message;
		if (currentSequence.isReady == true) {
			step++;
			currentSequence = dicSequence[step];
		}
	}

	/// <summary>
	/// Returns true only from the Success and Finish steps; Error does nothing each frame and waits
	/// for a dialog button to move the step on.
	/// </summary>
	protected override bool UpdateScene() {

		bool isFinish = false;

		ProfilerUtility.BeginSample("SceneDownload::UpdateScene() BackToQuit");
		DetectBackKey.BackToQuit();
		ProfilerUtility.EndSample();

		// The news is reopened only after the quit dialog has been dismissed and while the
		// download is still running.
		if (step != Step.Success && step != Step.Error && step != Step.Finish) {
			switch (showNewsMode) {
			case ShowNewsMode.None:
				break;
			case ShowNewsMode.Show:
				break;
			case ShowNewsMode.Close:
				if (DetectBackKey.QuitDialog == null) {
					ShowNews(showNewsUrl);
					showNewsMode = ShowNewsMode.None;
				}
				break;
			}
		}

		switch (step) {
		case Step.Init:
			ProfilerUtility.BeginSample("SceneDownload::UpdateScene() Init");
			SingletonMono<AnalyticsProxy>.instance.TrackEvent("Download", "Start");
            // Keeps the screen awake during the download; sleep is restored on error and in
            // FinishScene.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            currentSequence = assetBundleSequence;
            step = Step.AssetBundlePrepare;
			ProfilerUtility.EndSample();
			break;
		case Step.Success:
			ProfilerUtility.BeginSample("SceneDownload::UpdateScene()  Success");
			SceneManager.SceneName prev = SingletonMono<SceneManager>.instance.GetPrevSceneName();
			// Coming from Title, a player who has finished the tutorial goes Home unless a league
			// tutorial is in progress or was waiting and starts now; an unfinished tutorial
			// resumes. From any other scene the player returns to that scene.
			if (prev == Torravan.SceneManager.SceneName.Title) {
				if (SingletonMono<TutorialProxy>.instance.IsTutorialFinished) {
					if (SingletonMono<TutorialProxy>.instance.IsWaitingLeagueTutorial) {
						SingletonMono<TutorialProxy>.instance.StartMatchLeagueTutorial();
					}
					if (!SingletonMono<TutorialProxy>.instance.IsInMatchLeagueTutorial) {
						nextSceneName = Torravan.SceneManager.SceneName.Home;
					} else {
						nextSceneName = SingletonMono<TutorialHelper>.instance.ResumeMatchLeagueAndReturnSceneName();
					}
				} else {
					nextSceneName = SingletonMono<TutorialHelper>.instance.ResumeAndReturnSceneName();
				}
			} else {
				nextSceneName = prev;
			}
            SingletonMono<JuegoMatch.MatchResident>.instance.Prepare();

            ProfilerUtility.EndSample();

			DetectBackKey.CloseQuitDialog();
			SingletonMono<TransitionManager>.instance.InitForAssetBundles();
			WebView.WebViewWindow webViewWindow = WebView.WebViewWindow.instance;
			if(webViewWindow != null) {
				webViewWindow.CloseImmediate();
			}
			isFinish = true;
			break;
		case Step.Finish:
			DetectBackKey.CloseQuitDialog();
			isFinish = true;
			break;
		case Step.Error:
			break;
		case Step.AssetBundlePrepare:
			ProfilerUtility.BeginSample("SceneDownload::UpdateScene()  AssetBundlePrepare");
			PrepareProc();
			ProfilerUtility.EndSample();
			break;
		case Step.MasterDataPrepare:
			ProfilerUtility.BeginSample("SceneDownload::UpdateScene()  MasterDataPrepare");
			PrepareProc();
			ProfilerUtility.EndSample();
			break;
		default:
			ProfilerUtility.BeginSample("SceneDownload::UpdateScene()  Update");
			currentSequence.Update();
			messageLabel.text = currentSequence.message;
			// Only AssetBundleSequence and MasterDataSequence show a percentage here. Example:
			// totalSize 200 with 50 downloading or downloaded gives 25, shown as 25% with the bar
			// at 0.25; a totalSize of 0 shows 100%.
			if ((int)step < (int)Step.LoginSequence) {
				int totalSize = assetBundleSequence.totalSize + masterDataSequence.totalSize;
				int downloadingSize = assetBundleSequence.downloadingSize + assetBundleSequence.downloadedSize + masterDataSequence.downloadingSize + masterDataSequence.downloadedSize;
				float percentAsFloat = 100f;
				if (totalSize > 0) {
					percentAsFloat = System.Math.Min(100f, 100f * downloadingSize / totalSize);
				}
				labelDownloadInfo.text = (int)System.Math.Ceiling(percentAsFloat) + "%";
				progresBar.value = percentAsFloat / 100;

				if (needToCheckStorageSizeForAssets) {
					// totalSize minus downloadingSize is what is left to fetch; a shortfall
					// switches to Error, which stops further updates.
					CheckStorageSize(totalSize - downloadingSize);
					needToCheckStorageSizeForAssets = false;
				}
			} else {
				labelDownloadInfo.text = null;
				if (step == Step.PreloadSequence) {
					if (needToCheckStorageSizeForPreloading) {
						// Counts the preload's pending sizes, which include the player textures
						// requested when login finished.
						CheckStorageSize(preloadSequence.RemainingDownloadSize);
						needToCheckStorageSizeForPreloading = false;
					}
					progresBar.value = preloadSequence.Progress;
				} else {
					progresBar.value = 0;
				}
			}

            if (currentSequence.isFinish == true) {
				if (step == Step.LoginSequence) {
					SingletonMono<ClientLogManager>.instance.SendMultipleLogs
					(
						new string[] { ClientLogManager.CAT_STEP, ClientLogManager.CAT_DEVICE },
						new string[] { step.ToString(), SystemInfo.deviceModel.ToString() }
					);
					// After login the player textures are requested; PreloadSequence waits for
					// them and counts them in its progress.
					DownloadUserPlayerTextures();
				} else {
					SingletonMono<ClientLogManager>.instance.SendLog(ClientLogManager.CAT_STEP, step.ToString());
				}
				// A sequence that finished without success stays current, and the isError check
				// below decides what happens next.
				if (currentSequence.isSuccess == true) {
					// 正しく終了した
					step++;
					// Success has no sequence in dicSequence, so no lookup is made for it.
					if (step != Step.Success) {
						currentSequence = dicSequence[step];
						if (step == Step.LoginSequence) {
							SingletonMono<AnalyticsProxy>.instance.TrackEvent("Download", "Finished");
						}
					}
				}
			}
			ProfilerUtility.EndSample();
			break;
		}

		// The Error guard keeps the dialog from opening again on later frames, and a step already
		// set to Error by a maintenance reply or the storage check skips this generic dialog.
		if (step != Step.Error && step != Step.Finish && currentSequence.isError) {
			// エラーした
			CreateErrorDialog(currentSequence.errorMessage);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		return isFinish;
	}

	private void DownloadUserPlayerTextures() {
		// Called only when login has finished, so the user is expected to be set by then.
		DebugUtils.Assert(SingletonMono<GameWork>.instance.foxUser != null, string.Empty);

		List<int> playerIds = SingletonMono<PlayerProxy>.instance.GetAllPlayersConfigIds();
		SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerTextures(playerIds);
	}

	/// <summary>
	/// Restores sleep and sound, requests the scene change, tears down the error dialog and
	/// webview, and then starts background downloads of the deferred bundles.
	/// </summary>
	protected override void FinishScene() {

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

		// ReInit sound volume for asset bundle
		SingletonMono<SoundProxy>.instance.ReInitProxy();

		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);

		if (errorDialog != null) {
			UnityEngine.Object.Destroy(errorDialog);
		}

		if(WebView.WebViewWindow.instance != null) {
			WebView.WebViewWindow.instance.CloseImmediate();
		}

		SingletonMono<AssetBundleLoader>.instance.DownloadOnBackground(lateDownloadAssetBundles);
		System.GC.Collect();
	}

	private void CreateErrorDialog(string errorMessage)	{
		string title = null;
		string message = null;

		// The title and message depend only on network reachability; errorMessage is only logged.
		if (HttpSendRequest.IsNetworkNotReachable()) {
			title = SingletonMono<LocalizationProxy>.instance.GetKey("Http.Error.Title.NETWORK_DISABLED");
			message = SingletonMono<LocalizationProxy>.instance.GetKey("Http.Error.Disabled.Message");
		}
		else {	
			title = SingletonMono<LocalizationProxy>.instance.GetKey("Http.Error.Title");
			message = SingletonMono<LocalizationProxy>.instance.GetKey("Http.Error.NoData.Message");
		}

		DialogOk.InitParam initParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,//Vector2 _size
			title,//title
			message,//message
			new SimpleButtonBase.buttonCallBack(OnClickErrorDialogButton),//_buttonCallBackL or OK
			null,//button call back R
			"Normal"
		);

		DebugUtils.LogWarning(string.Format("download error:{0}", errorMessage));
		errorDialog = DialogOk.Create(gameObject, initParam);
		
		// Entering Error freezes the step machine until OnClickErrorDialogButton sets Finish.
		step = Step.Error;
	}

	/// <summary> エラーダイアログボタンクリック時処理 </summary>
	public void OnClickErrorDialogButton(object param) {
		nextSceneName = Torravan.SceneManager.SceneName.Title;
		step = Step.Finish;
		errorDialog.Close();
	}

	private void OnDialogClose(object param) {
		confirmDialog = null;
	}

	private void CheckStorageSize(int neededSize) {
		ProfilerUtility.BeginSample("SceneDownload::UpdateScene()  check storage size");
		ulong freeSize = TorravanNativePluginWrapper.GetFreeDiskSpace();
		ProfilerUtility.EndSample();
		// A neededSize of zero or less never opens the dialog.
		if (neededSize > (long)freeSize) {
			ShowNotEnoughStorageDialog();

			step = Step.Error;
		}
	}

	public void ShowNotEnoughStorageDialog() {
		notEnoughStorageDialog = SingletonMono<AssetBundleLoader>.instance.CreateNotEnoughStorageDialog(gameObject, OnCloseNotEnoughStorageDialog);
	}

	public bool IsWhileNotEoughStorageDialog() {
		return (notEnoughStorageDialog != null);
	}

	private void OnCloseNotEnoughStorageDialog(object param) {
		// The reference is cleared only in the close callback, so IsWhileNotEoughStorageDialog
		// stays true until the close completes.
		notEnoughStorageDialog.Close(delegate(object obj) { notEnoughStorageDialog = null; });
		// Only the storage check stops the download (Error); a dialog from a failed save only
		// pauses it until closed.
		if (step == Step.Error) {
			nextSceneName = Torravan.SceneManager.SceneName.Title;
			step = Step.Finish;
		}
	}

	private void OnClickConfirmDialog(object param) {
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)param;
		// Right grants cellular use; both buttons clear confirmDialog on close, so after Left,
		// CheckNetwork asks again on its next call.
		switch (pos) {
		case DialogBase.ButtonPosition.Right:
			confirmDialog.Close(OnDialogClose);
			isPermitCellular = true;
			break;
		case DialogBase.ButtonPosition.Left:
			confirmDialog.Close(OnDialogClose);
			break;
		}
	}

	public bool CheckNetwork() {
		ProfilerUtility.BeginSample("SceneDownload::CheckNetwork() reachability");
		NetworkReachability reachability = Application.internetReachability;
		ProfilerUtility.EndSample();
		// Off a carrier network no confirmation is needed, and any open confirmation is closed.
		if (reachability != NetworkReachability.ReachableViaCarrierDataNetwork) {
			if (confirmDialog != null) {
				confirmDialog.Close(OnDialogClose);
			}
			return true;
		}
		int totalSize = assetBundleSequence.totalSize + masterDataSequence.totalSize;
		int downloadedSize = assetBundleSequence.downloadedSize + masterDataSequence.downloadedSize;

		// Example: 30 MiB total with 5 MiB downloaded leaves 25 MiB, at least the limit, so
		// permission is required.
		if (totalSize - downloadedSize < CELLULAR_MAX_SIZE) {
			return true;
		}
		if (isPermitCellular) {
			return true;
		}

		// The dialog is created once, and false is returned until the player answers.
		if (confirmDialog == null) {
			DialogYesNo.InitParam initParam = DialogYesNo.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				SingletonMono<LocalizationProxy>.instance.GetKey("Download.CellularConfirm.Title"),
				SingletonMono<LocalizationProxy>.instance.GetKey("Download.CellularConfirm.Message").Replace(@"\n", "\n"),
				new SimpleButtonBase.buttonCallBack(OnClickConfirmDialog),
				null,
				null,
				null,
				"Normal"
			);
			confirmDialog = DialogYesNo.Create(gameObject, initParam);
		}
		return false;
	}

	private HttpResponseError OnPeekHttpMaintenanceFailed(HttpResponseError err) {
		// Replies without details are answered with null.
		if (string.IsNullOrEmpty(err.details)) {
			return null;
		}
		// Already in Error: the reply is marked IGNORE so no second handling starts.
		if (step == Step.Error) {
			err.handling = HttpResponseError.Handling.IGNORE;
			return err;
		}
		switch (err.type) {
		case "MAINTENANCE":
			// details holds the page URL shown in the maintenance webview; setting Error also
			// keeps UpdateScene from opening its generic error dialog.
			string link = err.details;
			SingletonMono<SceneDownload>.instance.ShowMaintenance(link);
			err.handling = HttpResponseError.Handling.IGNORE;
			// エラー後はフリーのWebView起こすので、Closeするための状態変更
			step = Step.Error;
			break;
		case "API_VERSION_INVALID":
			// Error is set, but the reply's handling is left as it came.
			step = Step.Error;
			break;
		}
		return err;
	}
}
