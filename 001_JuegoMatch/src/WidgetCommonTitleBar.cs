/*
 * Title bar with an icon sprite and header text; Create instantiates the prefab under a parent and
 * Init sets both.
 */
using UnityEngine;
using Torravan;
using FOX3api;

public class WidgetCommonTitleBar : WidgetItem {
    [SerializeField] private UILabel headerLabel;
    [SerializeField] private UISprite iconSprite;

    public static WidgetCommonTitleBar Create(GameObject parent, string spriteName, string text)
    {
        GameObject goPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonTitleBar.prefab");
        GameObject go = NGUITools.AddChild(parent, goPrefab);
        go.name = typeof(WidgetCommonTitleBar).Name;

        WidgetCommonTitleBar widget = go.GetComponent<WidgetCommonTitleBar>();
        widget.Init(spriteName, text);
        return widget;
    }

    public void Init(string spriteName, string text)
    {
        SetSpriteName(spriteName);
        SetText(text);
    }

    public void SetText(string text)
    {
        // Removes the two-character sequence backslash-n rather than newline characters, so a
        // stored "A\nB" becomes "AB".
        headerLabel.text = text.Replace("\\n", string.Empty);
    }

    public void SetSpriteName(string spriteName)
    {
        iconSprite.spriteName = spriteName;
    }
}
