using UnityEngine;
using Torravan;

/**
 * UIPanelのdepthを設定します。
 */
public class NGUISetDepthUIPanel : MonoBehaviour {
	public UIDef.PanelDepth panelDepth;

	/// <summary>
	/// When true, both Awake and Start leave the panel depth untouched.
	/// </summary>
	public bool notSet;

	void Awake(){
		// Set in both Awake and Start so the depth is in place early and again once the object
		// starts.
		SetDepth();
	}

	// Use this for initialization
	void Start () {
		SetDepth();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetDepth(){
		if( notSet ){
			return;
		}

		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if( panel != null ){
			panel.depth = (int)panelDepth;
		}
	}
}
