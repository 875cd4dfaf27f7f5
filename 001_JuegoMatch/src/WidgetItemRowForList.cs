/*
 * Builds one row of item icons for a list. Create instantiates the row prefab under a parent, and
 * Init picks the small or the big set of serialized slot parents. Init hides the other set's
 * container, spawns a WidgetCommonItem for each item id into consecutive slots, and hides the
 * slots left over. Callers use ItemsPerRow and GetWidgetSize to lay rows out, and both are only
 * meaningful after Init has run.
 */
using UnityEngine;
using Torravan;
using System.Collections.Generic;

/// <summary>
/// WidgetItemを登録するWidget
/// </summary>
public class WidgetItemRowForList : WidgetItem
{
    /// <summary>
    /// Height given to m_widget for BIG rows; SMALL rows keep the prefab's height.
    /// </summary>
    const int BIG_HEIGHT = 100;

    /// <summary>
    /// Rowの形状
    /// </summary>
    public enum RowType
    {
        SMALL,
        BIG,
    }

    /// <summary>
    /// Rowのオプション
    /// </summary>
    public struct Options
    {
        public List<int> itemsId;
        public RowType type;
    }

    [SerializeField]
    private List<GameObject> itemParentsSmall;

    [SerializeField]
    private List<GameObject> itemParentsBig;

    [SerializeField]
    private UIWidget m_widget;

    private int itemsPerRow;

    public int ItemsPerRow
    {
        get
        {
            return itemsPerRow;
        }
    }

    /// <summary>
    /// create
    /// </summary>
    public static WidgetItemRowForList Create(GameObject parent, Options options)
    {
        GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetItemRowForList.prefab");
        GameObject go = NGUITools.AddChild(parent, prefab);

        WidgetItemRowForList widget = go.TryAddComponent<WidgetItemRowForList>();
        // Init runs here, so ItemsPerRow is only set on rows built through Create.
        widget.Init(options);

        return widget;
    }

    private void Init(Options options)
    {
        int i = 0;
        List<GameObject> itemParents;
        if (options.type == RowType.BIG)
        {
            itemParents = itemParentsBig;
            // Hides the unused set's container, taken as the parent of that set's first slot.
            itemParentsSmall[0].transform.parent.gameObject.SetActive(false);
            m_widget.height = BIG_HEIGHT;
        }
        else
        {
            itemParents = itemParentsSmall;
            itemParentsBig[0].transform.parent.gameObject.SetActive(false);
        }

        // Item i goes into slot i. For example, 3 ids with 5 slots fill slots 0 to 2, and the next
        // loop hides slots 3 and 4.
        for (i = 0; i < options.itemsId.Count; i++)
        {
            WidgetCommonItem.Options option = new WidgetCommonItem.Options();
            option.itemId = options.itemsId[i];
            WidgetCommonItem widget = WidgetCommonItem.Create(itemParents[i], option);
            widget.AddDragScrollView();
        }

        // Continues from where the item loop stopped, so only empty slots are hidden.
        for (; i < itemParents.Count; i++)
        {
            itemParents[i].SetActive(false);
        }

        // Reports slot capacity, not how many items were placed.
        itemsPerRow = itemParents.Count;
    }

    public Vector2 GetWidgetSize()
    {
        return new Vector2(m_widget.width, m_widget.height);
    }
}
