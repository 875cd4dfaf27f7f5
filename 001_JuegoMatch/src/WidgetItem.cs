/*
 * Base MonoBehaviour for list widgets, with helpers that act on its own GameObject. They add a
 * UIDragScrollView once, set the depth of the root UIWidget, shift every child UIWidget's depth by
 * an offset, and toggle the active state.
 */
using UnityEngine;

/// <summary>
/// WidgetItemの組み合わせのWidgetBase
/// </summary>
public class WidgetItem : MonoBehaviour
{
    /// <summary>
    /// 自分のRootにDragScrollを追加する
    /// </summary>
    public void AddDragScrollView()
    {
        // The check means repeated calls never add a second UIDragScrollView.
        if (gameObject.GetComponent<UIDragScrollView>() == null)
        {
            gameObject.AddComponent<UIDragScrollView>();
        }
    }

    /// <summary>
    /// 深度の変更
    /// </summary>
    public void SetDepth(int depth)
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.depth = depth;
        }
    }

    /// <summary>
    /// 相対で深度をディープ
    /// </summary>
    public void AddDepth(int depth, bool includeInactive = false)
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>(includeInactive);

        // The shift is relative to each widget's current depth, so two calls with 5 move a widget
        // at depth 3 to 13.
        for (int i = 0, max = widgets.Length; i < max; i++)
        {
            if (widgets[i] != null)
            {
                widgets[i].depth += depth;
            }
        }
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
