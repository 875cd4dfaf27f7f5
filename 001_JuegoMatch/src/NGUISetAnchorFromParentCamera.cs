/*
 * Anchors a widget to the nearest Camera found by searching up from this object, or to the nearest
 * UIRoot if there is none, once at Start. SetAnchorFromParentCamera caches the found object and
 * uses either the assigned widget or the one on this object. It logs and returns false when either
 * is missing; otherwise it applies the anchor and update mode through NGUIUtil.SetAnchor.
 */
using UnityEngine;
using Torravan;

/**
 * 必要なUIRectの親にCameraがいる場合に、そのCameraをAnchorとして設定するクラスです。
 */
[DisallowMultipleComponent]
public class NGUISetAnchorFromParentCamera : MonoBehaviour {
	private GameObject anchorObj;
	public UIWidget widget;
	public UIRect.AnchorUpdate anchorUpdate;

	// Use this for initialization
	void Start () {
		SetAnchorFromParentCamera();
	}

	// Update is called once per frame
	void Update () {
	}

	public bool SetAnchorFromParentCamera(){
		if( anchorObj == null ){
			Camera cam = NGUITools.FindInParents<Camera>(gameObject);
			if( cam != null ){
				anchorObj = cam.gameObject;
			}

			if( anchorObj == null ){
				UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
				if( root != null ){
					anchorObj = root.gameObject;
				}
			}
		}

		if( anchorObj == null ){
			DebugUtils.Log("ERROR:NGUISetAnchorFromParentCamera: Not found Camera in parent. "+gameObject.name,DebugUtils.Hockey.SEND_NEVER);

			return false;
		}

		if( widget == null ){
			widget = GetComponent<UIWidget>();
		}

		if( widget == null ){
			DebugUtils.Log("ERROR:NGUISetAnchorFromParentCamera: Not found UIWidget. "+gameObject.name,DebugUtils.Hockey.SEND_NEVER);

			return false;
		}

		NGUIUtil.SetAnchor(widget,anchorObj.transform,anchorUpdate);

		return true;
	}
}
