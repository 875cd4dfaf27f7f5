/*
 * Turns an item id into the right icon widget. Player items become a display-only player card with
 * an amount label placed to its lower right, and all other items become a common item widget. An
 * id with no config yields null.
 */
using FOX3api;
using UnityEngine;
using Torravan;

public class WidgetPlayerOrItem {
    private const float PlayerItemAmountPositionX = 55f;
    private const float PlayerItemAmountPositionY = -54f;

    private WidgetPlayerOrItem() {
    }

    /// <summary>
    /// プレイヤーアイテムか消費アイテムを生成する
    /// </summary>
    public static WidgetItem Create(GameObject parent, int itemId) {
        IConfigItem configItem = SingletonMono<ItemProxy>.instance.GetConfigItemById(itemId);
        if (configItem == null) {
            return null;
        }

        // ConfigPlayerItem is tested first; any other config type goes to the common item widget.
        if (configItem is ConfigPlayerItem) {
            return CreatePlayerItem(parent, (configItem as ConfigPlayerItem));
        } else {
            return CreateCommonItem(parent, itemId);
        }
    }

    /// <summary>
    /// プレイヤーアイテム生成
    /// </summary>
    private static PlayerItem CreatePlayerItem(GameObject parent, ConfigPlayerItem configPlayerItem) {
        // The card shows the config player at the item's rarity.
        ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.PlayersById[configPlayerItem.typeId];
        Player player = PlayerAPIUtility.ConvertConfigPlayerToPlayer(configPlayer, configPlayerItem.rarity);
        PlayerItem item = PlayerItem.Create(parent, player);
        item.SetTapMode(PlayerListWindow.TapMode.NONE);

        { // 個数ラベル
            GameObject labelPrefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetPlayerIconAmountLabel.prefab");
            GameObject labelObj = NGUITools.AddChild(item.gameObject, labelPrefab);
            UILabel amountLabel = labelObj.GetComponent<UILabel>();

            // 位置調整
            labelObj.transform.localPosition = new Vector3(PlayerItemAmountPositionX, PlayerItemAmountPositionY, 0f);

            // The localized Common.Amount text is used as a format string, with the item amount as
            // its first argument.
            amountLabel.text = string.Format(SingletonMono<LocalizationProxy>.instance.GetKey("Common.Amount"), configPlayerItem.amount);
        }

        return item;
    }

    /// <summary>
    /// 消費アイテム生成
    /// </summary>
    private static WidgetCommonItem CreateCommonItem(GameObject parent, int itemId) {
        WidgetCommonItem item = WidgetCommonItem.Create(
            parent,
            new WidgetCommonItem.Options {
                itemId = itemId,
                disableCollision = false,
            }
        );

        return item;
    }

    public static bool IsPlayerItem(WidgetItem item) {
        // Compares exact types, so a subclass of PlayerItem returns false, and a null item throws
        // NullReferenceException.
        return item.GetType() == typeof(PlayerItem);
    }
}
