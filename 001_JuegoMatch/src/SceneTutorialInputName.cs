/*
 * Runs the screen where the player types a user name, either during the tutorial or later when the
 * tutorial is already finished. InitScene picks the Tutorial or Option panel, wires the Ok button
 * and the input's change handler, and registers OnRequestComplete for TutorialProxy replies.
 * Pressing Ok runs local emoji and space-only checks, then an NG-word request; that reply goes to
 * CheckNGComplete, which opens either an error dialog or a two-button confirmation. Accepting
 * sends the name, and the change_username reply goes to OnSuccess, which chooses the next scene or
 * advances the tutorial. isFinish and nextSceneName, set by OnSuccess and OnClickBack, decide when
 * and where the scene leaves.
 */
using UnityEngine;
using Menu;
using Torravan;
using FOX3api;


public class SceneTutorialInputName : SceneTop<SceneTutorialInputName>
{
    // =========================================================================== //
    // 定数
    // =========================================================================== //
    private const int USERNAME_SIZE_MAX = 10;

    // =========================================================================== //
    // ローカル変数
    // =========================================================================== //
    private GameObject window;
    private string startName;
    private NormalDialog dialog;
    private UIInput inputName;
    private SimpleSpriteButton btnOk;
    private InfoWebViewDialog infoWebViewDialog;
    /// <summary>
    /// Stops OnDialogClosed from advancing the tutorial more than once in this scene.
    /// </summary>
    private bool isTutorialProgressed;
    /// <summary>
    /// Can be null. In that case the Ok button stays disabled until the player types a name.
    /// </summary>
    private string defaultName;

    // =========================================================================== //
    // function
    // =========================================================================== //
    protected override void InitScene()
    {
        window = SceneManager.instance.GetNowSceneUI().transform.FindChild("Window").gameObject;
        MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common01.png", true);

        // ロード中にランダム名を決めてしまうと表示中の名前と実際の名前が異なるので、仕様を修正
        defaultName = TutorialProxy.instance.RandomName();

        // A finished tutorial selects the Option panel, which adds a Back button. The tutorial
        // panel has only Ok.
        if (TutorialProxy.instance.IsTutorialFinished)
        {
            window.transform.FindChild("Option").gameObject.SetActive(true);
            btnOk = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(window.transform.FindChild("Option/Ok").gameObject, OnNextButtonPressed);
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(window.transform.FindChild("Option/Back").gameObject, OnClickBack);
        }
        else
        {
            window.transform.FindChild("Tutorial").gameObject.SetActive(true);
            btnOk = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(window.transform.FindChild("Tutorial/Ok").gameObject, OnNextButtonPressed);
        }

        inputName = window.transform.FindChild("Input").gameObject.GetComponent<UIInput>();

        // With no random name, the box shows a localized prompt instead, and empty input cannot be
        // submitted.
        if (defaultName == null)
        {
            inputName.defaultText = LocalizationProxy.instance.GetKey("Tutorial.InputName.InputBox");
            btnOk.SetEnable(false);
        }
        else
        {
            inputName.defaultText = defaultName;
        }
        // OnChangeName runs on every edit. It cleans characters and sets whether Ok is enabled.
        EventDelegate.Add(inputName.onChange, OnChangeName);

        // The NG-word check and the username change report back only through this callback, so it
        // must be set before Ok can send either request.
        TutorialProxy.instance.SetCompleteCallback(OnRequestComplete);

        MenuCollisionMask.instance.Off();

        isTutorialProgressed = false;
    }

    /// <summary>
    /// フェードイン終了後
    /// </summary>
    protected override void FinishedFadeInScene()
    {
        // チュートリアルを進める
        TutorialHelper.instance.ProgressTutorialIfTutorialMode(null, TutorialDelegate);
    }

    /// <summary>
    /// Only the TUTORIAL_FINISH_HOME_2 step does anything here. It opens a closable web view of the
    /// tutorial-end URL, and closing it runs OnInfoWebViewButton, then OnInfoClosed, which advances
    /// the tutorial.
    /// </summary>
    private void TutorialDelegate(TutorialProxy.TUTORIAL_STEP currentStep)
    {
        switch (currentStep)
        {
            case TutorialProxy.TUTORIAL_STEP.TUTORIAL_FINISH_HOME_2:
                var info = InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize
                    , LocalizationProxy.instance.GetKey("Tutorial.LastSceneTitle")
                    , LocalizationProxy.instance.GetKey("Common.Close")
                    , OnInfoWebViewButton
                    , TutorialProxy.instance.GetTutorialEndUrl()
                    , true
                    );
                infoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), info, 0);
            break;
        }
    }

    private void OnInfoWebViewButton(object param)
    {
        infoWebViewDialog.Close(OnInfoClosed);
    }
    
    private void OnInfoClosed(object param)
    {
        TutorialHelper.instance.ProgressTutorial();
    }

    /// <summary>
    /// เลื่อนฉาก
    /// </summary>
    private void OnNextButtonPressed(object param)
    {
        // OnChangeName disables Ok when the input is empty and defaultName is null. So this
        // fallback is only reached when a random name exists.
        if (string.IsNullOrEmpty(inputName.value))
        {
            inputName.value = defaultName;
        }

        // エモジチェック
        if (TutorialProxy.instance.HasEmoji(inputName.value))
        {
            ShowMessageDialog(LocalizationProxy.instance.GetKey("Tutorial.InputName.InvalidName"), true);
            return;
        }

        // スペースだけは許可しない
        if (TutorialProxy.instance.IsSpaceOnly(inputName.value))
        {
            ShowMessageDialog(LocalizationProxy.instance.GetKey("Tutorial.InputName.SpaceOnly"), true);
            return;
        }

        // NG名チェック
        TutorialProxy.instance.CheckNGWord(inputName.value);
    }

    private void CheckNGComplete(bool isSuccess, string text)
    {
        // isSuccess true with changed text means the server stripped a word. Only an unchanged
        // name leads to the confirmation dialog.
        if (isSuccess)
        {
            // 値が異なる場合NGワードが削除されたと判断しエラー出す
            if (text != inputName.value)
            {
                ShowMessageDialog(LocalizationProxy.instance.GetKey("Tutorial.InputName.InvalidName"), true);
            }
            else
            {
                // Two-button confirmation. OnConfirm decides whether the name is submitted.
                ShowMessageDialog(LocalizationProxy.instance.GetKey("Tutorial.InputName.NameConfirm", inputName.value), false);
            }
        }
        else
        {
            ShowMessageDialog(LocalizationProxy.instance.GetKey("Tutorial.InputName.InvalidName"), true);
        }
    }

    /// <summary>
    /// 文字入力おきたとき
    /// </summary>
    public void OnChangeName()
    {
        string name = inputName.value;

        // 文字列から入力において問題のある文字を変更する
        if (TutorialProxy.instance.ValidateChars(ref name))
        {
            // Written back only when ValidateChars reports a change. The local copy feeds the
            // length check either way.
            inputName.value = name;
        }

        // With defaultName "Taro" and empty input, Ok stays enabled. An 11-character name disables
        // it whatever defaultName is, because the limit is 10.
        if ((string.IsNullOrEmpty(name) && defaultName == null) || name.Length > USERNAME_SIZE_MAX)
        {
            btnOk.SetEnable(false);
        }
        else
        {
            btnOk.SetEnable(true);
        }
    }

    private void ShowMessageDialog(string message, bool isError)
    {
        string title = isError ? LocalizationProxy.instance.GetKey("Common.ErrorTitle") : LocalizationProxy.instance.GetKey("Tutorial.InputName.ConfirmTitle");
        // Errors get a single button. The confirmation gets No and Yes.
        DialogBase.ButtonType buttonType = isError ? DialogBase.ButtonType.One : DialogBase.ButtonType.Two;

        NormalDialog.InitParam info = NormalDialog.InitParam.Create(
            buttonType, DialogBase.InitParam.bigSize, title, message
            , LocalizationProxy.instance.GetKey("Common.No")
            , LocalizationProxy.instance.GetKey("Common.Ok")
            , LocalizationProxy.instance.GetKey("Common.Yes")
            , OnConfirm
            );

        if (isError)
        {
            // Replacing the callback means closing an error dialog never reaches OnConfirm, so no
            // name is sent.
            info.callback = OnErrorDialogClosed;
        }

        dialog = NormalDialog.Create(gameObject, info);
    }

    private void OnErrorDialogClosed(object param)
    {
        DialogBase.CurrentClose();
    }

    private void OnConfirm(object param)
    {
        // Only the "Right" button submits the name. Its change_username reply later reaches
        // OnSuccess, while the dialog closes in both cases.
        if (param.ToString() == "Right")
        {
            TutorialProxy.instance.SetUsername(inputName.value);
        }
        dialog.Close();
    }

    private void OnSuccess()
    {
        // After the tutorial, the scene returns to HomeOption unless Home is already the target.
        // At the TUTORIAL_INPUT_NAME_3 step it targets Home and advances the tutorial without
        // setting isFinish.
        if (TutorialProxy.instance.IsTutorialFinished && nextSceneName != SceneManager.SceneName.Home)
        {
            isFinish = true;
            nextSceneName = SceneManager.SceneName.HomeOption;
        }
        else if (TutorialProxy.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.TUTORIAL_INPUT_NAME_3)
        {
            nextSceneName = SceneManager.SceneName.Home;
            TutorialHelper.instance.ProgressTutorialIfTutorialMode();
        }
        else
        {
            // With no dialog open, the step proceeds at once. Otherwise it waits for the dialog to
            // finish closing.
            if (dialog == null)
            {
                OnDialogClosed(null);
            }
            else
            {
                dialog.Close(OnDialogClosed);
            }
        }
    }

    private void OnDialogClosed(object param)
    {
        if (isTutorialProgressed)
        {
            return;
        }

        isTutorialProgressed = true;

        TutorialHelper.instance.ProgressTutorialIfTutorialMode();
    }

    private void OnRequestComplete(HttpCommand command, object result)
    {
        switch (command)
        {
            case HttpCommand.check_ngword:
                // The check_ngword reply is read as a CheckOutDto carrying the ok flag and the
                // filtered text.
                var checkOut = result as CheckOutDto;
                CheckNGComplete(checkOut.ok, checkOut.text);
                break;
            case HttpCommand.change_username:
                OnSuccess();
                break;
        }
    }

    /// <summary>
    /// 戻るボタンが押された
    /// </summary>
    private void OnClickBack(object param)
    {
        // Leaves to the previous scene without changing the name.
        isFinish = true;
        nextSceneName = SceneManager.instance.GetPrevSceneName();
    }

    protected override bool UpdateScene()
    {
        return isFinish;
    }

    protected override void FinishScene()
    {
        // Goes to whatever nextSceneName was set by OnSuccess or OnClickBack.
        SceneManager.instance.ChangeScene(nextSceneName, true);
    }

}
