/*
 * Treats the Android back key as a request to quit. IsBackKey reports the key press unless a
 * tutorial is running outside the title screens, and BackToQuit then opens a confirmation dialog.
 * The static quitDialog field holds that dialog between calls, so a second press does not open
 * another. CheckEnable is a separate check that blocks back navigation while dialogs, menus,
 * drags, masks or scene transitions are active.
 */
using UnityEngine;
using Torravan;

public class DetectBackKey
{
    static DialogBase quitDialog = null;

    public static DialogBase QuitDialog
    {
        get
        {
            return quitDialog;
        }
    }

    /**
     * 終了ダイアログを閉じる
     */
    public static void CloseQuitDialog()
    {
        if (quitDialog != null)
        {
            quitDialog.Close();
            // Clearing the field lets the next CreateQuitDialog build a new dialog.
            quitDialog = null;
        }
    }

    public static void CreateQuitDialog()
    {
        // The null check stops repeated back presses from stacking dialogs.
        if (quitDialog == null)
        {
          
            NormalDialog.InitParam param = NormalDialog.InitParam.Create(
                DialogBase.ButtonType.Two,
                DialogBase.InitParam.defaultSize,
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.QuitTitle"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.QuitMessage"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.No"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes"),
                OnDialogButtonPressed
            );

            GameObject ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
            quitDialog = NormalDialog.Create(ui, param, false);


        }
    }

    public static void BackToQuit()
    {
        if (IsBackKey())
        {
            CreateQuitDialog();
        }
    }

    private static void OnDialogButtonPressed(object param)
    {
        // Only the button reported as "Right" quits the application; any other button closes the
        // dialog and clears the field.
        if (param.ToString() == "Right")
        {
            Debug.Log("DetectBackKey:BackToQuit");

            Application.Quit();

        }
        else
        {
            Debug.Log("NOT QUIT");

            quitDialog.Close();
            quitDialog = null;
        }
    }

    //バックキーによる戻る不可の設定
    public static bool CheckEnable()
    {
        // ダイアログ表示時は不可
        if (SingletonMono<NGUIDialogManager>.instance != null
            && SingletonMono<NGUIDialogManager>.instance.IsVisible())
        {
            return false;
        }
        // As with the dialog manager, each singleton check passes when that instance does not
        // exist, so an absent manager never blocks the key.
        if (SingletonMono<GlobalMenuDialog>.instance != null
            && SingletonMono<GlobalMenuDialog>.instance.IsVisible())
        {
            return false;
        }

        // ドラッグのキャンセル中なら不可
        if (NGUIDetectSwipe.IsMask())
        {
            return false;
        }

        if (!NGUIDragDropManager.CheckDraggable())
        {
            return false;
        }

        if (SingletonMono<CommMarkPanel>.instance != null
            && SingletonMono<CommMarkPanel>.instance.IsDisp())
        {
            return false;
        }

        if (SingletonMono<Menu.MenuCollisionMask>.instance != null 
            && SingletonMono<Menu.MenuCollisionMask>.instance.IsOn())
        {
            return false;
        }

        // 遷移中は不能
        if (SingletonMono<TransitionManager>.instance != null)
        {
            TransitionBase.Status sts = SingletonMono<TransitionManager>.instance.GetTransitionStatus();
            // Any transition status other than TransitionFinish blocks the back key.
            if (TransitionBase.Status.TransitionFinish != sts)
            {
                return false;
            }
        }

        return true;
    }

    //バックキーが押されたかどうか
    public static bool IsBackKey()
    {
        if (SingletonMono<TutorialProxy>.instance != null
            && SingletonMono<SceneManager>.instance.GetNowSceneName() != Torravan.SceneManager.SceneName.Title
            && SingletonMono<SceneManager>.instance.GetNowSceneName() != Torravan.SceneManager.SceneName.TitleOption
            && SingletonMono<TutorialProxy>.instance.IsInTutorial)
        {
            // During a tutorial the back key is ignored, except on the Title and TitleOption
            // scenes.
            return false;
        }
        

        // Unity reports the Android back button as Escape, and GetKeyDown is true only in the
        // frame the key is pressed.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
        Debug.Log("DetectBackKey:IsBackKey");
            return true;
        }

        return false;
    }
}
