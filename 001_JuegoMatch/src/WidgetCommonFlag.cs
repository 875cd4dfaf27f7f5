/*
 * Instantiates the flag prefab under a parent, adds this component, and shows the flag texture for
 * the given nationality in the prefab's Image child.
 */
using Torravan;
using UnityEngine;

public class WidgetCommonFlag : MonoBehaviour
{
    public struct Options
    {
        public int nationalityId;
        public int width;
        public int height;
    }

    public static WidgetCommonFlag Create(GameObject parent, Options options)
    {
        GameObject WidgetCommonFlagPrefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetCommonFlag.prefab");
        GameObject goWidgetCommonFlag = NGUITools.AddChild(parent, WidgetCommonFlagPrefab);
        goWidgetCommonFlag.name = "WidgetCommonFlag";

        WidgetCommonFlag wcf = goWidgetCommonFlag.AddComponent<WidgetCommonFlag>();
        wcf.Init(options);

        return wcf;
    }

    /// <summary>
    /// A width or height of zero or less keeps the size set in the prefab.
    /// </summary>
    public void Init(Options options)
    {
        UITexture imageTexture;
        imageTexture = transform.FindChild("Image").GetComponent<UITexture>();
        imageTexture.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance.LoadNationalFlagImageTexture(options.nationalityId);
        if (options.width > 0)
        {
            imageTexture.width = options.width;
        }
        if (options.height > 0)
        {
            imageTexture.height = options.height;
        }


    }
}
