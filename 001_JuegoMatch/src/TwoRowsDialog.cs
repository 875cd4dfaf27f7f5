/*
 * Turns NormalDialog into a two-choice dialog built from a fixed multi-dialog prefab.
 * InitParam.Create fixes the button type to One and loads that prefab. TwoRowsDialog.Create adds
 * the component, runs Init and sets selfDestruct. After the base setup, Init wires the left and
 * right buttons found in the prefab to OnClickButton with their labels, stores them in
 * dialogButton by position, and hides the center button.
 */
using UnityEngine;
using Torravan;
using UnityEngine.SceneManagement;

public class TwoRowsDialog : NormalDialog
{
	public class InitParam : NormalDialog.InitParam
	{
		public static InitParam Create(Vector2 size, string title, string message,
			string buttonLeft, string buttonCenter, string buttonRight,
			SimpleButtonBase.buttonCallBack callback, SimpleButtonBase.buttonCallBack callback2 = null, string bodyName = "Normal", bool selfDestruct = false)
		{
			var param = new InitParam();
			// The button type is fixed here, and the left and right choices are wired up afterward
			// in Init.
			param.buttonType = DialogBase.ButtonType.One;
			param.size = size;
			param.title = title;
			param.message = message;

			param.buttonLeft = buttonLeft;
			param.buttonCenter = buttonCenter;
			param.buttonRight = buttonRight;

			param.callback = callback;
			param.callback2 = callback2;

			param.bodyName = bodyName;
			// The prefab is always this one, whatever bodyName is given.
			param.customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/MultiDialog.prefab");

			return param;
		}
	}

	public TwoRowsDialog()
		: base()
	{
	}

	public static TwoRowsDialog Create(GameObject go, TwoRowsDialog.InitParam initParam, bool selfDestruct = false)
	{
		var nd = go.AddComponent<TwoRowsDialog>();
		nd.Init(initParam);
		nd.selfDestruct = selfDestruct;
		return nd;
	}

	private void Init(TwoRowsDialog.InitParam initParam)
	{
		// BaseClass 関係の初期化
		base.Init(initParam);

		// ボタン
		var tr = dialog.transform.FindChild("Dialog/ChoiceButton/ButtonLeft");
		// A missing left or right button is skipped, but ButtonCenter must exist because it is
		// hidden without a null check.
		if (tr != null)
		{
			var ss = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(tr.gameObject, OnClickButton, DialogBase.ButtonPosition.Left);
			ss.SetLabel(initParam.buttonLeft);
			dialogButton[DialogBase.ButtonPosition.Left] = ss;
		}
		var tr2 = dialog.transform.FindChild("Dialog/ChoiceButton/ButtonCenter");
		tr2.gameObject.SetActive(false);
		var tr3 = dialog.transform.FindChild("Dialog/ChoiceButton/ButtonRight");
		if (tr3 != null)
		{
			var ss = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(tr3.gameObject, OnClickButton, DialogBase.ButtonPosition.Right);
			ss.SetLabel(initParam.buttonRight);
			dialogButton[DialogBase.ButtonPosition.Right] = ss;
		}
	}
}
