/*
 * Holds a scene until every pending asset bundle download has finished, then asks the match proxy
 * to start a match and ends the scene when that request succeeds. InitScene records the remaining
 * download size as the full mark for the progress bar and label. It also shows a
 * not-enough-storage dialog when that size exceeds free disk space. UpdateScene runs each frame,
 * sends the match request once the remaining count reaches zero, and returns isFinish, which
 * OnStartRequestComplete sets. FinishScene restores the screen sleep setting and changes to the
 * JuegoMatch scene.
 */
using UnityEngine;
using Torravan;

public class SceneDownloadBeforeMatch : Torravan.SceneTop<SceneDownloadBeforeMatch>
{
	/// <summary>
	/// Set once the match request has been sent, so StartMatch runs a single time even though
	/// UpdateScene keeps polling.
	/// </summary>
	private bool started;
	private int initialRemainingSize;
	private UILabel messageLabel;
	private UILabel labelDownloadInfo;
	private UISlider progresBar;
	private DialogBase dialog;

	protected override void InitScene()
	{
		// Keeps the screen awake while data downloads; FinishScene puts the system setting back.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		initialRemainingSize = SingletonMono<AssetBundleLoader>.instance.GetSizeDownloadRemaining();
		
		var parent = SingletonMono <Torravan.SceneManager>.instance.GetNowSceneUI().transform;
		var loadingUI = parent.FindChild("loading").gameObject;
		progresBar = loadingUI.GetComponent<UISlider>();
		var message = parent.FindChild("Message").gameObject;
		messageLabel = message.GetComponent<UILabel>();
		messageLabel.text = LocalizationProxy.instance.GetKey("Download.DownloadingData");
		var body = parent.FindChild("Label").gameObject;
		labelDownloadInfo = body.GetComponent<UILabel>();
		labelDownloadInfo.text = null;

		AssetBundleLoader.instance.NotifyUserOnErrorForBackGroundItems = true;

		ulong availableStorage = TorravanNativePluginWrapper.GetFreeDiskSpace();
		// Cast to ulong to compare with the free-space value. When space is short, background
		// downloading is switched off until the dialog button sets nextSceneName to Title and
		// turns it back on.
		if ((ulong)initialRemainingSize > availableStorage)
		{
			Debug.LogWarning("storage size short. " + initialRemainingSize + " > " + availableStorage);

			dialog = AssetBundleLoader.instance.CreateNotEnoughStorageDialog(
				gameObject
				, OnClickDialogButton);

			CommMarkPanel.instance.SetDisp(false);
			AssetBundleLoader.instance.EnableBackGroundDownload(false);
		}
	}

	protected override bool UpdateScene()
	{
		int remainingCount = 0;
		if (!started)
		{
			remainingCount = SingletonMono<AssetBundleLoader>.instance.GetNumDownloadRemaining();
			if (remainingCount == 0)
			{
				started = true;
				StartMatch();
			}
		}

		// A zero starting size would divide by zero below, so the bar is shown full instead.
		if (initialRemainingSize == 0)
		{
			progresBar.value = 1f;
			labelDownloadInfo.text = string.Empty;
		}
		else
		{
			int remainingSize = SingletonMono<AssetBundleLoader>.instance.GetSizeDownloadRemaining();
			// Bytes fetched since the scene began. Example: 10485760 at start and 5242880 left
			// gives 5242880, a bar value of 0.5 and label values 5.00 and 10.00, since 1048576
			// bytes make one MiB.
			int dl = (int)(initialRemainingSize - remainingSize);
			progresBar.value = (float)dl / (float)initialRemainingSize;
			labelDownloadInfo.text = LocalizationProxy.instance.GetKey("Download.ProgressComplete", new string[]{(dl / 1048576.0f).ToString("f2"),
				(initialRemainingSize / 1048576.0f).ToString("f2")});
		}

		return isFinish;		
	}

	protected override void FinishScene()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Torravan.SingletonMono<Torravan.SceneManager>.instance.ChangeScene(Torravan.SceneManager.SceneName.JuegoMatch, true);
		AssetBundleLoader.instance.NotifyUserOnErrorForBackGroundItems = false;
	}

	private void StartMatch()
	{
		SingletonMono<MatchProxy>.instance.SetCompleteCallback(OnStartRequestComplete);
		SingletonMono<MatchProxy>.instance.SetFailedCallback(MatchStartOnHttpFailed);
		MatchProxy.instance.StartMatch(false);
	}

	private void OnStartRequestComplete(HttpCommand command, object result)
	{
		GameHome.MatchSetting.FallbackStadiumInfo();
		isFinish = true;
	}

	private void MatchStartOnHttpFailed(object param)
	{
		HttpResponseError error = (HttpResponseError)param;
		GameHome.MatchSetting.ShowMatchProxyErrorDialog(error);
	}

	public void OnClickDialogButton(object param)
	{
		nextSceneName = Torravan.SceneManager.SceneName.Title;

		dialog.Close();
		AssetBundleLoader.instance.EnableBackGroundDownload(true);
	}
}
