/*
 * Resizes a scroll view vertically between a top and a bottom edge and recenters it; setting
 * stretchFlag triggers one Stretch on the next Update. Each edge is either Free, keeping the
 * original edge derived from the stored position and clip height, or Target, placed at an anchor's
 * local Y plus a target's local Y. SetupParams snapshots the original position and clip region
 * once. A later stretchFlag restores those values and clears the snapshot, so each stretch
 * measures from the restored layout.
 */
using UnityEngine;

public class NGUIScrollStretch : MonoBehaviour {
	public enum StretchType{
		Free,
		Target,
	}

	public bool stretchFlag;

	public GameObject topAnchorObj;
	public GameObject topTargetObj;
	public StretchType topType = StretchType.Free;
	public GameObject bottomAnchorObj;
	public GameObject bottomTargetObj;
	public StretchType bottomType = StretchType.Free;

	public float topPanelMargin;
	public float bottomPanelMargin;

	public UIWidget scrollBack;
	public UIPanel scrollPanel;
	public UIScrollBar scrollBar;

	bool onceSetupParam = false;
	Vector3 localPos;
	Vector4 panelClipRegion;
	Vector3 panelPos;
	Vector3 topAnchorPos;
	Vector3 topTargetPos;
	Vector3 bottomAnchorPos;
	Vector3 bottomTargetPos;

	// Update is called once per frame
	void Update () {
		if( stretchFlag ){
			if( onceSetupParam ){
				gameObject.transform.localPosition = localPos;
				if( scrollPanel != null ){
					scrollPanel.baseClipRegion = panelClipRegion;
				}
			}
			onceSetupParam = false;

			stretchFlag = false;
			Stretch();
		}
	}

	void Awake(){
		onceSetupParam = false;
	}

	void SetupParams(){
		if( onceSetupParam ){
			return;
		}

		onceSetupParam = true;
		localPos = gameObject.transform.localPosition;

		if( scrollPanel != null ){
			panelClipRegion = scrollPanel.baseClipRegion;
		}

		if( scrollPanel != null ){
			panelPos = scrollPanel.gameObject.transform.localPosition;
		}

		if( topAnchorObj != null ){
			topAnchorPos = topAnchorObj.transform.localPosition;
		}

		if( topTargetObj != null ){
			topTargetPos = topTargetObj.transform.localPosition;
		}

		if( bottomAnchorObj != null ){
			bottomAnchorPos = bottomAnchorObj.transform.localPosition;
		}

		if( bottomTargetObj != null ){
			bottomTargetPos = bottomTargetObj.transform.localPosition;
		}
	}

	public void Stretch(){
		Debug.Log("Stretch");

		SetupParams();

		float topPosY;
		switch(topType){
		case StretchType.Free:
		default:
			// Free top edge is object Y plus panel Y plus half the clip height, e.g. 0 + 20 + 400
			// / 2 = 220.
			topPosY = localPos.y+panelPos.y + panelClipRegion.w/2.0f;
			break;
		case StretchType.Target:
			topPosY = topAnchorPos.y + topTargetPos.y;
			break;
		}
		float bottomPosY;
		switch(bottomType){
		case StretchType.Free:
		default:
			bottomPosY = localPos.y+panelPos.y - panelClipRegion.w/2.0f;
			break;
		case StretchType.Target:
			bottomPosY = bottomAnchorPos.y + bottomTargetPos.y;
			break;
		}

		Debug.Log("TOPy="+topPosY+" BTMy="+bottomPosY);

		float height = Mathf.Abs(topPosY-bottomPosY);
		Debug.Log("Height="+height);

		// The new center lies half the height below the top edge, e.g. a top of 220 and a bottom
		// of -180 give height 400 and center 20.
		float localCenter = height/2.0f;
		float posY = topPosY-localCenter;
		Debug.Log("topPos="+topPosY+" localCenter="+localCenter+" center="+posY);

		gameObject.transform.localPosition = new Vector3(localPos.x,posY,localPos.z);

		if( scrollBack != null ){
			// Heights are truncated to int before they are applied to the widgets.
			scrollBack.height = (int)height;
		}

		if( scrollBar != null ){
			if( scrollBar.foregroundWidget != null ){
				scrollBar.foregroundWidget.height = (int)height;
			}

			if( scrollBar.backgroundWidget != null ){
				scrollBar.backgroundWidget.height = (int)height;
			}
		}

		if( scrollPanel != null ){
			Vector4 tmpClip = panelClipRegion;
			// The panel keeps its original clip X, Y and width, but its height shrinks by both
			// margins, e.g. 400 - (10 + 10) = 380.
			tmpClip.w = height-(topPanelMargin+bottomPanelMargin);
			scrollPanel.baseClipRegion = tmpClip;
		}
	}
}
