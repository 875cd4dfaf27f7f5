/*
 * Shows a two-button dialog. InitParam.Create fills in the localized Yes and No labels when the
 * button names are null and loads a default prefab when none is given. Create then adds the
 * component and passes the parameters to the base Init.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// NoKadaiHeadCoachChangeDialog.cs
/// 監督を持っていないときのダイアログ
/// </summary>
//=================================================================
public class NoKadaiHeadCoachChangeDialog : DialogBase
{
	//=======================================================
	//追加のイニシャライズパラメータ
	//=======================================================
	public class InitParam : DialogBase.InitParam
	{
		/// <summary>
		/// buttonName sets the right button and buttonName2 the left. The size is always
		/// InitParam.defaultSize and the button type is always Two.
		/// </summary>
		public static NoKadaiHeadCoachChangeDialog.InitParam Create(string title, string message, SimpleButtonBase.buttonCallBack callback, SimpleButtonBase.buttonCallBack callback2 = null, string buttonName = null, string buttonName2 = null, string bodyName = "Normal",GameObject customPrefab = null)
		{
			InitParam initParam = new InitParam();
			initParam.buttonType = ButtonType.Two;
			initParam.size = InitParam.defaultSize;
			initParam.title = title;
			initParam.message = message;
			if( buttonName == null )
			{
				initParam.buttonRight = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes");
			}
			else
			{
				initParam.buttonRight = buttonName;
			}
			if( buttonName2 == null )
			{
				initParam.buttonLeft = SingletonMono<LocalizationProxy>.instance.GetKey("Common.No");
			}
			else
			{
				initParam.buttonLeft = buttonName2;
			}
			initParam.callback = callback;
			initParam.callback2 = callback2;
			initParam.bodyName = bodyName;
			// A caller-supplied prefab replaces this default.
			if(customPrefab == null)
				customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/NoKadaiHeadCoachChangeDialog.prefab");
			initParam.customPrefab = customPrefab;
			return initParam;
		}
	}

	//=======================================================
	//メソッド
	//=======================================================
	public static NoKadaiHeadCoachChangeDialog Create(GameObject go, NoKadaiHeadCoachChangeDialog.InitParam initParam)
	{
		NoKadaiHeadCoachChangeDialog d = go.AddComponent<NoKadaiHeadCoachChangeDialog>();
		d.Init(initParam);
		return d;
	}
	private void Init(NoKadaiHeadCoachChangeDialog.InitParam initParam)
	{
		// All setup happens in the base dialog; this type contributes only its defaults and
		// prefab.
		base.Init(initParam);
	}

	public override void Start()
	{
		base.Start();
	}

	//######################################################################
	// フレーム処理
	//######################################################################
	public override void Update()
	{
		base.Update();
	}
}
