/*
 * Shows the item ids won as a grid of item widgets and reveals them one by one. Init builds every
 * widget, grows the panel's height for extra grid lines and hides the object. Animate shows the
 * object and runs a coroutine that turns the items on at a fixed interval. SkipAnimation stops
 * that coroutine and shows all the items. Both paths end with IsFinished set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Torravan;

namespace MatchResult
{

// 獲得アイテム
public class Items : MonoBehaviour
{
    /// <summary>
    /// Seconds between revealing one item and the next, and also after the last one.
    /// </summary>
    const float DurationTime = 0.2f;

    [SerializeField]
    UIGrid m_Grid;

    WidgetCommonItem[] m_Items;

    public bool IsFinished { get; private set; }

    // ----------------------------------------------------
    // 獲得アイテム作成
    // ----------------------------------------------------
    public static Items Create(GameObject go, List<int> items)
    {
        var c = go.GetComponent<Items>();
        c.Init(items);
        return c;
    }

    // ----------------------------------------------------
    // 初期化
    // ----------------------------------------------------
    void Init(List<int> items)
    {
        IsFinished = false;

        SetItems(items);

        gameObject.SetActive(false);
    }

    // ----------------------------------------------------
    // コンポーネント参照取得
    // ----------------------------------------------------
    void Reset()
    {
        var t = transform;
        m_Grid = t.FindChild("Grid").GetComponent<UIGrid>();
    }

    // ------------------------------------------------
    // Item設定

    void SetItems(List<int> itemIds)
    {
        SetHeight(itemIds.Count);

        m_Items = new WidgetCommonItem[itemIds.Count];
        for (var i = 0; i < itemIds.Count; i++)
        {
            var item = CreateItem(itemIds[i]);
            m_Items[i] = item;
        }

        m_Grid.Reposition();
    }

    void SetHeight(int itemCount)
    {
        // Only grid lines beyond the first add height. Example: maxPerLine 5 and 12 items give
        // ceil(7 / 5) = 2 extra lines, so the height grows by twice cellHeight. Five or fewer
        // items leave the height unchanged.
        if (m_Grid.maxPerLine < itemCount)
        {
            int lineCount = Mathf.CeilToInt((float)(itemCount - m_Grid.maxPerLine) / m_Grid.maxPerLine);

            int heightDelta = (int)(lineCount * m_Grid.cellHeight);

            var widget = transform.GetComponent<UIWidget>();

            widget.SetDimensions(widget.width, widget.height + heightDelta);
        }
    }

    WidgetCommonItem CreateItem(int itemId)
    {
        var info = WidgetCommonItem.Create(m_Grid.gameObject, new WidgetCommonItem.Options
        {
            itemId = itemId,
            disableCollision = true
        });
        return info;
    }

    // ------------------------------------------------
    // Animation

    public void Animate()
    {
        // The object must be active before StartCoroutine, because Unity refuses to start a
        // coroutine on an inactive GameObject. Items are hidden first so the coroutine can reveal
        // them.
        gameObject.SetActive(true);

        foreach (var item in m_Items)
        {
            item.gameObject.SetActive(false);
        }

        StartCoroutine(AnimateCoroutine());
    }

    IEnumerator AnimateCoroutine()
    {
        foreach (var item in m_Items)
        {
            item.gameObject.SetActive(true);
            // Waits after each item, so n items take n times DurationTime; for example, 4 items
            // take 0.8 seconds. With no items, IsFinished is set at once.
            yield return new WaitForSeconds(DurationTime);
        }

        // Set when the coroutine finishes; SkipAnimation also sets IsFinished.
        IsFinished = true;
    }

    public void SkipAnimation()
    {
        gameObject.SetActive(true);

        // Stops the reveal coroutine so it cannot change items or IsFinished later.
        StopAllCoroutines();

        foreach (var item in m_Items)
        {
            item.gameObject.SetActive(true);
        }

        IsFinished = true;
    }
}

}
