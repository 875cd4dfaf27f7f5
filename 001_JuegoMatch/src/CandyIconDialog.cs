/*
 * Builds a one-button dialog from its own prefab that reveals a row of candy item icons one at a
 * time. Init creates every icon hidden, one per titleId entry, and hooks the end of the dialog-in
 * so the first icon appears as soon as the dialog finishes opening. After that, Update counts down
 * SHOW_ICON_DELAY between reveals. When no callback is given, the button closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class CandyIconDialog : DialogBase {
    public class InitParam : DialogBase.InitParam {
        public List<int> titleId;
        public List<string> amountText;

        /// <summary>
        /// Leaves amountText null, so the caller must fill it with at least one string per titleId
        /// entry before the dialog is created.
        /// </summary>
        public static InitParam Create(Vector2 size, string title, string message, List<int> titleId,
                                       SimpleButtonBase.buttonCallBack callback = null, string buttonName = null, string bodyName = "Normal") {
            InitParam initParam = new InitParam();
            initParam.buttonType = DialogBase.ButtonType.One;
            initParam.size = size;
            initParam.title = title;
            initParam.titleId = titleId;
            initParam.message = message;
            if (callback == null) {
                initParam.callback = null;
            } else {
                initParam.callback = callback;
            }
            if (buttonName == null) {
                initParam.buttonCenter = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
            } else {
                initParam.buttonCenter = buttonName;
            }
            initParam.bodyName = bodyName;
            initParam.customPrefab = BundleResource.Load<GameObject>("Assets/AssetBundles/Init/Prefabs/Common/Dialog/CandyRebirthDialog.prefab");

            initParam.amountText = null;

            return initParam;
        }
    }

    private const float SHOW_ICON_DELAY = 0.3f;
    private List<GameObject> icons;
    private float showIconDelay;

    public static CandyIconDialog Create(GameObject go, InitParam initParam) {
        CandyIconDialog script = go.AddComponent<CandyIconDialog>();
        // Replaces a null callback with one that closes the dialog and relabels the button Close,
        // overriding the Ok label set by InitParam.Create.
        if (initParam.callback == null) {
            initParam.callback = script.onClickButton;
            initParam.buttonCenter = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close");
        }
        script.Init(initParam);
        return script;
    }

    void onClickButton(object param) {
        Close();
    }

    private static Dictionary<ItemProxy.CandyItemTitleId, string> titleToPrefab = new Dictionary<ItemProxy.CandyItemTitleId, string> {
        { ItemProxy.CandyItemTitleId.Normal, "Assets/AssetBundles/Init/AnimationData/CandyRebirth/CandyItem_Bronze.prefab" },
        { ItemProxy.CandyItemTitleId.Hard, "Assets/AssetBundles/Init/AnimationData/CandyRebirth/CandyItem_Silver.prefab" },
        { ItemProxy.CandyItemTitleId.VeryHard, "Assets/AssetBundles/Init/AnimationData/CandyRebirth/CandyItem_Gold.prefab" }
    };

    private GameObject SetIcon(int depth, InitParam initParam, int n, GameObject iconBase) {
        int titleId = initParam.titleId[n];
        string prefabName;
        // Title ids without a prefab entry fall back to the silver icon.
        if (!titleToPrefab.TryGetValue((ItemProxy.CandyItemTitleId)titleId, out prefabName)) {
            prefabName = "Assets/AssetBundles/Init/AnimationData/CandyRebirth/CandyItem_Silver.prefab"; // default to silver
        }
        GameObject icon = BundleResource.Load<GameObject>(prefabName);
        GameObject iconObj = NGUITools.AddChild(iconBase, icon);
        iconObj.GetComponent<UIPanel>().depth = depth;
        GameObject root = iconObj.transform.FindChild("CandyWrap").gameObject;
        UILabel amountText = iconObj.transform.FindChild("AmountLabel").gameObject.GetComponent<UILabel>();
        amountText.text = "";

        WidgetCommonItem.Options options = new WidgetCommonItem.Options();
        options.itemId = ItemProxy.instance.GetItemIdByCandyItemTitleId((ItemProxy.CandyItemTitleId)titleId);
        options.amountText = "";

        WidgetCommonItem.Create(root, options);
        // The widget is built with an empty amount, and the per-icon text goes to the prefab's
        // AmountLabel instead.
        amountText.text = initParam.amountText[n];
        GameObjectHelper.ChangeLayer(iconObj, dialog.gameObject.layer);

        // Stays hidden until ShowNextIcon reveals it.
        iconObj.SetActive(false);

        return iconObj;
   }

    private void ShowNextIcon() {
        if (icons.Count > 0) {
            icons[0].SetActive(true);
            icons.RemoveAt(0);
        }
        // Reveals the front icon and arms the timer only while icons remain. With 3 icons, the
        // first appears at the end of the dialog-in, the second 0.3 s later and the third at 0.6
        // s, after which the delay stays 0.
        showIconDelay = (icons.Count == 0) ? 0f : SHOW_ICON_DELAY;
    }

    private void OnDialogInEnd(object param) {
        ShowNextIcon();
    }

    private void Init(InitParam initParam) {
        // Set before base.Init so the base dialog receives the hook along with the other settings.
        initParam.endDialogInCallback = OnDialogInEnd;
        base.Init(initParam);
        GameObject iconBase = dialog.transform.Find("Dialog/IconsGrid").gameObject;
        // Icon panels sit one above the dialog panel so they draw over it.
        int depth = dialog.GetComponent<UIPanel>().depth + 1;
        icons = new List<GameObject>();
        for (int n = 0; n < initParam.titleId.Count; n++) {
            icons.Add(SetIcon(depth, initParam, n, iconBase));
        }
        // Zero keeps Update idle until the end of the dialog-in shows the first icon.
        showIconDelay = 0f;
    }

    public override void Start() {
        base.Start();
    }

    public override void Update() {
        base.Update();
        // Counts only while a delay is armed; the subtraction can overshoot below zero, which
        // still triggers the next reveal.
        if (showIconDelay > 0f) {
            showIconDelay -= Time.deltaTime;
            if (showIconDelay <= 0f) {
                ShowNextIcon();
            }
        }
    }
}
