/*
 * Shows one of four tactic icons by hiding every child and activating the one mapped to the
 * tactic, and can shift the depths of its visible widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;

/// <summary>
/// チームムードアイコン
/// </summary>
public class WidgetCommonTeamTypeIcon : MonoBehaviour
{
    /// <summary>
    /// Child object names per tactic; Setup looks the child up by this name.
    /// </summary>
    private Dictionary<ConfigTactic, string> nameList = new Dictionary<ConfigTactic, string> ()
    {
        {ConfigTactic.DEFENSIVE,"Type01"},
        {ConfigTactic.BALANCE,"Type02"},
        {ConfigTactic.OFFENSIVE,"Type03"},
        {ConfigTactic.NONE,"Type04"}
    };


    public void Setup (ConfigTactic type = ConfigTactic.DEFENSIVE ,bool isShowStyleText = true)
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // A tactic missing from the map leaves every child hidden.
        if (nameList.ContainsKey(type))
        {
            GameObject gameObj = transform.FindChild(nameList[type]).gameObject;
            gameObj.SetActive (true);
            gameObj.transform.FindChild ("TypeText").gameObject.SetActive (isShowStyleText);
        }
    }


    /// <summary>
    /// depth調整
    /// </summary>
    /// <param name="depth"></param>
    public void AdjustDepth(int depth)
    {
        // Only active widgets are included, so children hidden by Setup keep their depths; each
        // call adds to the current depth, so repeated calls accumulate.
        UIWidget[] widgets = this.transform.GetComponentsInChildren<UIWidget>(false);
        for (int i = 0, imax = widgets.Length; i < imax; ++i)
        {
            widgets[i].depth += depth;
        }
    }
}
