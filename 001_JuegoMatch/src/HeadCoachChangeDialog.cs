/*
 * Shows a one-button dialog with a head coach portrait built from a FOX3api.ConfigKadaiManager.
 * InitParam.Create gathers the title, message, center label, callback and manager config. It also
 * fixes the 658 by 788 size, the Normal body and the HeadCoachChangeDialog prefab from the bundle.
 * HeadCoachChangeDialog.Create then adds the component to the given GameObject and runs Init. Init
 * lets the base dialog set up first, then fills the prefab's Dialog/HeadCoach slot with a
 * KadaiManagerItem.
 */
using UnityEngine;
using Torravan;

public class HeadCoachChangeDialog : DialogBase
{
    /// <summary>
    /// Kept so Init can read configKadaiManager, which the base InitParam does not carry, after
    /// base.Init has taken the same object.
    /// </summary>
    private HeadCoachChangeDialog.InitParam _initParam;

    public static HeadCoachChangeDialog Create(GameObject go, HeadCoachChangeDialog.InitParam initParam)
    {
        HeadCoachChangeDialog headCoachChangeDialog = go.AddComponent<HeadCoachChangeDialog>();
        headCoachChangeDialog.Init(initParam);
        return headCoachChangeDialog;
    }
    private void Init(HeadCoachChangeDialog.InitParam initParam)
    {
        _initParam = initParam;
        base.Init(initParam);
        GameObject gameObject = dialog.gameObject;
        // The search runs under dialog and only after base.Init. The prefab must contain
        // Dialog/HeadCoach; if FindChild returns null, the following uses of transform throw.
        Transform transform = gameObject.transform.FindChild("Dialog/HeadCoach");
        KadaiManagerItem.Options options;
        options = new KadaiManagerItem.Options();
        options.configKadaiManager = _initParam.configKadaiManager;
        options.faceType = KadaiManagerItem.FaceType.Normal;
        options.scale = new Vector2(1f, 1f);
        KadaiManagerItem kadaiManagerItem = KadaiManagerItem.Create(transform.gameObject, options);
        UIWidget component = kadaiManagerItem.gameObject.GetComponent<UIWidget>();
        // Copies the slot's own UIWidget depth onto the new item, so the portrait draws at the
        // depth the placeholder was given in the prefab.
        component.depth = transform.GetComponent<UIWidget>().depth;
    }
    public override void Start()
    {
        base.Start();
    }
    public override void Update()
    {
        base.Update();
    }

    public class InitParam : DialogBase.InitParam
    {
        public FOX3api.ConfigKadaiManager configKadaiManager;
        public static readonly Vector2 defaultSize = new Vector2(658f, 788f);

        public static HeadCoachChangeDialog.InitParam Create(string title, string message, string buttonCenter, FOX3api.ConfigKadaiManager configKadaiManager, SimpleButtonBase.buttonCallBack callback)
        {
            HeadCoachChangeDialog.InitParam initParam = new HeadCoachChangeDialog.InitParam();
			initParam.buttonType = DialogBase.ButtonType.One;
            initParam.size = defaultSize;
            initParam.title = title;
            initParam.message = message;
            initParam.buttonCenter = buttonCenter;
            initParam.callback = callback;
            initParam.configKadaiManager = configKadaiManager;
            initParam.bodyName = "Normal";
			initParam.customPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/HeadCoachChangeDialog.prefab");
            return initParam;
        }
    }
}
