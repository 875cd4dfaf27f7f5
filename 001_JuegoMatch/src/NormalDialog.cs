/*
 * Builds a general-purpose dialog on top of DialogBase. InitParam.Create packs the button type,
 * size, text, callbacks, body name and an optional prefab into one object. NormalDialog.Create
 * adds the component to a GameObject, runs the base initialization and then sets selfDestruct.
 * While selfDestruct is true, each Update fades the dialog out.
 */
using UnityEngine;
using Torravan;
using UnityEngine.SceneManagement;

public class NormalDialog : DialogBase
{
	// セルフデストラクトするかのフラグ
	public bool selfDestruct = false;

	public class InitParam : DialogBase.InitParam
	{
		public static InitParam Create(DialogBase.ButtonType buttonType, Vector2 size, string title, string message,
			string buttonLeft, string buttonCenter, string buttonRight,
			SimpleButtonBase.buttonCallBack callback, SimpleButtonBase.buttonCallBack callback2 = null, string bodyName = "Normal", bool selfDestruct = false, GameObject customPrefab = null)
		{
			var param = new InitParam();
			param.buttonType = buttonType;
			param.size = size;
			param.title = title;
			param.message = message;

			param.buttonLeft = buttonLeft;
			param.buttonCenter = buttonCenter;
			param.buttonRight = buttonRight;

			param.callback = callback;
			param.callback2 = callback2;

			param.bodyName = bodyName;
			param.customPrefab = customPrefab;

			return param;
		}

	}

	public NormalDialog()
		: base()
	{
	}

	/// <summary>
	/// The selfDestruct argument given here is what sets the field; InitParam.Create does not store
	/// its own selfDestruct argument.
	/// </summary>
	public static NormalDialog Create(GameObject go, InitParam initParam, bool selfDestruct = false)
	{
		var nd = go.AddComponent<NormalDialog>();
		nd.Init(initParam);
		nd.selfDestruct = selfDestruct;
		return nd;
	}

	public void SetDialogDepth(int depth)
	{
		// Assumes the dialog object carries a UIPanel, whose depth orders it against other NGUI
		// panels.
		dialog.GetComponent<UIPanel>().depth = depth;
	}

	private void Init(InitParam initParam)
	{
		// BaseClass 関係の初期化
		base.Init(initParam);
	}

	#region Message functions

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (selfDestruct)
		{
			// Runs every frame while the flag is set, restarting a 0.25-second NGUI alpha tween
			// toward 0 on the dialog.
			TweenAlpha.Begin(dialog, 0.25f, 0f);
		}
	}
	#endregion // Message functions
}
