/*
 * Builds a modal dialog from a prefab under the current scene's UI and drives its open and close
 * animations through a step machine in Update. Create, or a subclass, fills in the title, message,
 * size and a one- or two-button layout from InitParam. Each button reports to OnClickButton, which
 * forwards to the stored callback. Close starts the out animation; once it ends the component
 * destroys itself and OnDestroy removes the dialog object. Every frame, widget colours follow a
 * sprite on the animated object, so the animation can fade the whole dialog.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Torravan
{
	public abstract class SystemDialogBase : SingletonMono <SystemDialogBase>
	{

		// 閉じるボタン
		public enum ButtonPosition
		{
			Left = 0,
			Center,
			Right,
		}

		// ダイアログのボタンタイプ
		public enum ButtonType
		{
			One = 0,
			Two,
		}

		private enum Step
		{
			Init = 0,
			DialogIn,
			Update,
			DialogOut,
			End,
		}

		private Step step;
		private ButtonType buttonType;
		private GameObject dialog;
		private UILabel titleLabel;
		private Animator dialogAnimator;
		private UISprite dummySprite;
		private SimpleButtonBase.buttonCallBack callback;
		private Dictionary <ButtonPosition , SimpleSpriteButton> dialogButton = new Dictionary<ButtonPosition, SimpleSpriteButton> ();

		protected SystemDialogBase () {
		}

		/// <summary>
		/// Concrete subclass so that Create can add the abstract base as a component.
		/// </summary>
		private sealed class DefaultSystemDialog : SystemDialogBase
		{
		}

		/// <summary>
		/// 初期化パラメーターの作成
		/// </summary>
		public class InitParam
		{
			public ButtonType buttonType = ButtonType.One;
			public Vector2 size = defaultSize;
			public string title = "ダイアログタイトル";
			public string message = "テストメッセージ";
			public string buttonLeft = string.Empty;
			public string buttonCenter = "OK";
			public string buttonRight = string.Empty;
			public SimpleButtonBase.buttonCallBack callback = null;

			public static readonly Vector2 defaultSize = new Vector2 (480f, 400f);

			public static SystemDialogBase.InitParam Create(
				ButtonType buttonType,
				Vector2 size,
				string title,
				string message,
				string buttonLeft,
				string buttonCenter,
				string buttonRight,
				SimpleButtonBase.buttonCallBack callback
				)
			{
				return new SystemDialogBase.InitParam ()
				{
					buttonType = buttonType,
					size = size,
					title = title,
					message = message,
					buttonLeft = buttonLeft,
					buttonCenter = buttonCenter,
					buttonRight = buttonRight,
					callback = callback
				};
			}

		}

		/// <summary>
		/// インスタンスの生成
		/// SystemDialogBaseを継承したダイアログのトップで呼んでください
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="go">Go.</param>
		/// <param name="initParam">Init parameter.</param>
		public static SystemDialogBase Create (GameObject go , InitParam initParam) {
			// Adds the private concrete subclass; subclasses use their own Create and call Init.
			SystemDialogBase com = go.AddComponent <DefaultSystemDialog> ();
			com.Init(initParam);
			return com;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="initParam">Init parameter.</param>
		protected void Init (InitParam initParam) {
			buttonType = initParam.buttonType;
			callback = initParam.callback;

			// Dialog
			var parent = SingletonMono <Torravan.SceneManager>.instance.GetNowSceneUI();
			var dialogPrefab = Torravan.BundleResource.Load<GameObject>("Dialog/SystemDialog.prefab");
			// Panel depth 100 draws the dialog above panels with lower depth.
			var child = NGUITools.AddChild(parent, dialogPrefab);
			var p = child.GetComponent<UIPanel>();
			p.depth = 100;
			dialog = child;

			// ダイアログ本体を開くアニメーション
			var dialogObj = dialog.transform.FindChild("Dialog").gameObject;
			dialogAnimator = dialogObj.GetComponent<Animator>();
			dialogAnimator.Play("NormalDialogIn", 0, 0.0f);
			
			// ダイアログに色を付けるダミーWidget
			var dummySpriteObj = dialog.transform.FindChild("Dialog").gameObject;
			dummySprite = dummySpriteObj.GetComponent<UISprite>();

			// ダイアログBackサイズ
			var dialogBack = dialog.transform.FindChild("Dialog/Back").gameObject;
			var dialogBackSprite = dialogBack.GetComponent<UIWidget>();
			dialogBackSprite.width = (int)initParam.size.x;
			dialogBackSprite.height = (int)initParam.size.y;

			// ダイアログLeftボタン
			var leftButton = dialog.transform.FindChild("Dialog/Button/ButtonLeft").gameObject;
			// Each button is registered with OnClickButton and its position. Left and Right are
			// shown only for ButtonType.Two, and Center only for ButtonType.One.
			var leftSpriteButton = SimpleButtonUtility.GetOrCreate <SimpleSpriteButton>(leftButton, OnClickButton , ButtonPosition.Left);
			leftSpriteButton.SetLabel(initParam.buttonLeft);
			dialogButton[ButtonPosition.Left] = leftSpriteButton;
			if (buttonType != ButtonType.Two) {
				leftButton.SetActive(false);
			}

			// ダイアログCenterボタン
			var centerButton = dialog.transform.FindChild("Dialog/Button/ButtonCenter").gameObject;
			var centerSprite = SimpleButtonUtility.GetOrCreate <SimpleSpriteButton>(centerButton, OnClickButton , ButtonPosition.Center);
			centerSprite.SetLabel(initParam.buttonCenter);
			dialogButton[ButtonPosition.Center] = centerSprite;
			if (buttonType != ButtonType.One) {
				centerButton.SetActive(false);
			}

			// ダイアログRightボタン
			var rightButton = dialog.transform.FindChild("Dialog/Button/ButtonRight").gameObject;
			var rightSpriteButton = SimpleButtonUtility.GetOrCreate <SimpleSpriteButton>(rightButton, OnClickButton , ButtonPosition.Right);
			rightSpriteButton.SetLabel(initParam.buttonRight);
			dialogButton[ButtonPosition.Right] = rightSpriteButton;
			if (buttonType != ButtonType.Two) {
				rightButton.SetActive(false);
			}

			// ダイアログタイトル
			var titleObj = dialog.transform.FindChild("Dialog/Title").gameObject;
			titleLabel = titleObj.GetComponent<UILabel>();
			titleLabel.text = initParam.title;

			// ダイアログメッセージ
			var contentObj = dialog.transform.FindChild("Dialog/Message").gameObject;
			var contentLabel = contentObj.GetComponent<UILabel>();
			contentLabel.text = initParam.message;

			// ダイアログに色を付けるダミーWidget
			UpdateChangeColor(new Color(1f, 1f, 1f, 0.0f));

		}

		public virtual void Start () {
		
		}
		
		public virtual void Update () {
			// The dummy sprite sits on the animator's own object, so its animated colour is copied
			// onto every widget under it, itself included.
			UpdateChangeColor(dummySprite.color);

			switch (step) {
			// The first frame restarts the in animation from time 0 at normal speed.
			case Step.Init:
				// ダイアログの開閉処理
				// ダイアログのステータス初期化
				dialogAnimator.Play("NormalDialogIn", 0, 0);
				dialogAnimator.speed = 1;
				step = Step.DialogIn;
				break;
			case Step.DialogIn:
				// ダイアログのステータス 開くアニメーション
				var anim = dialogAnimator.GetCurrentAnimatorStateInfo(0);
				// normalizedTime reaches 1 at the end of one pass, and the clip is then pinned at
				// its last frame with speed 0.
				if (anim.normalizedTime >= 1.0f)
				{
					// ダイアログのステータス更新中
					dialogAnimator.Play("NormalDialogIn", 0, 1);
					dialogAnimator.speed = 0;
					// ダイアログのボタンの色を変更
					foreach (var buttonEntry in dialogButton) {
						var colButton = buttonEntry.Value;
						if (colButton) {
							colButton.button.defaultColor = Color.white;
						}
					}
					step = Step.Update;
				}
				break;
			case Step.Update:
				// ダイアログのステータス 更新中
				break;
			case Step.DialogOut:
				// ダイアログのステータス 閉じるアニメーション
				var anim1 = dialogAnimator.GetCurrentAnimatorStateInfo(0);
				if (anim1.normalizedTime >= 1.0f)
				{
					// ダイアログのステータス更新中
					dialogAnimator.Play("NormalDialogOut", 0, 1);
					dialogAnimator.speed = 0;
					step = Step.End;
				}
				break;
			// Destroying the component triggers OnDestroy, which removes the dialog object built
			// in Init.
			case Step.End:
				// ダイアログのステータス 閉じち待ち
				Destroy(this);
				break;
			}
		}
		
		/// <summary>
		/// ダイアログにアニメーションを入れる前提なので、今入ってるUIの色を変える
		/// </summary>
		/// <param name="col">Col.</param>
		private void UpdateChangeColor(Color col) {
			var widgets = dialogAnimator.gameObject.GetComponentsInChildren <UIWidget>();
			foreach ( var widget in widgets ) {
				widget.color = col;
			}
		}

		/// <summary>
		/// ダイアログを閉じる
		/// </summary>
		public void Close () {
			// Ignored unless the dialog is fully open, so a call during the open animation, or a
			// second call, has no effect.
			if (step == Step.Update) {
				dialogAnimator.Play("NormalDialogOut");
				dialogAnimator.speed = 1;
				step = Step.DialogOut;
			}
		}

		/// <summary>
		/// ダイアログが閉じ終わっているかどうか
		/// </summary>
		/// <returns><c>true</c>, if closed was ised, <c>false</c> otherwise.</returns>
		public bool IsClosed () {
			// True from the frame the out animation ends until the next Update destroys the
			// component.
			return (step == Step.End);
		}

		public void OnClickButton (object param) {
			if (callback != null) {
				callback.Invoke(param);
			}
		}

		private void OnDestroy () {
			if (dialog) {
				Destroy (dialog);
			}
		}

	}
}
