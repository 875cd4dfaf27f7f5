/*
 * Turns a GameObject that has children named "Grid" and "Drag" and a UIScrollView into a
 * scrollable NGUI button list. Init finds those parts. Add then moves each button under the grid,
 * lets its "Button" child drag the scroll view, repositions the grid, and resizes the Drag
 * collider and widget to cover every cell so drags in empty space also scroll. Add can also cache
 * each child's widget bounds by index; ClipSimpleButton reads that cache to disable buttons
 * scrolled out of the panel's clip area, so it needs Add to have run with bounds enabled first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torravan
{
public class ScrollViewBase : MonoBehaviour
{
	protected GameObject grid;
	protected GameObject drag;
	protected UIScrollView scrollView;
	protected UIWidget dragWidget;

	/// <summary>
	/// Keyed by each child's index under the grid when Add ran. A lookup throws if Add skipped the
	/// bounds or children were added later, and the indices go stale if children are reordered or
	/// removed.
	/// </summary>
	protected Dictionary<int, Bounds> boundDict = new Dictionary<int, Bounds>();

	public static ScrollViewBase Create(GameObject go, List<GameObject> btnList)
	{
		ScrollViewBase ret = go.AddComponent<ScrollViewBase>();
		ret.Init(btnList);
		return ret;
	}

	protected void Init(List<GameObject> btnList, bool isCalcBounds = true)
    {
        // FindChild returns null for a missing child, so the .gameObject access throws if "Grid"
        // or "Drag" is absent.
        grid = gameObject.transform.FindChild("Grid").gameObject;
        drag = gameObject.transform.FindChild("Drag").gameObject;
        dragWidget = drag.GetComponent<UIWidget>();
        scrollView = gameObject.GetComponent<UIScrollView>();
        scrollView.momentumAmount = 20f;

        Add(btnList, isCalcBounds);
    }
    protected void Add(List<GameObject> btnList, bool isCalcBounds = true)
    {
        if (btnList == null)
        {
            return;
        }

        foreach (var btn in btnList)
        {
            // Resetting local position and scale lets the grid's Reposition alone decide where
            // each button sits.
            btn.transform.parent = grid.transform;
            btn.transform.localPosition = Vector3.zero;
            btn.transform.localScale = Vector3.one;

            // Each button needs a child named "Button". It gets a UIDragScrollView, added if
            // absent, so touches on it scroll the view.
            var buttonGo = btn.transform.FindChild("Button").gameObject;
            UIDragScrollView ds = buttonGo.GetComponent<UIDragScrollView>();
            if (ds == null)
            {
                ds = buttonGo.AddComponent<UIDragScrollView>();
            }
            ds.scrollView = scrollView;
        }

        UIGrid uiGrid = grid.GetComponent<UIGrid>();
        uiGrid.Reposition();

        BoxCollider bc = drag.GetComponent<BoxCollider>();
        // Starting from the grid's position each time stops the offset added below from building
        // up over repeated Add calls.
        drag.transform.localPosition = grid.transform.localPosition;

		UIGrid gridComp = this.grid.GetComponent<UIGrid>();
        int childCount = grid.transform.childCount;
		Vector3 size = bc.size;
		if (gridComp.maxPerLine > 0)
		{
			size.x = gridComp.maxPerLine * gridComp.cellWidth;
			// Rows are rounded up with integer arithmetic: 7 children at 3 per line with
			// cellHeight 100 make (7+2)/3 = 3 rows, a height of 300.
			size.y = gridComp.cellHeight * ((childCount + gridComp.maxPerLine - 1) / gridComp.maxPerLine);

		}
		else
		{
	        // With no per-line limit the grid is one column, so only the height is recomputed and
	        // the collider keeps its width.
	        size.y = gridComp.cellHeight * childCount;
		}
        bc.size = size;

		var v = bc.center;
		// Moving down by half the height, less half a cell, puts the collider's top edge half a
		// cell above the grid origin; for 300 and 100 the shift is -100. Here v also carries the
		// collider's existing centre x and z into the offset.
		v.y = -size.y * 0.5f + gridComp.cellHeight * 0.5f;
		var vdrag = drag.transform.localPosition;
		vdrag = vdrag + v;
		drag.transform.localPosition = vdrag;
		if (dragWidget)
		{
			// The widget rect covers the same area as the collider, given by its bottom-left
			// corner and size.
			dragWidget.SetRect(vdrag.x - size.x * 0.5f, vdrag.y - size.y * 0.5f, size.x, size.y);
		}

        if (isCalcBounds)
        {
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                Transform child = grid.transform.GetChild(i);

                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child);
                boundDict[i] = b;
            }
        }
    }

	/// <summary>
	/// Repeats Add's collider sizing for a child count the caller gives instead of the actual
	/// children, and only when a Drag widget exists. Unlike Add, the offset here ignores the
	/// collider's centre.
	/// </summary>
	public void SetDragWidgetSize(int childCount)
	{
		if(dragWidget == null)
		{
			return;
		}
		
		BoxCollider bc = drag.GetComponent<BoxCollider>();
		drag.transform.localPosition = grid.transform.localPosition;

		UIGrid gridComp = this.grid.GetComponent<UIGrid>();
		Vector3 size = bc.size;
		if (gridComp.maxPerLine > 0)
		{
			size.x = gridComp.maxPerLine * gridComp.cellWidth;
			size.y = gridComp.cellHeight * ((childCount + gridComp.maxPerLine - 1) / gridComp.maxPerLine);

		}
		else
		{
	        size.y = gridComp.cellHeight * childCount;
		}

		Vector3 v = Vector3.zero;
		v.y = -size.y * 0.5f + gridComp.cellHeight * 0.5f;
		bc.size = size;

		var vdrag = drag.transform.localPosition;
		vdrag = vdrag + v;
		drag.transform.localPosition = vdrag;

		dragWidget.SetRect(vdrag.x - size.x * 0.5f, vdrag.y - size.y * 0.5f, size.x, size.y);
	}

    /// <summary>
    /// Empty virtual hooks that subclasses override for their own Unity lifecycle work.
    /// </summary>
    virtual public void Start()
    {
    }
    virtual public void Update()
    {
    }

    protected void ClipSimpleButton()
    {
        UIPanel panel = scrollView.gameObject.GetComponent<UIPanel>();
        // baseClipRegion.w is the clip height, so these two values are the top and bottom edges of
        // the visible window, shifted by clipOffset as the view scrolls.
        float torlateValue1 = panel.baseClipRegion.w * 0.5f + panel.clipOffset.y + panel.transform.localPosition.y;
        float torlateValue2 = -panel.baseClipRegion.w * 0.5f + panel.clipOffset.y + panel.transform.localPosition.y;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Transform trans = grid.transform.GetChild(i);
            Vector3 pos = trans.localPosition + panel.transform.localPosition + grid.transform.localPosition;
            SimpleButtonBase simpleButton = trans.gameObject.GetComponent<SimpleButtonBase>();
            if (simpleButton == null)
            {
                continue;
            }

            Bounds b = boundDict[i];
            
            // A button is disabled only when its bounds lie wholly above the top edge or wholly
            // below the bottom edge; any partial overlap keeps it enabled.
            if (pos.y + b.center.y - b.extents.y > torlateValue1
                || pos.y + b.center.y + b.extents.y < torlateValue2)
            {
                simpleButton.SetEnable(false, false, false);
            }
            else
            {
                simpleButton.SetEnable(true, false, false);
            }
        }
    }
};
}
