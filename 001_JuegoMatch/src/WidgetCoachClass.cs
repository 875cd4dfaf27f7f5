/*
 * Instantiates the coach class prefab and shows the class icon texture for a rarity, starting at
 * rarity 1.
 */
using UnityEngine;

using Torravan;

public class WidgetCoachClass : MonoBehaviour
{
    [SerializeField]
    private UITexture m_ClassIcon;

	/// <summary>
	/// Unity calls Reset in the editor; here it fills the icon reference from the child
	/// "ClassIcon".
	/// </summary>
	void Reset()
	{
		Transform tr = transform;

        m_ClassIcon = tr.FindChild("ClassIcon").GetComponent<UITexture>();
	}

	public static WidgetCoachClass Create(GameObject parent)
	{
		GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCoachClass.prefab");
		GameObject inst = NGUITools.AddChild(parent, prefab);
		
		WidgetCoachClass script = inst.GetComponent<WidgetCoachClass>();
		script.Init();

		return script;
	}

    private void Init()
    {
        SetIcon(1);
	}

    public void SetIcon(int rarity)
    {
        Texture texture = KadaiCoachTextureLoader.LoadClassIconTexture(rarity);
        // If no texture loads, the previous icon stays.
        if (texture != null)
            m_ClassIcon.mainTexture = texture;
    }
}
