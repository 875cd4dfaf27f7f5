/*
 * Places a rarity icon. Create instantiates the prefab under a parent, adds this component and
 * calls Init, which takes the Image child's UITexture and requests the texture for the rarity id.
 * SetDepth and SetSize act on that texture and do nothing when no Image child was found.
 */
using UnityEngine;
using Torravan;
using FOX3api;

public class WidgetCommonRarityIcon : MonoBehaviour
{
    public struct Options
    {
        public int rarityId;
        public int depth;
    }

    public UITexture imageTexture = null;

    // Dynamic生成
    // 呼び出し側はこの関数で生成してUIPanelの子にすること
    public static WidgetCommonRarityIcon Create(GameObject parent, Options options)
    {
        ProfilerUtility.BeginSample("WidgetCommonRarityIcon::Create()");

        GameObject goPrefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetCommonRarityIcon.prefab");
        GameObject go = NGUITools.AddChild(parent, goPrefab);
        go.name = "WidgetCommonRarityIcon:" + options.rarityId;

        WidgetCommonRarityIcon widget = go.AddComponent<WidgetCommonRarityIcon>();
        widget.Init(options);

        ProfilerUtility.EndSample();

        return widget;
    }

    public void Init(Options options)
    {
        Transform trImage = transform.FindChild ("Image");
        if ( trImage != null ) {
            imageTexture = trImage.gameObject.GetComponent<UITexture> ();

            int depth = options.depth;
            // Depth is copied to a local and applied inside the callback with the texture, so both
            // are set whenever the texture is delivered.
            PlayerItemTextureLoader.instance.GetRarityIconTexture(options.rarityId, (texture) =>
            {
               imageTexture.mainTexture = texture;
               imageTexture.depth = depth;
            });
        }
    }

    public void SetDepth(int depth)
    {
        if (imageTexture != null)
        {
            imageTexture.depth = depth;
        }
    }

    public void SetSize(Vector2 size)
    {
        if (imageTexture != null)
        {
            // Sizes are truncated to whole pixels: 63.9 becomes 63.
            imageTexture.width = (int)size.x;
            imageTexture.height = (int)size.y;
        }
    }
}
