/*
 * Shows the list of event points gained, one EventPoint row each, inside a widget sized to fit
 * them. Create gets the existing component, and Init builds the rows and hides the object. Later,
 * Animate or SkipAnimation shows the object and sets IsFinished straight away, which callers can
 * poll.
 */
using System.Collections.Generic;
using UnityEngine;

using Torravan;

namespace MatchResult
{
// イベントポイント
public class EventPoints : MonoBehaviour
{

    [SerializeField]
    UIWidget m_Widget;

    [SerializeField]
    UIGrid m_Grid;

    [SerializeField]
    GameObject m_EventPointPrefab;

    /// <summary>
    /// Lower bound on the widget height, used when the rows and margins together are shorter.
    /// </summary>
    [SerializeField]
    int m_MinHeight;

    /// <summary>
    /// Space added both above and below the rows, so it is counted twice in the height.
    /// </summary>
    [SerializeField]
    int m_TopBottomMergin;
    
    public bool IsFinished { get; private set; }
    
    // ----------------------------------------------------
    // イベントポイント作成
    // ----------------------------------------------------
    public static EventPoints Create(GameObject go, List<EventPoint.EventPointData> eventPoints)
    {
        var c = go.GetComponent<EventPoints>();
        c.Init(eventPoints);
        return c;
    }

    // ----------------------------------------------------
    // 初期化
    // ----------------------------------------------------
    void Init(List<EventPoint.EventPointData> eventPoints)
    {
        IsFinished = false;

        SetEventPoints(eventPoints);

        gameObject.SetActive(false);
    }

    // ----------------------------------------------------
    // コンポーネント参照取得
    // ----------------------------------------------------
    void Reset()
    {

    }

    void SetEventPoints(List<EventPoint.EventPointData> eventPoints)
    {
        // The height is twice the margin plus one grid cell per point, but never less than
        // m_MinHeight; the cell product is truncated to an int. Example: margin 10, cellHeight 40
        // and 3 points give 140. With 0 points the result is 20, or m_MinHeight if that is larger.
        m_Widget.height = Mathf.Max(
            m_TopBottomMergin * 2 + (int)(m_Grid.cellHeight * eventPoints.Count), m_MinHeight);

        for (int i = 0, count = eventPoints.Count; i < count; ++i)
        {
            CreateEventPoint(eventPoints[i]);
        }

        // Lays out the rows that were just added under the grid.
        m_Grid.Reposition();
    }

    EventPoint CreateEventPoint(EventPoint.EventPointData pointData)
    {
        GameObject prefabObj = NGUITools.AddChild(m_Grid.gameObject, m_EventPointPrefab);
        var eventPointComponent = EventPoint.Create(prefabObj);

        eventPointComponent.SetPoint(pointData);
        return eventPointComponent;
    }

    // ----------------------------------------------------
    // Sequenceハンドラ
    // ----------------------------------------------------
    void OnComplete(bool animated)
    {
        IsFinished = true;
    }

    // ----------------------------------------------------
    // Animationをセット
    // ----------------------------------------------------
    public void Animate()
    {
        // Both paths only show the object and finish at once; there is no timed sequence here.
        gameObject.SetActive(true);

        OnComplete(true);
    }

    public void SkipAnimation()
    {
        gameObject.SetActive(true);

        OnComplete(false);
    }
}

}
