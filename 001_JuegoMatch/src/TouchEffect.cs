/*
 * Builds a pool of 20 touch particle effects under a new TouchEffect object parented to the UI's
 * top resident object. Create adds the component and runs Init. Each effect is instantiated from
 * the same prefab, put on the NGUITOP layer, stopped, deactivated and kept in effectList.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class TouchEffect : SingletonMono<TouchEffect>
{
    /// <summary>
    /// Pool size; Init creates exactly this many effects.
    /// </summary>
    int maxEffect = 20;
    List<ParticleSystem> effectList = new List<ParticleSystem>();

    public static TouchEffect Create(GameObject go)
    {
        TouchEffect _tef = go.AddComponent<TouchEffect>();
        _tef.Init();

        return _tef;
    }

    void Init()
    {
        GameObject uiParentObj = UIManager.instance.topResident;
        GameObject effectParentObj = new GameObject("TouchEffect");
        effectParentObj.transform.SetParent(uiParentObj.transform);
        // Zero local position and unit scale keep the pool aligned with its UI parent.
        effectParentObj.transform.localPosition = Vector3.zero;
        effectParentObj.transform.localScale = Vector3.one;
        GameObjectHelper.ChangeLayer(effectParentObj, (int)LayerDef.Layer.NGUITOP);

        for (int i = 0; i < maxEffect; i++)
        {
            GameObject prfEffectObj = BundleResource.Load<GameObject>("AnimationData/Assets/EffectPrefab/Touch_Effect.prefab");
            GameObject effectObj = NGUITools.AddChild(effectParentObj, prfEffectObj);
            GameObjectHelper.ChangeLayer(effectObj, (int)LayerDef.Layer.NGUITOP);

            ParticleSystem effect = effectObj.GetComponent<ParticleSystem>();
            // Stopped and deactivated so nothing plays until an effect is activated.
            effect.Stop();

            effectList.Add(effect);

            effectObj.SetActive(false);
        }
    }

    void Update()
    {
    }
}
