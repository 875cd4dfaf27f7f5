/*
 * Shows four position slots (FW, MF, DF, GK). Each slot has a mask sprite, and the mask is hidden
 * when that position is recommended. SetPositions masks every slot, then unmasks each position
 * named by an entry in the list. Duplicate positions do no harm, and positions outside these four
 * are ignored. An empty list leaves all four masked.
 */
using System.Collections.Generic;

using UnityEngine;

using Torravan;

public class WidgetCoachRecommendPosition : MonoBehaviour
{
    [SerializeField]
    private UISprite m_FWMask;
    [SerializeField]
    private UISprite m_MFMask;
    [SerializeField]
    private UISprite m_DFMask;
    [SerializeField]
    private UISprite m_GKMask;

    /// <summary>
    /// Editor Reset looks up each mask under "Positions/&lt;pos&gt;/Mask".
    /// </summary>
    void Reset()
    {
        Transform tr = transform;
        Transform positionsTr = tr.FindChild("Positions");

        m_FWMask = positionsTr.FindChild("FW/Mask").GetComponent<UISprite>();
        m_MFMask = positionsTr.FindChild("MF/Mask").GetComponent<UISprite>();
        m_DFMask = positionsTr.FindChild("DF/Mask").GetComponent<UISprite>();
        m_GKMask = positionsTr.FindChild("GK/Mask").GetComponent<UISprite>();
    }

    public static WidgetCoachRecommendPosition Create(GameObject parent)
    {
        GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCoachRecommendPosition.prefab");
        GameObject inst = NGUITools.AddChild(parent, prefab);
        
        WidgetCoachRecommendPosition script = inst.GetComponent<WidgetCoachRecommendPosition>();
        script.Init();
        
        return script;
    }
    
    private void Init()
    {
        Clear();
    }

    private void Clear()
    {
        SetFW(false);
        SetMF(false);
        SetDF(false);
        SetGK(false);
    }

    public void SetPositions(List<KadaiProxy.PlayerKadai> playerKadais)
    {
        // Clearing first stops positions from an earlier call from staying unmasked.
        Clear();

        for (int i = 0, max = playerKadais.Count; i < max; ++i)
        {
            var pos = playerKadais[i].configKadaiItem.pos;

            switch (pos)
            {
                case FOX3api.ConfigKadaiPosition.FW:
                    SetFW(true);
                    break;
                case FOX3api.ConfigKadaiPosition.MF:
                    SetMF(true);
                    break;
                case FOX3api.ConfigKadaiPosition.DF:
                    SetDF(true);
                    break;
                case FOX3api.ConfigKadaiPosition.GK:
                    SetGK(true);
                    break;
            }
        }
    }

    /// <summary>
    /// The flag is inverted on purpose: a recommended position hides its mask, and a position that
    /// is not recommended stays covered.
    /// </summary>
    public void SetFW(bool isRecommend)
    {
        m_FWMask.gameObject.SetActive(!isRecommend);
    }

    public void SetMF(bool isRecommend)
    {
        m_MFMask.gameObject.SetActive(!isRecommend);
    }

    public void SetDF(bool isRecommend)
    {
        m_DFMask.gameObject.SetActive(!isRecommend);
    }

    public void SetGK(bool isRecommend)
    {
        m_GKMask.gameObject.SetActive(!isRecommend);
    }
}
