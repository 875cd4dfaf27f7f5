/*
 * Shows a pooled stamina bar that hides at zero percent. Otherwise it scales its width and shifts
 * its texture offset by a rate derived from the percentage.
 */
using UnityEngine;

public class PlayerItemStamina : GameBehaviour, ISpawnable
{
    [SerializeField] private float m_staminaBarMaxWidth;
    [SerializeField] private UITexture m_staminaBar;

    [SerializeField] private Vector3 m_initialLocalPosition = Vector3.zero;

    void ISpawnable.Despawn()
    {
        SpawnPoolUtility.DespawnUI("MainUIPool", GetTransform());
    }

    public static PlayerItemStamina Spawn(Transform parent)
    {
        const string Path =
            "Assets/AssetBundles/Init/Prefabs/SceneUI/PlayerItem/PlayerItemStamina.prefab";
        var prefab = Torravan.BundleResource.Load<GameObject>(Path);
        var t = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);
        var prc = t.GetComponent<PlayerItemStamina>();
        prc.Init();
        return prc;
    }

    private void Init()
    {
        var t = GetTransform();
        t.localPosition = m_initialLocalPosition;
    }

    public void SetPercentage(int percentage)
    {
        if (percentage == 0)
        {
            m_staminaBar.gameObject.SetActive(false);
        }
        else
        {
            m_staminaBar.gameObject.SetActive(true);
            // The rate and UV offset come from the match summary's stamina helpers, so both views
            // use the same mapping.
            float staminaRate = JuegoMatch.MatchSummary.SummaryPlayerStamina.CalcStaminaRate(percentage);
            Vector2 offset = JuegoMatch.MatchSummary.SummaryPlayerStamina.CalcMaterialOffset(staminaRate);
            // Only the horizontal UV offset moves. The existing UV width is kept, and the vertical
            // range covers the full texture.
            m_staminaBar.uvRect = new Rect(offset.x, 0, m_staminaBar.uvRect.width, 1);
            // Width is the serialized maximum times the rate, truncated to int. For example, a
            // maximum of 200 and a rate of 0.5 give 100.
            m_staminaBar.width = (int)(m_staminaBarMaxWidth * staminaRate);
        }
    }
}
