/*
 * Instantiates a pair of previous/next arrows and shows the left one, the right one, both or
 * neither according to Disp. It remembers the chosen mode for GetDisp and exposes the depth of the
 * arrows' UIPanel.
 */
using UnityEngine;

using Torravan;

/// <summary>
/// 前後ボタン用矢印Widget
/// </summary>
public class WidgetCommonArrow : MonoBehaviour
{
    public enum Disp
    {
        None = 0,
        Left,
        Right,
        Both,
    }

    public GameObject leftObj;
    public GameObject rightObj;
    public UIPanel uiPanel;
    private Disp disp;

    public static WidgetCommonArrow Create(GameObject parent, Disp _disp)
    {
        GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonArrow.prefab");
        GameObject inst = NGUITools.AddChild(parent, prefab);
        
        WidgetCommonArrow script = inst.GetComponent<WidgetCommonArrow>();
        script.Init(_disp);
        
        return script;
    }

    private void Init(Disp _disp)
    {
        SetDisp(_disp);
    }

    public void SetDisp(Disp _disp)
    {
        // Every case sets both arrows explicitly, so no visibility carries over from an earlier
        // mode.
        disp = _disp;

        switch(disp)
        {
            case Disp.None:
                leftObj.SetActive(false);
                rightObj.SetActive(false);
                break;
            case Disp.Left:
                leftObj.SetActive(true);
                rightObj.SetActive(false);
                break;
            case Disp.Right:
                leftObj.SetActive(false);
                rightObj.SetActive(true);
                break;
            case Disp.Both:
                leftObj.SetActive(true);
                rightObj.SetActive(true);
                break;
        }
    }

    public Disp GetDisp()
    {
        return disp;
    }

    /// <summary>
    /// Panel depth controls draw order against other panels, so callers can raise the arrows above
    /// a neighbouring panel.
    /// </summary>
    public int GetUIPanelDepth()
    {
        return uiPanel.depth;
    }

    public void SetUIPanelDepth(int depth)
    {
        uiPanel.depth = depth;
    }
}
