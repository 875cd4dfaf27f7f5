/*
 * Builds a UI item that shows a texture chosen by an image id, a face type and a size. Create
 * instantiates the prefab under a parent, names it after the config id, attaches this component
 * and calls Init. Init applies the scale and an optional depth, picks the image id and passes it
 * to SetManager. SetManager fetches the texture from the shared PlayerItemTextureLoader, either
 * synchronously or through a callback, then sizes the UITexture to match the SizeType.
 */
using UnityEngine;
using Torravan;
using FOX3api;

/// <summary>
/// クエ挑戦級モンスターのアイテム
/// </summary>
public class KadaiManagerItem : WidgetItem
{
    public enum FaceType
    {
        Normal = 1,
    }

    public enum SizeType
    {
        Default = 0,    // 400× 400
        Small   = 1,    // 128× 128
    }

    public struct Options
    {
        public ConfigKadaiManager configKadaiManager;
        public FaceType faceType;
        public Vector2 scale;
        public int depth;
        public bool isSyncLoadAsset;
        public SizeType sizeType;
    }

    public static KadaiManagerItem Create(GameObject parent, Options options)
    {
        var prefab = Torravan.BundleResource.Load<GameObject>("Prefabs/SceneUI/PlayerItem/KadaiManagerItem.prefab");
        var gameObj = NGUITools.AddChild(parent, prefab);
        gameObj.name = "KadaiManagerItem" + options.configKadaiManager.id;
        // The component is added here, so SetManager's GetComponent<UITexture>() relies on the
        // prefab already carrying a UITexture.
        var kadai = gameObj.AddComponent<KadaiManagerItem>();
        kadai.Init(options);
        return kadai;
    }

    public void Init(Options options)
    {
        // サイズ調整
        transform.localScale = options.scale;

        // A depth of zero or below keeps whatever depth the prefab has.
        if (options.depth > 0)
        {
            SetDepth(options.depth);
        }

        // イメージIDが未定義なら、クエ挑戦級モンスターIDを見に行く
        string imageId = string.IsNullOrEmpty(options.configKadaiManager.imageId) ? options.configKadaiManager.id.ToString() : options.configKadaiManager.imageId;
        // With an empty imageId and a config id of 12, the loader is asked for "12".
        SetManager(imageId, (int)options.faceType, options.sizeType, options.isSyncLoadAsset);
    }

    private void SetManager(string imageId, int faceType, SizeType sizeType, bool isSync)
    {
        UITexture texture = gameObject.GetComponent<UITexture>();
        if (isSync)
        {
            // 同期ロード
            texture.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance.GetKadaiManagerItemTexture(imageId, faceType, sizeType);
            SetDimensionFromSizeType(texture, sizeType);
        }
        else
        {
            // 非同期ロード
            SingletonMono<PlayerItemTextureLoader>.instance.GetKadaiManagerItemTexture(imageId, faceType, sizeType, (singleTexture) => 
            {
                // A null result from the loader leaves the current texture and its dimensions
                // untouched.
                if (singleTexture != null)
                {
                    texture.mainTexture = singleTexture;
                    SetDimensionFromSizeType(texture, sizeType);
                }
            });
        }
    }

    private void SetDimensionFromSizeType(UITexture texture, SizeType sizeType)
    {
        if (texture == null) return;

        // A SizeType other than the two listed leaves width and height as they were.
        switch (sizeType)
        {
            case SizeType.Default:
                texture.width  = 400;
                texture.height = 400;
                break;
            case SizeType.Small:
                texture.width  = 128;
                texture.height = 128;
                break;
        }
    }
}
