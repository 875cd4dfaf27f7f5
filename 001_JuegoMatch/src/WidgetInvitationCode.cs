/*
 * Invitation-code widget added to a table. It shows the player's own prefixed ID with a copy
 * button, an input for a friend's ID with a submit button, and optional social-share buttons.
 * Create loads the prefab, parents it, and calls Init, which wires the children and picks the
 * small or large panel layout. Input changes enable the submit button only when text is present.
 * Submit strips ID prefixes and refuses the player's own ID before passing the friend ID to the
 * callback.
 */
using System;

using UnityEngine;
using Torravan;

// InvitationCodeWidget
public class WidgetInvitationCode : MonoBehaviour
{
	public class InitParam
	{
		public string title;
		public string message;
		public OnSubmitCallback callback;
		public bool isEnableSNS;

		public static InitParam Create(string title, string message, OnSubmitCallback callback, bool isEnableSNS = true){
			return new InitParam(){title = title, message = message, callback = callback, isEnableSNS = isEnableSNS};
		}
	}

	public delegate void OnSubmitCallback(string id);
	/// <summary>
	/// PlayerPrefs key for the stored age. It is read as 0 when missing, and Init treats 0 as
	/// allowed.
	/// </summary>
	public const  string AGE_KEY = "age";

	// ======================================================================
	// variables

	// コールバック
	private OnSubmitCallback callback;

	// ダイアログ
	private DialogBase dialog;

	private string titleText;
	private UIInput inputFriendID;
	private SimpleSpriteButton btnSubmit;
	private SocialProxy.ShareService service;
	/// <summary>
	/// Set back to false by Init, so the next Update disables the submit button once.
	/// </summary>
	private bool initialized = false;
	private UIInput input;
	/// <summary>
	/// Layout objects assigned in the inspector. Init destroys either the small panel or the large
	/// panel together with the share section.
	/// </summary>
	public	GameObject panelBigL;
	public	GameObject panelBigS;
	public	GameObject newFriendSNS;

	// ======================================================================
	// public methods

	// 作成
	public static WidgetInvitationCode Create(GameObject goTable, InitParam initParam)
	{
		// インスタンス生成
		var original = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHomeSerialCode/WidgetInvitationCode.prefab");
		var go = NGUITools.AddChild(goTable, original);

		// データのセットアップ
		var widget = go.GetComponent<WidgetInvitationCode>();
		widget.Init(initParam);

		return widget;
	}

    // 初期化
    public void Init(InitParam initParam)
    {
        callback = initParam.callback;

		initialized = false;

		{
			var child = gameObject.transform.FindChild("base/textLayer").gameObject;
			// The title is also kept in titleText for the same-ID error dialog.
			child.GetComponent<UILabel>().text = titleText = initParam.title;
		}

		{
			var child = gameObject.transform.FindChild("frame/friendID/textLayer").gameObject;
			child.GetComponent<UILabel>().text = initParam.message;
		}

		{
			var child = gameObject.transform.FindChild("frame/myID/InputBox/Label").gameObject;
			child.GetComponent<UILabel>().text = GameWork.instance.GetClientIdWithPrefix();
		}

		{
			var child = gameObject.transform.FindChild("frame/friendID/InputBox").gameObject;
			inputFriendID = child.GetComponent<UIInput>();
			inputFriendID.defaultText = LocalizationProxy.instance.GetKey("Home.OtherMenu.SerialCode.TapToInput");
			// OnChangeText runs on each edit, cleaning the text and toggling the submit button.
			EventDelegate.Add(inputFriendID.onChange, OnChangeText);
		}
		{
			var child = gameObject.transform.FindChild("frame/friendID/BtnSubmit").gameObject;
			btnSubmit = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(child, OnClickSubmit);
		}

		{
			var child = gameObject.transform.FindChild("frame/myID/BtnCopy").gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(child, OnClickCopy);
		}

		int age = PlayerPrefs.GetInt( AGE_KEY, 0);
		// Sharing stays on only if the caller allowed it and the stored age is 0 or at least 13.
		// For example, age 10 turns it off, and age 0 or 20 leaves it as passed.
		initParam.isEnableSNS &= ( age == 0 || age >= 13 );
		// Share buttons pass their service to OnClickShare as the click parameter.
		if( initParam.isEnableSNS ){
			Destroy(panelBigS);
			{
				// Facebook
				var child = gameObject.transform.FindChild("frame/new_friend_sns/text_base/BtnSNS01").gameObject;
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(child, OnClickShare, SocialProxy.ShareService.Facebook);
			}
			{
				// Twitter
				var child = gameObject.transform.FindChild("frame/new_friend_sns/text_base/BtnSNS02").gameObject;
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(child, OnClickShare, SocialProxy.ShareService.Twitter);
			}
			{
				// LINE
				var child = gameObject.transform.FindChild("frame/new_friend_sns/text_base/BtnSNS03").gameObject;
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(child, OnClickShare, SocialProxy.ShareService.LINE);
			}
		}else{
			DestroyImmediate(panelBigL);
			DestroyImmediate(newFriendSNS);
		}
	
	}

	// ボタン押下
	public void OnClickSubmit(System.Object param)
	{
		string myId, friendId;
		{
			var child = gameObject.transform.FindChild("frame/myID/InputBox/Label").gameObject;
			// Both IDs are compared with prefixes removed, so a prefixed and an unprefixed form of
			// the same ID still match.
			myId = GameWork.RemoveUserIdPrefix(child.GetComponent<UILabel>().text);
		}
		{
			var child = gameObject.transform.FindChild("frame/friendID/InputBox/Label").gameObject;
			friendId = GameWork.RemoveUserIdPrefix(child.GetComponent<UILabel>().text);
		}

		// Case-insensitive match. Entering one's own ID shows an error and never calls the
		// callback.
		if (string.Compare(myId, friendId, true) == 0)
		{
			// エラーメッセージ
			DialogOk.InitParam info = DialogOk.InitParam.Create(
                DialogBase.InitParam.defaultSize,
                titleText,
                LocalizationProxy.instance.GetKey("FriendSearchDialog.MessageYourID"),
                OnClickDialogOk,
                null);
            dialog = DialogOk.Create(gameObject, info);

			return;
		}

		if (callback != null)
		{
			callback(friendId);
		}
	}

	// テキスト変更
	public void OnChangeText()
	{
		var text = inputFriendID.value;
		// If the validator rewrites the text, the cleaned value is written back to the input.
		// Submit is enabled only when non-empty text remains.
		if (SingletonMono<TutorialProxy>.instance.ValidateCharsANK(ref text))
		{
			inputFriendID.value = text;
		}
		btnSubmit.SetEnable(!string.IsNullOrEmpty(text), false, false);
	}

	public void OnClickCopy(System.Object param){
		PasteBoard.Paste(GameWork.instance.GetClientIdWithPrefix());
		DialogOk.InitParam info = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Dialog.Copy.Title"), 
			LocalizationProxy.instance.GetKey("Home.OtherMenu.InvitationCode.Dialog.Copy.Message"), OnClickDialogOk,
			null);
		dialog = DialogOk.Create(gameObject, info);
	}

	public void OnClickShare(System.Object param){
		// The service is kept in a field because the share happens later, after the confirmation
		// dialog closes.
		service = (SocialProxy.ShareService)param;

		var info = DialogYesNo.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Home.SNSConfirm.Title"),
			string.Format(LocalizationProxy.instance.GetKey("Home.SNSConfirm.Text"),NimbleBridge_ApplicationEnvironment.GetComponent().GetApplicationName(),service.ToString()),
			OnClickConfirmDialog,
			null);
		info.buttonLeft = LocalizationProxy.instance.GetKey("Common.Cancel");
		info.buttonRight = LocalizationProxy.instance.GetKey("Common.Open");
		DialogYesNo.Create(gameObject, info);
	}

	public void OnClickConfirmDialog(System.Object param)
	{
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)param;
		switch (pos)
		{
			// Only the right (Open) button acts, and sharing starts after the close finishes. Any
			// other button does nothing here.
			case DialogBase.ButtonPosition.Right:
				DialogBase.currentDialog.Close(OnDialogCloseYes);
				break;
		}
	}

	public void OnDialogCloseYes(System.Object param){
		SocialProxy.instance.ShareTo(service);
	}

	// OKボタンを押した
	public void OnClickDialogOk(System.Object param)
	{
		dialog.Close();
	}

	private void Update(){
		// Runs once after each Init, starting the submit button disabled until OnChangeText sees
		// text.
		if (!initialized)
        {
        	initialized = true;

			btnSubmit.SetEnable(false, false, false);
		}
	}
}
