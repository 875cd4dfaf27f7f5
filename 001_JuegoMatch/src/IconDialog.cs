/*
 * Shows a dialog whose body holds the icon of one item, chosen by itemId. InitParam.Create fills
 * texts, size, body and the IconDialog prefab, and defaults the button label to the Common.Ok
 * text. IconDialog.Create adds the component, then supplies a close handler and Close label when
 * no callback was given, and runs Init. Init looks the item up through ItemProxy and draws either
 * a player card or a common item widget in Dialog/Icon.
 */
using UnityEngine;
using Torravan;

public class IconDialog : DialogBase
{
    public IconDialog()
    {
    }
    public static IconDialog Create(GameObject go, IconDialog.InitParam initParam)
    {
        IconDialog iconDialog = go.AddComponent<IconDialog>();
        // With no callback, the button closes the dialog and its label becomes the Common.Close
        // text. This overwrites any label set before, so the Common.Ok default or a custom
        // buttonName shows only when a callback is passed.
        if (initParam.callback == null)
        {
            initParam.callback = iconDialog.onClickButton;
            initParam.buttonCenter = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close", new string[0]);
        }
        iconDialog.Init(initParam);
        return iconDialog;
    }
    private void onClickButton(object param)
    {
        Close();
    }
    private void Init(IconDialog.InitParam initParam)
    {
        base.Init(initParam);
        GameObject gameObject = dialog.transform.Find("Dialog/Icon").gameObject;
        FOX3api.IConfigItem configItemById;
        // A null config item leaves the Icon slot empty; the layer change below still runs.
        configItemById = SingletonMono<ItemProxy>.instance.GetConfigItemById(initParam.itemId);
        if (configItemById != null)
        {
            // Player items become a player card: typeId picks the ConfigPlayer from PlayersById,
            // and the item's rarity is applied when it is converted to a Player.
            if (configItemById is FOX3api.ConfigPlayerItem)
            {
                FOX3api.ConfigPlayerItem configPlayerItem = configItemById as FOX3api.ConfigPlayerItem;
                FOX3api.ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.PlayersById[configPlayerItem.typeId];
               FOX3api.Player player = PlayerAPIUtility.ConvertConfigPlayerToPlayer(configPlayer, configPlayerItem.rarity);
                PlayerItem playerItem = PlayerItem.Create(gameObject, player, null);
                // Tap mode NONE is set on the card right after it is created.
                playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
            }
            else
            {
                WidgetCommonItem.Options options;
                options = new WidgetCommonItem.Options();
                options.itemId = initParam.itemId;
                // amountText is used only when overrideAmountText is true. InitParam.Create sets
                // them to false and null, so callers must set both after calling it.
                if (initParam.overrideAmountText)
                {
                    options.amountText = initParam.amountText;
                }
                WidgetCommonItem.Create(gameObject, options);
            }
        }
        // Runs after the icon is built, moving the Icon object onto the dialog's layer.
        GameObjectHelper.ChangeLayer(gameObject, dialog.gameObject.layer);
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
        public int itemId;
        public bool overrideAmountText;
        public string amountText;
        public InitParam()
        {
        }
        public static IconDialog.InitParam Create(Vector2 size, string title, string message, int itemId, SimpleButtonBase.buttonCallBack callback = null, string buttonName = null, string bodyName = "Normal")
        {
            IconDialog.InitParam initParam = new IconDialog.InitParam();
            initParam.buttonType = DialogBase.ButtonType.One;
            initParam.size = size;
            initParam.title = title;
            initParam.itemId = itemId;
            initParam.message = message;
            // Both branches store the callback unchanged. Leaving it null is what makes
            // IconDialog.Create install its own close handler.
            if (callback == null)
            {
                initParam.callback = null;
            }
            else
            {
                initParam.callback = callback;
            }
            // For example, Create(size, title, message, 5) gets the Common.Ok label here.
            // IconDialog.Create then replaces it with Common.Close because callback is null.
            if (buttonName == null)
            {
                initParam.buttonCenter = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok", new string[0]);
            }
            else
            {
                initParam.buttonCenter = buttonName;
            }
            initParam.bodyName = bodyName;
            initParam.customPrefab = BundleResource.Load<GameObject>("Common/Dialog/IconDialog.prefab");
            initParam.overrideAmountText = false;
            initParam.amountText = null;
            return initParam;
        }
    }
}
