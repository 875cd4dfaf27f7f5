/*
 * Drives an agreement screen with an age slider, three link buttons, a Disagree button and an
 * Agree button. InitScene finds each control under the current scene UI, wires the handlers and
 * starts the slider at zero with Agree disabled. OnSliderChange turns the slider into an age,
 * saves it to PlayerPrefs and enables Agree only above zero. The link buttons open web view
 * dialogs after a network check, and a failed check raises one guarded error dialog. Agree sets
 * isFinish; UpdateScene reports it, and FinishScene then moves to Home.
 */
using UnityEngine;

using Torravan;

public class SceneTutorialAgreement : SceneTop<SceneTutorialAgreement>
{
	/// <summary>
	/// Holds the most recent web view dialog so OnInfoWebViewButton can close it; each OpenUrl call
	/// overwrites it.
	/// </summary>
	private InfoWebViewDialog infoWebViewDialog;
	/// <summary>
	/// Holds the most recent Disagree notice so OnDialogButtonPressed can close it.
	/// </summary>
	private NormalDialog normalDialog;
	private GameObject sliderButton;
	private UIScrollBar slider;
	private UILabel ageText;
	private SimpleSpriteButton agreeButton;
	/// <summary>
	/// Guards ShowErrorDialog. Repeated taps while offline open only one error dialog, and the flag
	/// clears once that dialog has finished closing.
	/// </summary>
	private bool isShowingError;

	protected override void InitScene()
	{
		GameObject parent = SingletonMono<SceneManager>.instance.GetNowSceneUI ();

		nextSceneName = SceneManager.SceneName.Home;

		SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common01.png", true);
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton> (parent.transform.FindChild("Button1").gameObject, OnClickButton1);
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton> (parent.transform.FindChild("Button2").gameObject, OnClickButton2);
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton> (parent.transform.FindChild("Button3").gameObject, OnClickButton3);
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton> (parent.transform.FindChild("Disagree").gameObject, OnClickDisagree);
		agreeButton = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton> (parent.transform.FindChild("Agree").gameObject, OnClickAgree);
		// Agree starts disabled, and only OnSliderChange can enable it.
		agreeButton.SetEnable (false, false, false);
		ageText = parent.transform.FindChild("AgeCheck/ageText").GetComponent<UILabel>();
		ageText.text = "0";
		slider = parent.transform.FindChild ("AgeCheck").GetComponent<UIScrollBar> ();
		slider.value = 0f;
		sliderButton = parent.transform.FindChild ("AgeCheck/Button").gameObject;
		// Places the visible handle at the centre of the SliderBtn collider; OnSliderChange
		// repeats this so the handle follows the bar.
		sliderButton.transform.localPosition = slider.transform.FindChild("SliderBtn").GetComponent<BoxCollider> ().center;
		slider.onChange.Add (new EventDelegate (OnSliderChange));
		isShowingError = false;
	}

	private void OnSliderChange()
	{
		// NGUI scroll bar values run from 0 to 1, so the cast truncates to 0–100. For example,
		// 0.257 becomes 25, and 0.009 becomes 0, which leaves Agree disabled.
		int age = (int)(slider.value * 100);
		ageText.text = age.ToString ();
		sliderButton.transform.localPosition = slider.transform.FindChild ("SliderBtn").GetComponent<BoxCollider> ().center;
		
		// Every slider move writes and saves the age at once, so the stored value is the latest
		// position whether or not Agree is pressed.
		PlayerPrefs.SetInt("age", age);
		PlayerPrefs.Save ();
		
		// Only an age of 1 or more enables Agree.
		agreeButton.SetEnable(age > 0, true, false);
	}

	// Privacy Policy link
	private void OnClickButton1(object param)
	{
		OpenUrl ("Tutorial.privacy-policy", "privacy-policy");
	}
	
	// Term.Of.Use
	private void OnClickButton2(object param)
	{
		OpenUrl ("Tutorial.term-of-use", "term-of-use");
	}

	// EULAのlink
	private void OnClickButton3(object param)
	{
		OpenUrl ("Tutorial.eula", "eula");
	}

	// 規約に同意しないボタン
	private void OnClickDisagree(object param)
	{
		// Builds a one-button notice whose OK handler only closes it, so the player stays on this
		// screen.
		NormalDialog.InitParam initParam = NormalDialog.InitParam.Create( DialogBase.ButtonType.One,
                                                                     DialogBase.InitParam.defaultSize,
                                                                     SingletonMono<LocalizationProxy>.instance.GetKey( "Tutorial.YouMustAgreeTitle" ),
                                                                     SingletonMono<LocalizationProxy>.instance.GetKey( "Tutorial.YouMustAgreeToProceed" ),
		                                                             string.Empty,
                                                                     SingletonMono<LocalizationProxy>.instance.GetKey( "Common.Ok" ),
		                                                             string.Empty,
		                                                             OnDialogButtonPressed );
		normalDialog = NormalDialog.Create( SingletonMono<SceneManager>.instance.GetNowSceneUI(), initParam, false );
	}

	/// <summary>
	/// Both arguments are keys. The title is a localization key, and the url key is turned into an
	/// address by TutorialProxy.GetLinkUrl.
	/// </summary>
	private void OpenUrl(string title, string url)
	{	
		// HTTP通信ができるか確認
		// 無理だったらダイアログ出してそこからは抜ける
		if (HttpSendRequest.IsNetworkNotReachable ()) {
			ShowErrorDialog ();
			return;
		}

		InfoWebViewDialog.InitParam initParam = InfoWebViewDialog.InitParam.Create(
				InfoWebViewDialog.InitParam.defaultSize,
				SingletonMono<LocalizationProxy>.instance.GetKey(title),
				SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
				OnInfoWebViewButton,
				SingletonMono<TutorialProxy>.instance.GetLinkUrl(url),
				true
			);
		// The dialog is parented to the scene game object rather than the scene UI, and its Close
		// button calls OnInfoWebViewButton.
		infoWebViewDialog = InfoWebViewDialog.Create (SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), initParam, 0f);
	}

	private void ShowErrorDialog()
	{
		// While an earlier error dialog is still open, further calls do nothing.
		if (isShowingError) {
			return;
		}

		isShowingError = true;
		DialogOk.InitParam initParam = DialogOk.InitParam.Create (DialogBase.InitParam.defaultSize,
			SingletonMono<LocalizationProxy>.instance.GetKey ("Http.Error.Title.NETWORK_DISABLED"),
			SingletonMono<LocalizationProxy>.instance.GetKey ("Http.Error.Disabled.Message"),
			delegate(object param) {
				// The flag resets inside the close callback, so another error dialog can appear
				// only after this one has fully closed.
				DialogBase.CurrentClose (delegate(object paramInside) {
					isShowingError = false;
				});
			}
		);
		DialogOk.Create (gameObject, initParam);
	}

	private void OnInfoWebViewButton(object param)
	{
		// 確認ボタンを押す
		infoWebViewDialog.Close();
	}

	private void OnDialogButtonPressed(object param)
	{
		// 通常のダイアログのとき
		normalDialog.Close();
	}

	private void OnClickAgree(object param)
	{
		// 同意ボタン押したら次の画面に行く
		SingletonMono<TutorialProxy>.instance.StartTutorial ();
		
		// StartTutorial and this log run on every press; only the steps below the isFinish check
		// are limited to the first press.
		SingletonMono<ClientLogManager>.instance.SendLog (ClientLogManager.CAT_BG_DOWNLOAD_ENABLED,
		                                                  SingletonMono<UserProxy>.instance.IsBGDownloadEnabled ().ToString ());

		if (isFinish) {
			return;
		}

		SingletonMono<TutorialHelper>.instance.ProgressTutorial (null, null);
		nextSceneName = SceneManager.SceneName.Home;
		isFinish = true;
	}

	/// <summary>
	/// Polled by the scene loop; returning true leads to FinishScene.
	/// </summary>
	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override void FinishScene()
	{
		// Moves to Home directly, whatever nextSceneName holds.
		SingletonMono<SceneManager>.instance.ChangeScene (SceneManager.SceneName.Home, true);
	}
}
