/*
 * Stretches this object's UIWidget vertically between a top and a bottom edge and recenters it, on
 * Start when autoStretch is set and on the next Update whenever stretchFlag is set. Each edge is
 * Free, keeping the widget's edge from its stored position and height, or Target, placed at an
 * anchor's local Y plus a target's local Y. SetupParams snapshots the positions and height once.
 * stretchFlag clears that snapshot, so the values are re-read from the current, possibly already
 * stretched, widget.
 */
using UnityEngine;

/**
 * アンカー指定でスポライトの長さを伸ばす際のクラス.
 */
public class NGUIWidgetStretch : MonoBehaviour {
	public enum StretchType{
		Free,
		Target,
	}

	public bool stretchFlag;
	public bool autoStretch;

	public GameObject topAnchorObj;
	public GameObject topTargetObj;
	public StretchType topType = StretchType.Free;
	public GameObject bottomAnchorObj;
	public GameObject bottomTargetObj;
	public StretchType bottomType = StretchType.Free;

	bool onceSetupParam = false;
	Vector3 localPos;
	Vector3 topAnchorPos;
	Vector3 topTargetPos;
	Vector3 bottomAnchorPos;
	Vector3 bottomTargetPos;
	int orgHeight;
	UIWidget myWidget;

	void Update () {
		if( stretchFlag ){
			onceSetupParam = false;

			stretchFlag = false;
			Stretch();
		}
	}

	void Awake(){
		onceSetupParam = false;
	}

	void Start(){
		if( autoStretch ){
			autoStretch = false;
			Stretch();
		}
	}

	void SetupParams(){
		if( onceSetupParam ){
			return;
		}

		onceSetupParam = true;
		localPos = gameObject.transform.localPosition;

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

		myWidget = GetComponent<UIWidget>();
		if( myWidget != null ){
			orgHeight = myWidget.height;
		}
	}

	public void Stretch(){
		Debug.Log("Stretch");

		SetupParams();

		// Without a UIWidget, Stretch logs an error and changes nothing.
		if( myWidget == null ){
			Debug.LogError("NGUIWidgetStretch:Not Found UIWidget");
			return;
		}

		float topPosY;
		switch(topType){
		case StretchType.Free:
		default:
			// orgHeight is an int, so orgHeight / 2 truncates, e.g. a height of 101 at y 0 gives a
			// Free top edge of 50 and a bottom edge of -50.
			topPosY = localPos.y+(orgHeight/2);
			break;
		case StretchType.Target:
			topPosY = topAnchorPos.y + topTargetPos.y;
			break;
		}
		float bottomPosY;
		switch(bottomType){
		case StretchType.Free:
		default:
			bottomPosY = localPos.y-(orgHeight/2);
			break;
		case StretchType.Target:
			bottomPosY = bottomAnchorPos.y + bottomTargetPos.y;
			break;
		}


		float height = Mathf.Abs(topPosY-bottomPosY);

		float localCenter = height/2.0f;
		float posY = topPosY-localCenter;

		gameObject.transform.localPosition = new Vector3(localPos.x,posY,localPos.z);

		// Since Abs is used, swapped top and bottom values still yield a positive height.
		myWidget.height = (int)height;
	}
}
