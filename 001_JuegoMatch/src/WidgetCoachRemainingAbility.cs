/*
 * Instantiates the remaining-ability prefab and shows an integer count in its label, starting at
 * 0.
 */
using UnityEngine;

using Torravan;

public class WidgetCoachRemainingAbility : MonoBehaviour
{
    [SerializeField]
    private UILabel m_RemainingCount;

	/// <summary>
	/// Editor Reset finds the label in the child "RemainingCount".
	/// </summary>
	void Reset()
	{
		Transform tr = transform;

        m_RemainingCount = tr.FindChild("RemainingCount").GetComponent<UILabel>();
	}

	public static WidgetCoachRemainingAbility Create(GameObject parent)
	{
		GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCoachRemainingAbility.prefab");
		GameObject inst = NGUITools.AddChild(parent, prefab);
		
		WidgetCoachRemainingAbility script = inst.GetComponent<WidgetCoachRemainingAbility>();
		script.Init();
		
		return script;
	}
	
    private void Init()
    {
        SetCount(0);
    }

    public void SetCount(int count)
    {
        m_RemainingCount.text = count.ToString();
    }
}
