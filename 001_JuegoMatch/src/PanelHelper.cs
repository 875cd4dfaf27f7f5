/*
 * Places widgets in an NGUI panel one after another, either stacking downward or running left to
 * right, with a margin between them. Both AddChild overloads assert that the parent has a UIPanel,
 * instantiate the widget as its child and pass it to SetPosition. The resource-path overload loads
 * the prefab first. A helper instance keeps a running position, so it serves one panel's sequence
 * of items. The vertical start is fixed from the first widget placed.
 */
using Torravan;
using UnityEngine;

public class PanelHelper
{
    private float positionY;
    private float positionX;
    private bool positionYSet;

    public PanelHelper() { }

    public GameObject AddChild(GameObject parent, string prefabResourcePath, int margin)
    {
        var panel = parent.GetComponent<UIPanel>();
        DebugUtils.Assert(panel != null, "you can only add objects to panels", DebugUtils.Hockey.SEND_ALWAYS);
        DebugUtils.Assert(prefabResourcePath != null, "must specify a resource path", DebugUtils.Hockey.SEND_ALWAYS);

        GameObject prefab = BundleResource.Load<GameObject>(prefabResourcePath);
        // This overload passes no flag, so loaded prefabs are always stacked vertically.
        return AddChild(parent, prefab, margin);
    }

    public GameObject AddChild(GameObject parent, GameObject widget, int margin, bool vertical = true)
    {
        var panel = parent.GetComponent<UIPanel>();
        DebugUtils.Assert(panel != null, "you can only add objects to panels", DebugUtils.Hockey.SEND_ALWAYS);
        DebugUtils.Assert(widget != null, "must specify a widget", DebugUtils.Hockey.SEND_ALWAYS);

        widget = NGUITools.AddChild(parent, widget);
        SetPosition(parent, widget, margin, vertical);
        return widget;
    }

    public void SetPosition(GameObject parent, GameObject widget, int margin, bool vertical = true)
    {
        // The start is computed once, before anything is placed. For a 600-high view and a 100-high first item,
        // the start is 250.
        if (!positionYSet)
        {
            var panel = parent.GetComponent<UIPanel>();
            positionY = (panel.GetViewSize().y - NGUIMath.CalculateRelativeWidgetBounds(widget.transform).size.y) / 2;
            positionYSet = true;
        }

        if (vertical)
        {
            widget.transform.localPosition = new Vector3(0, positionY, 0);
            // Moves the position down past the item. Example: a 100-high item with a margin of 10
            // moves it from 250 to 140.
            positionY -= (NGUIMath.CalculateRelativeWidgetBounds(widget.transform).size.y + margin);
        }
        else
        {
            // Horizontal items keep y at 0 and start at x 0. The first call still sets the
            // vertical start.
            widget.transform.localPosition = new Vector3(positionX, 0, 0);
            positionX += (NGUIMath.CalculateRelativeWidgetBounds(widget.transform).size.x + margin);
        }
    }
}
