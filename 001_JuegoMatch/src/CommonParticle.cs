/*
 * Loads one of five particle effect prefabs, chosen by a screen effect type, from the bundle
 * resources. It instantiates the prefab under a parent, keeping the prefab's own local position,
 * rotation and scale, and attaches a CommonParticle component to the new instance. Create is the
 * entry point: GetPath maps the type to a prefab path, and the private Instantiate places the
 * instance.
 */
using UnityEngine;

public class CommonParticle : MonoBehaviour
{
    public static CommonParticle Create(GameObject parent, FOX3api.ConfigScreenEffectType type)
    {
        string path = GetPath(type);
        GameObject prefab = Torravan.BundleResource.Load<GameObject>(path);
        // Resolves to the private two-argument overload below, so the returned instance is already
        // parented and active.
        GameObject inst = Instantiate(prefab, parent.transform);

        CommonParticle particle = inst.AddComponent<CommonParticle>();
        particle.Init();

        return particle;
    }

    /// <summary>
    /// ローカル座標を考慮したインスタンス化.
    /// </summary>
    private static GameObject Instantiate(GameObject prefab, Transform parent)
    {        
        GameObject inst = Instantiate(prefab);
        inst.transform.SetParent(parent);
        inst.transform.localPosition = prefab.transform.localPosition;
        inst.transform.localRotation = prefab.transform.localRotation;
        inst.transform.localScale = prefab.transform.localScale;
        // If the instance was active, turning it off and on fires OnDisable and OnEnable once it
        // sits under the new parent. Either way it ends active, even if the prefab was saved
        // inactive.
        inst.SetActive(false);
        inst.SetActive(true);
        return inst;
    }

    private static string GetPath(FOX3api.ConfigScreenEffectType type)
    {
        switch (type)
        {
            case FOX3api.ConfigScreenEffectType.SNOW:
                return "Init/CommonEffect/Particles/Prefabs/Particle_Snow.prefab";
            case FOX3api.ConfigScreenEffectType.SAKURA:
                return "Init/CommonEffect/Particles/Prefabs/Particle_Sakura.prefab";
            case FOX3api.ConfigScreenEffectType.MOMIZI:
                return "Init/CommonEffect/Particles/Prefabs/Particle_Momizi.prefab";
            case FOX3api.ConfigScreenEffectType.RAIN:
                return "Init/CommonEffect/Particles/Prefabs/Particle_Rain.prefab";
            case FOX3api.ConfigScreenEffectType.CONFETTI:
                return "Init/CommonEffect/Particles/Prefabs/Particle_Confetti.prefab";
            // A type with no case hits the assertion and yields a null path for Create to load.
            default:
                Torravan.DebugUtils.Assert(false, "Unknown particle type: " + type, Torravan.DebugUtils.Hockey.SEND_ALWAYS);
                return null;
        }
    }
    
    void Init()
    {

    }

}
