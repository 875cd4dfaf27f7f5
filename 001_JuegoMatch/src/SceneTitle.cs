/*
 * Runs the title screen as a per-frame step machine that waits for button input. InitScene builds
 * the UI, binds the buttons and clears any leftover training manager. The Start and Restore
 * buttons only record where to go next (nextStep) and switch to CheckNimble. UpdateScene waits
 * there until NimbleInformationProxy is valid, with a network check and a 10-second timeout, and
 * then moves to the recorded step. Error dialogs park the machine in NimbleError until OK returns
 * it to Idle. The Option button sets isFinish directly and skips the Nimble check.
 */
using UnityEngine;
using System;
using Torravan;

public class SceneTitle : SceneTop<SceneTitle>
{
    /// <summary>
    /// Seconds that WaitNimble allows before it shows the timeout dialog; it is counted down by
    /// frame time.
    /// </summary>
    private const float NIMBLE_TIMEOUT = 10.0f;
    private Step step;
    /// <summary>
    /// Step that CheckNimble or WaitNimble switches to once Nimble info is valid. It is set by the
    /// button handlers to Start or Restore.
    /// </summary>
    private Step nextStep;
    private float nimbleTimeout;

	protected override void InitScene() 
    {
        GameObject nowSceneUI = SceneManager.instance.GetNowSceneUI();

        step = Step.Init;
        // Tears down a training manager that is still alive from an earlier scene before the title
        // takes over.
        if (TrainingJuegoSceneManager.instance != null)
        {
            TrainingJuegoSceneManager.Destroy();
        }

        nowSceneUI.transform.FindChild("buildNumber").gameObject.GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Home.OtherMenu.Help.Version", new string[]
		{
			"1.7.1"
		});
        // The 2x2 size is only a placeholder, because LoadImage replaces it with the decoded image
        // size. Passing true marks the texture non-readable after upload.
        Texture2D texture2D = new Texture2D(2, 2);
        TextAsset textAsset = Resources.Load<TextAsset>("Texture/Title/Title_BG_png");
        texture2D.LoadImage(textAsset.bytes, true);
        nowSceneUI.transform.FindChild("MoveBg").gameObject.GetComponent<UITexture>().mainTexture = texture2D;

		// Builds the path Texture/Logo/<current language>/StartUpLogo, so each language has its
		// own logo asset.
		Texture2D mainTexture = Resources.Load<Texture2D>(string.Format("{0}/{1}/StartUpLogo", "Texture/Logo", LocalizationProxy.instance.CurrentLanguage));
        nowSceneUI.transform.FindChild("logo01").gameObject.GetComponent<UITexture>().mainTexture = mainTexture;

        // Buttons
        GameObject gameObject = nowSceneUI.transform.FindChild("ButtonStart").gameObject;
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(gameObject, new SimpleButtonBase.buttonCallBack(OnClickStart), null);

        gameObject = nowSceneUI.transform.FindChild("ButtonOption").gameObject;
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(gameObject, new SimpleButtonBase.buttonCallBack(OnClickOption), null);

        // The Restore button is shown only when the user has no clientId yet, and it is hidden
        // otherwise.
        if (UserData.instance.clientId == null)
            InitRestoreButton();
        else
            FreeRestoreButton();

		SceneHome.nowPage = GameHome.Page.Home;

        ClientLogManager.Create();
        ClientLogManager.instance.SendLog(ClientLogManager.CAT_SCREEN, SceneManager.instance.GetNowSceneName().ToString());
	}

	protected override void FinishedFadeInScene()
	{
        CommMarkPanel.instance.SetDispForceOff(false);
		Menu.MenuCollisionMask.instance.Off();
	}

	protected override bool UpdateScene()
	{
		switch (step)
		{
		    // Init holds for exactly one frame before the machine accepts input in Idle.
		    case Step.Init:
			    step = Step.Idle;
			    break;

    		case Step.Idle:
                DetectBackKey.BackToQuit();
			    break;

            // This is the first frame after a Start or Restore click. If Nimble info is already
            // valid, the machine jumps straight to nextStep and no spinner is shown.
            case Step.CheckNimble:
                if (NimbleInformationProxy.IsValid())
                {
                    step = nextStep;
                }
                else if (HttpSendRequest.IsNetworkNotReachable())
                {
                    ShowErrorDialog("Http.Error.Title.NETWORK_DISABLED", "Http.Error.Disabled.Message");
                    step = Step.NimbleError;
                }
                else
                {
                    CommMarkPanel.instance.SetDisp(true);
                    step = Step.WaitNimble;
                    // The timer is reset on each entry, so every click gets a full 10 seconds.
                    nimbleTimeout = NIMBLE_TIMEOUT;
                }
                break;

            case Step.WaitNimble:
                if (NimbleInformationProxy.IsValid())
                {
                    CommMarkPanel.instance.SetDisp(false);
                    step = nextStep;
                }
                else
                {
                    // At 60 fps each frame subtracts about 0.0167, so roughly 600 frames pass
                    // before the timeout branch runs.
                    nimbleTimeout -= Time.deltaTime;
                    if (nimbleTimeout < 0.0f)
                    {
                        CommMarkPanel.instance.SetDisp(false);
                        ShowErrorDialog("Http.Error.Title.TIMEOUT", "Http.Error.Timeout.Message");
                        step = Step.NimbleError;
                    }
                }
                break;

            // Restore() is called once and the machine then parks in WaitRestore. Only
            // OnRestoreCallback moves it back to Idle.
            case Step.Restore:
                Restore();
                step = Step.WaitRestore;
                break;

            // The next scene comes from MenuFlow rather than a fixed name. Moving to End stops
            // this branch from repeating on later frames.
            case Step.Start:
                isFinish = true;
                nextSceneName = MenuFlow.GetNextScene(SceneManager.SceneName.Title);
                HomeProxy.instance.CallManifest();
                step = Step.End;
                break;

            // NimbleError, WaitRestore and End do nothing here; they are left only by callbacks or
            // by the scene finishing.
            case Step.NimbleError:
                break;

            case Step.WaitRestore:
                break;

            case Step.End:
                break;
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}

    private void InitRestoreButton()
    {
        GameObject nowSceneUI = SceneManager.instance.GetNowSceneUI();

        GameObject gameObject = nowSceneUI.transform.FindChild("ButtonRestore").gameObject;
        gameObject.SetActive(true);
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(gameObject, new SimpleButtonBase.buttonCallBack(OnClickRestore), null);
    }

    private void FreeRestoreButton()
    {
        GameObject nowSceneUI = SceneManager.instance.GetNowSceneUI();

        GameObject gameObject = nowSceneUI.transform.FindChild("ButtonRestore").gameObject;
        gameObject.SetActive(false);
    }

    private void OnClickStart(object param)
    {
        // Start checks the network before it enters CheckNimble. Restore has no such check and
        // relies on the one inside CheckNimble.
        if (HttpSendRequest.IsNetworkNotReachable())
        {
            ShowErrorDialog("Http.Error.Title.NETWORK_DISABLED", "Http.Error.Disabled.Message");
            return;
        }
        nextStep = Step.Start;
        step = Step.CheckNimble;
    }

    private void OnClickOption(object param)
	{
		isFinish = true;
		nextSceneName = SceneManager.SceneName.TitleOption;
	}

    private void OnClickRestore(object param)
    {
        nextStep = Step.Restore;
        step = Step.CheckNimble;
    }

    private void Restore()
    {
        AccountManager accountManager = AccountManager.Create(base.gameObject, new AccountManager.AccountCallback(OnRestoreCallback));
        accountManager.Restore();
    }

    /// <summary>
    /// The Restore button is hidden whatever the callback reports, and the machine returns to Idle
    /// so the buttons work again.
    /// </summary>
    private void OnRestoreCallback(object param)
    {
        step = Step.Idle;
        FreeRestoreButton();
    }

    private void ShowErrorDialog(string title_key, string message_key)
    {
        DialogOk.InitParam param = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, LocalizationProxy.instance.GetKey(title_key), LocalizationProxy.instance.GetKey(message_key), new SimpleButtonBase.buttonCallBack(OnClickDialogOk), null, "Normal", null);
        DialogOk.Create(gameObject, param);
    }

    /// <summary>
    /// This is the only way out of NimbleError. Closing the dialog puts the machine back in Idle.
    /// </summary>
    private void OnClickDialogOk(object param)
    {
        DialogBase.CurrentClose();
        step = Step.Idle;
    }

    private enum Step
    {
        Init,
        Idle,
        CheckNimble,
        WaitNimble,
        NimbleError,
        Restore,
        Start,
        WaitRestore,
        End
    }
}
