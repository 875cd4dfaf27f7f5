/*
 * Builds a dialog whose body is a scrollable list. The static Create adds the component to a
 * GameObject and runs Init, which lets the base dialog build its prefab and then finds the Scroll,
 * ScrollView, Table and ScrollBar children under Dialog. Init raises the scroll panels one depth
 * above the dialog panel, runs the caller's callbackInit so it can fill the table, and only then
 * sizes the scroll bar. UpdateScrollBar shows or hides the bar, its collider and the table's drag
 * handlers depending on whether the content overflows the clip region. The base dialog later calls
 * endDialogInCallback to refresh the bars again.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// ListDialog.cs
/// </summary>
//=================================================================
public class ListDialog : DialogBase
{
	//=======================================================
	//追加のイニシャライズパラメータ
	//=======================================================
	public class InitParam : DialogBase.InitParam
	{
		static public readonly Vector2 defaultSize = new Vector2(660, 980);
		/// <summary>
		/// Passes the same callback as both callback and callback2, so both callback slots reach
		/// one handler. The prefab is always the fixed ListDialog prefab; defaultSize is only a
		/// value callers may pass as size.
		/// </summary>
		static public ListDialog.InitParam Create(DialogBase.ButtonType buttonType, Vector2 size, string title, string message, string buttonLeft, string buttonCenter, string buttonRight, SimpleButtonBase.buttonCallBack callback, SimpleButtonBase.buttonCallBack _callbackInit = null,string bodyName = "Normal",SimpleButtonBase.buttonCallBack startDialogInCallback = null)
		{
			return new ListDialog.InitParam {
				buttonType = buttonType,
				size = size,
				title = title,
				message = message,
				buttonLeft = buttonLeft,
				buttonCenter = buttonCenter,
				buttonRight = buttonRight,
				callback = callback,
				callback2 = callback,
				bodyName = bodyName,
				customPrefab = BundleResource.Load<GameObject>("Common/Dialog/ListDialog.prefab"),
				callbackInit = _callbackInit,
				startDialogInCallback = startDialogInCallback
			};
		}

		/// <summary>
		/// Called with the built dialog inside Init, after the scroll objects are found and before
		/// UpdateScrollBar, so content added here is counted when the bar is sized.
		/// </summary>
		public SimpleButtonBase.buttonCallBack callbackInit;
	}

	/// <summary>
	/// Kept so that Init can still read callbackInit after base.Init has run.
	/// </summary>
	protected InitParam _initParam;

	//=======================================================
	//プロパティ
	//=======================================================

	public GameObject scrollObject;
	public UIScrollBar scrollBar;
	public UIScrollView scrollView;
	public BoxCollider scrollCollider;
	/// <summary>
	/// Parent whose child UIDragScrollView components are enabled or disabled together with the
	/// scroll bar; Init sets it from ScrollView/Table.
	/// </summary>
	public Transform tableTrans; //Tableが入っているオブジェクト。

	public static ListDialog Create(GameObject go, ListDialog.InitParam initParam)
	{
		ListDialog d = go.AddComponent<ListDialog>();
		d.Init(initParam);
		return d;
	}

	//=======================================================
	//初期化処理
	//=======================================================
	protected void Init(ListDialog.InitParam initParam)
	{
		// Set before base.Init so the base dialog receives the hook in its parameters; the hook
		// refreshes the scroll bars when the base invokes it.
		initParam.endDialogInCallback = endDialogInCallback;
		_initParam = initParam;

		base.Init(initParam);

		//Panel depth調整
		GameObject baseGo = dialog.gameObject;
		UIPanel panel = baseGo.GetComponent<UIPanel>();
		//ScrollBarのCollider
		Transform scroll = baseGo.transform.FindChild("Dialog/Scroll");
		// Dialog/Scroll is dereferenced without a check, so it must exist; ScrollView and
		// ScrollBar below are optional and are checked for null.
		scrollCollider = scroll.gameObject.GetComponent<BoxCollider>();
		//ScrollView
		Transform goScrollTrans = scroll.FindChild("ScrollView");
		if(goScrollTrans != null)
		{
			scrollObject = goScrollTrans.gameObject;
			scrollView = scrollObject.GetComponent<UIScrollView>();
			UIPanel scrollPanel = scrollObject.GetComponent<UIPanel>();
			if(scrollPanel != null)
			{
				// One above the dialog panel so the list draws over the dialog frame: a dialog
				// panel depth of 5 gives the scroll panel 6.
				scrollPanel.depth = panel.depth+1;
			}
			tableTrans = goScrollTrans.FindChild("Table");

			//移動方向の調整
			WidgetCommonScrollView.AdjustMovement(scrollView);

		}
		//ScrollBar
		Transform goScrollBarTrans = scroll.FindChild("ScrollBar");
		if(goScrollBarTrans != null)
		{
			scrollBar = goScrollBarTrans.gameObject.GetComponent<UIScrollBar>();
			UIPanel scrollPanel = goScrollBarTrans.gameObject.GetComponent<UIPanel>();
			if(scrollPanel != null)
			{
				scrollPanel.depth = panel.depth+1;
			}
		}

		//初期設定コールバックの呼び出し
		if(_initParam.callbackInit != null)
			_initParam.callbackInit(dialog);

		//ScrollBarサイズの更新
		UpdateScrollBar();
	}

	public override void Start()
	{
		base.Start();
	}

	public void SetPanelDepth(int depth)
	{
		// Needs a ScrollView with a UIPanel found by Init. The list stays one depth above the
		// base, so SetPanelDepth(10) gives the scroll panel 11.
		basePanel.depth = depth;
		UIPanel panel = scrollObject.GetComponent<UIPanel>();
		panel.depth = depth+1;
	}

	//======================================================================
	//ScrollBarをScrollViewの表示範囲/finalClipRegionに基づいて更新。
	//======================================================================
	public void UpdateScrollBar()
	{
		// Does nothing unless both ScrollView and ScrollBar were found; movement modes other than
		// Horizontal and Vertical also leave everything unchanged.
		if( scrollView != null && scrollBar != null)
		{
			// Measures every widget under the scroll view in the view's own space, so bounds.size
			// is the size of the whole content.
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(scrollView.transform, scrollView.transform);
			// True when a horizontal bar was already assigned before this call; in both branches
			// the UpdateScrollbars and collider steps run only when it was not.
			bool horizontal = false;
			if(scrollView.horizontalScrollBar != null)
				horizontal = true;
			
			// NGUI's finalClipRegion holds center x, center y, width and height, so z is the
			// visible width and w the visible height.
			Vector4 clipRegion = scrollView.panel.finalClipRegion;
			bool active = false;
			if( scrollView.movement == UIScrollView.Movement.Horizontal )
			{
				float sizeSize = bounds.size.x;
				// Example: content 900 wide in a 600-wide clip sets active and shows the bar;
				// content 500 wide hides the bar and turns dragging off.
				if( sizeSize > clipRegion.z )
					active = true;

				if(active)
				{

					if(scrollBar != null)
					{
						scrollBar.gameObject.SetActive(true);
					}
					// Linking the bar to the view lets the view drive the bar's value.
					scrollView.horizontalScrollBar = scrollBar;
					scrollBar.alpha = 1.0f;
					if(tableTrans != null)
						foreach(UIDragScrollView drag in tableTrans.GetComponentsInChildren<UIDragScrollView>())
							drag.enabled = true;
					
					if(horizontal == false)
					{
						//水平のScrollViewだったら水平のScrollBarだけ。
						scrollView.UpdateScrollbars(true);
						//コライダーOn
						if(scrollCollider != null)
						{
							scrollCollider.enabled = true;
						}
					}
				}
				else
				{
					// Without overflow the bar is hidden and unlinked, the collider is turned off,
					// and every drag handler in the table is disabled, so the list cannot be
					// dragged.
					scrollBar.alpha = 0.0f;
					if(scrollBar != null)
					{
						scrollBar.gameObject.SetActive(false);
					}
					scrollView.horizontalScrollBar = null;
					//コライダーOff
					if(scrollCollider != null)
					{
						scrollCollider.enabled = false;
					}
					//中の入っているスクロールビューのDragVectorをoffにしておく
					UIDragScrollView[] uiDragScrollviewArray = tableTrans.GetComponentsInChildren<UIDragScrollView>();
					if(uiDragScrollviewArray != null)
					{
						if(uiDragScrollviewArray.Length>0)
						{
							for(int i = 0; i < uiDragScrollviewArray.Length; i++)
							{
								uiDragScrollviewArray[i].enabled = false;
							}
						}
					}
				}
			}
			else if( scrollView.movement == UIScrollView.Movement.Vertical )
			{
				float sizeSize = bounds.size.y;
				// Same test on height: content 1200 tall in an 800-tall clip shows and links the
				// vertical bar.
				if( sizeSize > clipRegion.w )
					active = true;

				if(active)
				{

					if(scrollBar != null)
					{
						scrollBar.gameObject.SetActive(true);
					}
					scrollView.verticalScrollBar = scrollBar;
					scrollBar.alpha = 1.0f;
					if(tableTrans != null)
						foreach(UIDragScrollView drag in tableTrans.GetComponentsInChildren<UIDragScrollView>())
							drag.enabled = true;
					
					if(horizontal == false)
					{
						//縦のScrollViewだったら縦のScrollBarだけ。
						scrollView.UpdateScrollbars(true);
						//コライダーOn
						if(scrollCollider != null)
						{
							scrollCollider.enabled = true;
						}
					}
				}
				else
				{
					scrollBar.alpha = 0.0f;
					if(scrollBar != null)
					{
						scrollBar.gameObject.SetActive(false);
					}
					scrollView.verticalScrollBar = null;
					//コライダーOff
					if(scrollCollider != null)
					{
						scrollCollider.enabled = false;
					}

					//中の入っているスクロールビューのDragVectorをoffにしておく
					UIDragScrollView[] uiDragScrollviewArray = tableTrans.GetComponentsInChildren<UIDragScrollView>();
					if(uiDragScrollviewArray != null)
					{
						if(uiDragScrollviewArray.Length>0)
						{
							for(int i = 0; i < uiDragScrollviewArray.Length; i++)
							{
								uiDragScrollviewArray[i].enabled = false;
							}
						}
					}
				}
			}
		}
	}

	//======================================================================
	private void endDialogInCallback(object param)
	{
		// Refreshes the scroll view's bars again when the base dialog invokes this hook; it does
		// nothing if no ScrollView was found.
		if(scrollView != null)
			scrollView.UpdateScrollbars (true);
	}


}
