/*
 * One event point row: two labels that show an event's title and the points gained from it. Reset
 * fills the label references from the Name and Points children, and SetPoint writes the data into
 * those labels.
 */
using UnityEngine;

using Torravan;

namespace MatchResult
{

// イベント達成ポイント
public class EventPoint : MonoBehaviour
{
    public struct EventPointData
    {
        public string Title;
        public int Points;
    }

    [SerializeField]
    UILabel m_EventName;

    [SerializeField]
    UILabel m_Points;

    // ----------------------------------------------------
    // イベントポイント作成
    // ----------------------------------------------------
    public static EventPoint Create(GameObject go)
    {
        // Uses GetComponent rather than AddComponent, so the GameObject must already carry
        // EventPoint with its labels assigned.
        var c = go.transform.GetComponent<EventPoint>();
        c.Init();
        return c;
    }

    // ----------------------------------------------------
    // 初期化
    // ----------------------------------------------------
    void Init()
    {
    }

    // ----------------------------------------------------
    // コンポーネント参照取得
    // ----------------------------------------------------
    void Reset()
    {
        var t = transform;
        m_EventName = t.FindChild("Name").GetComponent<UILabel>();
        m_Points = t.FindChild("Points").GetComponent<UILabel>();
    }

    // ----------------------------------------------------
    // イベント情報をセット
    // ----------------------------------------------------
    public void SetPoint(EventPointData pointData)
    {
        // A null title shows as empty text. Points get a leading plus, so 30 reads "+30".
        m_EventName.text = pointData.Title ?? string.Empty;
        m_Points.text = "+" + pointData.Points.ToString();
    }
}

}
