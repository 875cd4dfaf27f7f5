/*
 * Moves the given sprite buttons under an NGUI grid, lets them drag-scroll it, and fits the Drag
 * child's box collider to the grid's widget bounds. Init must run first, since the centering
 * callback reuses the stored grid, bounds and drag object.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class Scroller : MonoBehaviour {
	private UIGrid uiGrid;
	private UICenterOnChild uiCenterOnChild;
	private Bounds bounds;
	private GameObject drag;

	// Use this for initialization
	public void Init(List<SimpleSpriteButton> buttonList) {
		GameObject gridobj = transform.FindChild ("Grid").gameObject;
		uiGrid = gridobj.GetComponent<UIGrid> ();
		uiCenterOnChild = gridobj.GetComponent<UICenterOnChild> ();
		uiCenterOnChild.onCenter = onCenterCallback;


		for (int i = 0; i < buttonList.Count; i++) {
			SimpleSpriteButton button = buttonList [i];
			// Scale is saved before reparenting and restored after, which keeps each button's
			// local scale.
			Vector3 storeScale = button.transform.localScale;
			button.button.gameObject.AddComponent<UIDragScrollView>();
			button.gameObject.transform.SetParent (uiGrid.transform);
			button.gameObject.transform.localScale = storeScale;
		}

		GameObject dragobj = transform.FindChild ("Drag").gameObject;
		BoxCollider box = dragobj.GetComponent<BoxCollider> ();

		bounds = NGUIMath.CalculateRelativeWidgetBounds(uiGrid.transform, uiGrid.transform, true, true);
		box.size = bounds.size;
		// Bounds are relative to the grid, so adding its local position places the collider in the
		// parent's space.
		dragobj.transform.localPosition = bounds.center + uiGrid.transform.localPosition;
		drag = dragobj;
	}

	private void onCenterCallback(GameObject centeredObject) {
		uiGrid.enabled = true;
		drag.transform.localPosition = bounds.center + uiGrid.transform.localPosition;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
