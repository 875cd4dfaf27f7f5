/*
 * Shows a one-button text-entry dialog and checks the entered text before handing it to the
 * caller. Create closes any open global menu dialog, attaches or reuses this component, and then
 * Init builds the prefab dialog. Init also sets the input's character limit and puts the current
 * name in as the input's default text. When OK is pressed, empty or unchanged text just closes the
 * dialog. Emoji or space-only text opens an error dialog instead. Any other text goes to the
 * caller's callback, and then the dialog closes.
 */
using UnityEngine;

public class DialogInput : DialogBase
{
	private UIInput inputDeckName;
	Torravan.SimpleButtonBase.buttonCallBack buttonCallback;
	private string defaultName = string.Empty;

    public class InitParam : DialogBase.InitParam
    {
	public static InitParam Create()
        {
	    InitParam param = new InitParam();
            param.customPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/DialogInput.prefab");
            param.buttonType = DialogBase.ButtonType.One;
            param.buttonCenter = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");

            return param;
        }
    }
	
	/// <summary>
	/// maxInputLimit becomes the input's characterLimit. currentDeckName is both the input's
	/// default text and the value that counts as "no change".
	/// </summary>
	public struct Options
	{
		public Torravan.SimpleButtonBase.buttonCallBack buttonPressed;
		public int maxInputLimit;
		public string currentDeckName;
	}

	public static DialogInput Create(GameObject go, DialogInput.Options options)
	{
		GlobalMenuDialog.CloseCurrent();
		DialogInput dialog = Torravan.GameObjectHelper.TryAddComponent<DialogInput>(go);
		dialog.Init(options);

		return dialog;
	}

	void Init( Options options )
	{
		InitParam param = InitParam.Create();
		param.callback = OkButtonCallback;

		Init(param);

		defaultName = options.currentDeckName;

		// The prefab needs a Dialog/Input child that has a UIInput. If that child is missing,
		// FindChild returns null and this line throws.
		inputDeckName = dialog.transform.FindChild("Dialog/Input").GetComponent<UIInput>();
		inputDeckName.characterLimit = options.maxInputLimit;
		inputDeckName.defaultText = defaultName;

		buttonCallback = options.buttonPressed; 
	}

	private void OkButtonCallback(object param)
	{
		// Empty text, or text equal to the current name, is treated as a cancel, so buttonCallback
		// is not called.
		if (string.IsNullOrEmpty(inputDeckName.value) || inputDeckName.value == defaultName)
		{
		    DialogBase.CurrentClose();
            return;
        }

        // The emoji check runs before the space-only check. A failure in either one opens an error
        // dialog and returns without closing this dialog, so the input stays editable.
        if (Torravan.SingletonMono<TutorialProxy>.instance.HasEmoji(inputDeckName.value))
        {
            ShowMessageDialog(Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Tutorial.InputName.InvalidName"));
            return;
        }

		if ( Torravan.SingletonMono<TutorialProxy>.instance.IsSpaceOnly( inputDeckName.value ) )
		{
			ShowMessageDialog( Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Tutorial.InputName.SpaceOnly" ) );
			return;
		}

		if ( buttonCallback != null )
		{
		    buttonCallback(inputDeckName.value);
		}

		DialogBase.CurrentClose();
	}

	private void ShowMessageDialog(string message)
	{
	    var title = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle");
	    var buttons = DialogBase.ButtonType.One;

	    // All three button labels are passed in, but ButtonType.One means only one button is
	    // shown. Closing it runs OnErrorDialogClosed.
	    NormalDialog.Create(gameObject, NormalDialog.InitParam.Create(
	        buttons,
	        DialogBase.InitParam.bigSize,
	        title,
	        message,
	        Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.No"),
	        Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
	        Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes"), OnErrorDialogClosed));
	}

	private void OnErrorDialogClosed(object param)
	{
		DialogBase.CurrentClose();
	}
}
