/*
 * A pooled corner icon that can be tinted gray and restored. Spawn takes an instance from
 * MainUIPool and resets its local position and scale to the serialized values. Awake records the
 * widget's starting color, and Reset restores it both when greying is cleared and when the icon is
 * despawned, so a reused instance does not carry over a gray tint.
 */
using UnityEngine;

public class PlayerItemSpecialIcon : GameBehaviour, ISpawnable
{
    [SerializeField] private bool m_canBeGreyedOut;

    [SerializeField] private UIWidget m_widget;

    private Color m_initialWidgetColor;

    [SerializeField] private Vector3 m_initialLocalPosition = Vector3.zero;
    [SerializeField] private Vector3 m_initialLocalScale = Vector3.one;

    void ISpawnable.Despawn()
    {
        Reset();
        SpawnPoolUtility.DespawnUI("MainUIPool", GetTransform());
    }

    /// <summary>
    /// 天井や限界突破、転生、「TYPE」とか右下にいるのを生成
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static PlayerItemSpecialIcon Spawn(GameObject prefab, Transform parent)
    {
        var t = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);
        var prc = t.GetComponent<PlayerItemSpecialIcon>();
        prc.Init();
        return prc;
    }

    protected override void Awake()
    {
        base.Awake();

        // This is captured once per instance, so restoring brings back the prefab's color rather
        // than the last tint.
        m_initialWidgetColor = m_widget.color;
    }

    private void Init()
    {
        var t = GetTransform();
        t.localPosition = m_initialLocalPosition;
        t.localScale = m_initialLocalScale;
    }

    public void TryGreyOut(bool value)
    {
        // Icons not flagged as greyable ignore both grey and restore requests.
        if (!m_canBeGreyedOut)
            return;

        if (value)
        {
            m_widget.color = Color.gray;
        }
        else
        {
            Reset();
        }
    }

    public UIWidget GetUIWidget()
    {
        return m_widget;
    }

    public Vector3 GetInitialLocalPosition()
    {
        return m_initialLocalPosition;
    }

    public Vector3 GetInitialLocalScale()
    {
        return m_initialLocalScale;
    }

    /// <summary>
    /// This is called from both TryGreyOut(false) and Despawn.
    /// </summary>
    private void Reset()
    {
        m_widget.color = m_initialWidgetColor;
    }
}
