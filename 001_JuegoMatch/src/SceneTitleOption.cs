/*
 * Runs the title options screen and a reusable cache-clearing flow. ClearCacheSeqence is a plain
 * class with no Unity lifecycle of its own, so the scene creates it in InitScene, calls its Update
 * every frame from UpdateScene and forwards OnApplicationQuit to it. The clear sequence goes from
 * a Yes/No confirm dialog to a waiting dialog whose OK is disabled, while a background thread
 * clears the cache. When the thread ends, Update re-enables OK and changes the message. The scene
 * also shows the game id when one exists, and handles back navigation and the support-mail button.
 */
using UnityEngine;
using System;
using System.Threading;
using Torravan;

/// <summary>
/// Holds the dialog and thread references that make up one cache-clear run. A non-null
/// confirmDialog means the confirm step is open, and a non-null thread means clearing is still
/// running.
/// </summary>
public class ClearCacheSeqence
{
    private DialogYesNo confirmDialog;
    private DialogOk waitClearDialog;
    private Thread thread;
    private GameObject gameObject;
    /// <summary>
    /// Optional action run after the finished wait dialog closes. It may be null.
    /// </summary>
    private Action onClearCache;

    public ClearCacheSeqence(GameObject gameObject, Action onClearCache = null)
    {
        this.gameObject = gameObject;
        this.onClearCache = onClearCache;
    }

    /// <summary>
    /// Aborts a clear thread that is still running so it does not outlive the application. It does
    /// nothing when no clear is in progress.
    /// </summary>
    public void OnApplicationQuit()
    {
        if(thread == null) return;
        thread.Abort();
    }

    public void Start() 
    {
        // Returns early while a confirm dialog is already open, so repeated clicks don't stack
        // dialogs.
        if(confirmDialog != null) return;

        // confirm dialog
        DialogYesNo.InitParam dialogParam = DialogYesNo.InitParam.Create(
             DialogBase.InitParam.defaultSize,
             LocalizationProxy.instance.GetKey("Option.CacheClearConfirm.Title"),
             LocalizationProxy.instance.GetKey("Option.CacheClearConfirm.Message").Replace(@"\n", "\n"),
             new SimpleButtonBase.buttonCallBack(OnClickConfirmDialog),
             null,
             null,
             null,
             "Normal",
             null
		);
        confirmDialog = DialogYesNo.Create(gameObject, dialogParam);
    }

    /// <summary>
    /// Must be called every frame. It polls the worker thread so that the follow-up work runs on
    /// the main thread.
    /// </summary>
    public void Update()
    {
        // wait for thread done
        if(thread != null && !thread.IsAlive)
        {
           // The version data is reloaded after the cache is gone. Setting thread to null makes
           // this block run only once for each clear.
           VersionData.GetInstance().Reload();
           thread = null;
           UpdateWaitClearDialogMessage();
        }
    }

    private void OnClickConfirmDialog(object param) 
    {
        // The click handler receives the button position boxed as an int. Right confirms and Left
        // cancels.
        switch ((DialogBase.ButtonPosition)((int)param)) 
        {
            case DialogBase.ButtonPosition.Right:
                confirmDialog.Close(new SimpleButtonBase.buttonCallBack(OnConfirmDialogClose));// Set seq.confirmDialog = null

                // create waitDialog
                DialogOk.InitParam dialogOkParam = DialogOk.InitParam.Create
                (
                    DialogBase.InitParam.defaultSize,
                    LocalizationProxy.instance.GetKey("Option.CacheClearStatus.Title"),
                    LocalizationProxy.instance.GetKey("Option.CacheClearStatus.Message.Waiting"),
                    new SimpleButtonBase.buttonCallBack(OnClickWaitClearDialog),
                    null,
                    "Normal",
                    null
                );
                waitClearDialog = DialogOk.Create(gameObject, dialogOkParam);
                waitClearDialog.SetEnabled(DialogBase.ButtonPosition.Center, false);//disable ok button before cache is cleared

                // Asset downloads are cancelled before clearing starts, so no download writes into
                // the cache while it is being deleted.
                AssetBundleLoader.instance.CancelDownload();
                thread = FileUtils.ClearCacheAsync();
                break;
            case DialogBase.ButtonPosition.Left:
                confirmDialog.Close(new SimpleButtonBase.buttonCallBack(OnConfirmDialogClose));// Set seq.confirmDialog = null
                break;
        }
    }

    /// <summary>
    /// Runs only after the thread has ended. It enables OK and replaces the waiting message with
    /// the finished text. If the label is missing, only the button changes.
    /// </summary>
    private void UpdateWaitClearDialogMessage()
    {
        waitClearDialog.SetEnabled(DialogBase.ButtonPosition.Center, true);//enable ok button

        Transform messageTrans = waitClearDialog.GetDialogUI().transform.FindChild("Dialog/Message");
        if(messageTrans != null)
        {
            UILabel label = messageTrans.GetComponent<UILabel>();
            if(label != null)
            {
                string text = LocalizationProxy.instance.GetKey("Option.CacheClearStatus.Message.Finished");
                label.SetLineEndWrapText(text);
            }
        }
    }

    private void OnConfirmDialogClose(object param)
    {
        confirmDialog = null;
    }

    /// <summary>
    /// The reference is cleared before the callback runs, so a new wait dialog can be created
    /// later. SceneTitleOption passes no callback, so nothing runs here for that scene.
    /// </summary>
    private void OnWaitClearDialogClose(object param)
    {
        waitClearDialog = null;

        if(onClearCache != null)
        {
            onClearCache();
        }
    }

    private void OnClickWaitClearDialog(object param)
    {
        waitClearDialog.Close(new SimpleButtonBase.buttonCallBack(OnWaitClearDialogClose));
    }
}

public class SceneTitleOption : SceneTop<SceneTitleOption>
{
    private enum Step
    {
        Init,
        Wait,
        End
    }

    private Step step;
    private ClearCacheSeqence clearCacheSequence;
    private bool hasClientId;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

    public void OnApplicationQuit()
    {
        clearCacheSequence.OnApplicationQuit();
    }

	protected override void InitScene()
	{
        // A new sequence is created for each scene entry, with no completion callback.
        clearCacheSequence = new ClearCacheSeqence(gameObject);

        Menu.MenuBG.instance.ShowBackground("Texture/Title_BG.png", true);

        GameObject sceneUi = SceneManager.instance.GetNowSceneUI();


        // When there is no clientId, the whole Header is hidden instead of showing an empty
        // GameId.
        hasClientId = !string.IsNullOrEmpty(UserData.instance.clientId);
        if (hasClientId)
        {
            sceneUi.transform.FindChild("plate01/PlateB/Header/GameId").gameObject.GetComponent<UILabel>().text = GameWork.instance.GetClientIdWithPrefix();
        }
        else
        {
            sceneUi.transform.FindChild("plate01/PlateB/Header").gameObject.SetActive(false);
        }

        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(sceneUi.transform.FindChild("ButtonBack").gameObject, new SimpleButtonBase.buttonCallBack(OnClickBack), null);
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(sceneUi.transform.FindChild("plate01/ButtonClearCache").gameObject, new SimpleButtonBase.buttonCallBack(delegate(object param)
        {
            clearCacheSequence.Start();
        }), null);
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(sceneUi.transform.FindChild("plate02/Group 3/ButtonLaunchMailer").gameObject, new SimpleButtonBase.buttonCallBack(OnClickLaunchMailer), null);

        InitSound();
	}

    private void InitSound()
    {

    }

	/// <summary>
	/// The cache sequence is ticked before the back-key check, so the thread poll runs even on the
	/// frame that leaves the scene.
	/// </summary>
	protected override bool UpdateScene()
	{
        clearCacheSequence.Update();
        
		if (DetectBackKey.IsBackKey())
		{
			// The hardware back key plays the Decide sound and then takes the same path as the
			// Back button.
			SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
			OnClickBack(null);
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}

	private void OnClickBack(object param)
	{
        // Ignores repeated back presses once finishing has started, so the transition is not
        // requested twice.
        if(isFinish) return;
        
		isFinish = true;
		nextSceneName = SceneManager.SceneName.Title;
		TransitionManager.instance.SetBackToPrevScene();
	}

    private void OnClickLaunchMailer(object param)
	{
        string address = LocalizationProxy.instance.GetKey(@"Option.Support.Email.Address");
        string mailTitle = LocalizationProxy.instance.GetKey(@"Option.Support.Email.Title");

        // Chooses a mail body template that does or does not refer to the client id, to match
        // hasClientId.
        string commonBodyKey = hasClientId ? @"Option.Support.Email.Body" : @"Option.Support.Email.BodyNoClientId";
        string bodyTemplate = MessageVariable.Convert(LocalizationProxy.instance.GetKey(commonBodyKey));
        SocialProxy.instance.SendMail(address, mailTitle, bodyTemplate);
	}
}
