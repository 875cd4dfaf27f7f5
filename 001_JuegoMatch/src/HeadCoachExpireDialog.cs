/*
 * Shows a one-button dialog that displays a head coach portrait from a FOX3api.ConfigKadaiManager.
 * InitParam.Create fixes a single center button, a 658 by 788 size, the Normal body and the
 * HeadCoachExpireDialog prefab, and stores the texts, callback and manager config. Create adds the
 * component to a GameObject and calls Init. Init runs base.Init first, then builds a
 * KadaiManagerItem in the Dialog/HeadCoach slot of the dialog.
 */
using UnityEngine;
using Torravan;

public class HeadCoachExpireDialog : DialogBase
{
    private HeadCoachExpireDialog.InitParam _initParam;

    public static HeadCoachExpireDialog Create(GameObject go, HeadCoachExpireDialog.InitParam initParam)
    {
        HeadCoachExpireDialog headCoachExpireDialog = go.AddComponent<HeadCoachExpireDialog>();
        headCoachExpireDialog.Init(initParam);
        return headCoachExpireDialog;
    }
    private void Init(HeadCoachExpireDialog.InitParam initParam)
    {
        _initParam = initParam;
        base.Init(initParam);
        GameObject gameObject = dialog.gameObject;
        // The lookup comes after base.Init because it searches below dialog. A missing
        // Dialog/HeadCoach child makes the next lines throw on a null transform.
        Transform transform = gameObject.transform.FindChild("Dialog/HeadCoach");
        KadaiManagerItem.Options options;
        options = new KadaiManagerItem.Options();
        options.configKadaiManager = _initParam.configKadaiManager;
        options.faceType = KadaiManagerItem.FaceType.Normal;
        options.scale = new Vector2(1f, 1f);
        KadaiManagerItem kadaiManagerItem = KadaiManagerItem.Create(transform.gameObject, options);
        UIWidget component = kadaiManagerItem.gameObject.GetComponent<UIWidget>();
        // The created item takes the placeholder widget's depth, so it stacks with the rest of the
        // prefab as the slot would.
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
        /// <summary>
        /// Size applied by InitParam.Create; callers of Create cannot pass another one.
        /// </summary>
        public static readonly Vector2 defaultSize = new Vector2(658f, 788f);

        public static HeadCoachExpireDialog.InitParam Create(string title, string message, string buttonCenter, FOX3api.ConfigKadaiManager configKadaiManager, SimpleButtonBase.buttonCallBack callback)
        {
            HeadCoachExpireDialog.InitParam initParam = new HeadCoachExpireDialog.InitParam();
			initParam.buttonType = DialogBase.ButtonType.One;
            initParam.size = defaultSize;
            initParam.title = title;
            initParam.message = message;
            initParam.buttonCenter = buttonCenter;
            initParam.callback = callback;
            initParam.configKadaiManager = configKadaiManager;
            initParam.bodyName = "Normal";
			initParam.customPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/HeadCoachExpireDialog.prefab");
            return initParam;
        }
    }
}
