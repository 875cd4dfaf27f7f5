/*
 * Shows a bonus-effect dialog whose body is a scrollable NGUI table loaded from a fixed prefab.
 * Create adds the component and runs Init. Init does the base setup, finds the Scroll, ScrollView,
 * Table and ScrollBar children, and raises their panels one depth above the dialog. It then lets
 * callbackInit fill the dialog and calls UpdateScrollBar, which compares the content bounds with
 * the clip region and shows or hides the bar and drag handling to match. SetPanelDepth keeps the
 * scroll panel above the base panel when the depth is changed later.
 */
using UnityEngine;
using Torravan;

public class PlayerBonusEffectDialog : DialogBase
{
	/// <summary>
	/// Kept so that Init can reach callbackInit after the base setup has run.
	/// </summary>
	PlayerBonusEffectDialog.InitParam _initParam = null;

	public GameObject scrollObject;
	public UIScrollBar scrollBar;
	public UIScrollView scrollView;
	public BoxCollider scrollCollider;
	public Transform tableTrans;

	public class InitParam : DialogBase.InitParam
	{
		public static readonly Vector2 defaultSize = new Vector2(660, 830);
		/// <summary>
		/// Receives the dialog object after the scroll parts are found and before the scroll bar is
		/// sized, so any content it adds counts toward the bounds.
		/// </summary>
		public SimpleButtonBase.buttonCallBack callbackInit = null;

		public static InitParam Create(DialogBase.ButtonType buttonType, Vector2 size, string title, string message,
			string buttonLeft, string buttonCenter, string buttonRight,
			SimpleButtonBase.buttonCallBack callback, SimpleButtonBase.buttonCallBack _callbackInit, string bodyName = "Normal",
			SimpleButtonBase.buttonCallBack startDialogInCallback = null)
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
			// Both callback slots get the same handler.
			param.callback2 = callback;

			param.bodyName = bodyName;
			// The custom prefab is always this fixed widget, whatever bodyName is given.
			param.customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetBonusDialog.prefab");
			param.callbackInit = _callbackInit;

			param.startDialogInCallback = startDialogInCallback;
			return param;
		}
	}

	public PlayerBonusEffectDialog()
		: base()
	{
	}

	public static PlayerBonusEffectDialog Create(GameObject go, PlayerBonusEffectDialog.InitParam initParam)
	{
		var nd = go.AddComponent<PlayerBonusEffectDialog>();
		nd.Init(initParam);
		return nd;
	}

	private void Init(PlayerBonusEffectDialog.InitParam initParam)
	{
		_initParam = initParam;

		// BaseClass 関係の初期化
		base.Init(initParam);

		// スクロール関係
		var childDialog = dialog.gameObject;
		var dialogPanel = childDialog.GetComponent<UIPanel>();

		// Dialog/Scroll must exist because its result is used without a null check, while
		// ScrollView and ScrollBar below are optional.
		var scrollTrans = childDialog.transform.FindChild("Dialog/Scroll");
		scrollCollider = scrollTrans.gameObject.GetComponent<BoxCollider>();
		
		var scrollViewTrans = scrollTrans.FindChild("ScrollView");
		if(scrollViewTrans !=null){
			scrollObject = scrollViewTrans.gameObject;
			scrollView = scrollObject.GetComponent<UIScrollView>();
			var scrollPanel = scrollObject.GetComponent<UIPanel>();
			if(scrollPanel != null){
				// Placed one depth above the dialog panel so the scrolled content draws over the
				// dialog body.
				scrollPanel.depth = dialogPanel.depth + 1;
			}

			tableTrans = scrollViewTrans.FindChild("Table");
		}
		var scBarTrans = scrollTrans.FindChild("ScrollBar");
		if(scBarTrans !=null){
			scrollBar = scBarTrans.gameObject.GetComponent<UIScrollBar>();
			var scBarPanel = scBarTrans.gameObject.GetComponent<UIPanel>();
			if(scBarPanel != null){
				scBarPanel.depth = dialogPanel.depth + 1;
			}
		}

		if (_initParam.callbackInit != null)
		{
			_initParam.callbackInit(dialog);
		}

		// Runs after callbackInit so that the bounds include whatever it added.
		UpdateScrollBar();
		ChangeParentResident();
	}

	#region Message functions

	public override void Start()
	{
		base.Start();
	}

	// Viewに対して呼びます
	public void SetPanelDepth(int depth)
	{
		basePanel.depth = depth;
		// 親に対して邪魔されないようにスクロールバーを合わせる
		UIPanel panel = scrollObject.GetComponent<UIPanel>();
		// Requires scrollObject to be set, and Init sets it only when a ScrollView child exists.
		panel.depth = depth + 1;
	}

	public void UpdateScrollBar()
	{
		// Does nothing unless both the view and the bar were found in Init. A movement mode other
		// than Horizontal or Vertical also leaves everything unchanged.
		if (scrollView != null && scrollBar != null)
		{
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(scrollView.transform, scrollView.transform);	// スクロールビュー自体のサイズ
			// Read before either branch reassigns a bar, and it looks only at horizontalScrollBar.
			bool hasBar = false;	// スクロールバーがセットされているかのフラグ
			if (scrollView.horizontalScrollBar != null)
			{
				hasBar = true;
			}

			// In the NGUI clip region, z is the width and w is the height.
			Vector4 dragArea = scrollView.panel.finalClipRegion;	// クリップ領域
			bool isNeedDrag = false;	// スクロールする必要があるか
			// 移動方向で分岐
			if (scrollView.movement == UIScrollView.Movement.Horizontal)
			{
				float boundsSize = bounds.size.x;
				// Example: content 900 wide in a 600-wide clip needs dragging, while content 500
				// wide does not.
				if (boundsSize > dragArea.z)
				{
					isNeedDrag = true;
				}
				if(isNeedDrag)
				{
					if (scrollBar != null)
					{
						scrollBar.gameObject.SetActive(true);
					}
					scrollView.horizontalScrollBar = scrollBar;
					scrollBar.alpha = 1.0f;
					// UpdateScrollbars(true) and re-enabling the collider happen only when no
					// horizontal bar was assigned before this call.
					if (hasBar == false)
					{
						scrollView.UpdateScrollbars(true);

						// ドラッグ判定
						if (scrollCollider != null)
						{
							scrollCollider.enabled = true;
						}
					}
				}
				else
				{
					scrollBar.alpha = 0;
					if (scrollBar != null)
					{
						scrollBar.gameObject.SetActive(false);
					}
					scrollView.horizontalScrollBar = null;
					if (scrollCollider != null)
					{
						scrollCollider.enabled = false;
					}
					// ドラッグ判定
					var drags = tableTrans != null ? tableTrans.GetComponentsInChildren<UIDragScrollView>() : null;
					if (drags != null && drags.Length > 0)
					{
						for (var i = 0; i < drags.Length; ++i)
						{
							drags[i].enabled = false;
						}
					}
				}
			}
			else if(scrollView.movement == UIScrollView.Movement.Vertical)
			{
				// Example: content 900 tall in a 600-tall clip shows the bar, while content 400
				// tall hides it and disables dragging.
				float boundsSize = bounds.size.y;
				if (boundsSize > dragArea.w)
				{
					isNeedDrag = true;
				}
				if (isNeedDrag)
				{
					if (scrollBar != null)
					{
						scrollBar.gameObject.SetActive(true);
					}
					scrollView.verticalScrollBar = scrollBar;
					scrollBar.alpha = 1.0f;
					if (hasBar == false)
					{
						scrollView.UpdateScrollbars(true);

						// ドラッグ判定
						if (scrollCollider != null)
						{
							scrollCollider.enabled = true;
						}
					}
				}
				else
				{
					scrollBar.alpha = 0;
					if (scrollBar != null)
					{
						scrollBar.gameObject.SetActive(false);
					}
					scrollView.verticalScrollBar = null;
					if (scrollCollider != null)
					{
						scrollCollider.enabled = false;
					}
					// ドラッグ判定
					var drags = tableTrans != null ? tableTrans.GetComponentsInChildren<UIDragScrollView>() : null;
					if (drags != null && drags.Length > 0)
					{
						for (var i = 0; i < drags.Length; ++i)
						{
							drags[i].enabled = false;
						}
					}
				}
			}
		}
	}
	#endregion // Message functions
}
