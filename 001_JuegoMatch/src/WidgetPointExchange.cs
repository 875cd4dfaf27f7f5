/*
 * Drives one shop plate on the exchange page. Init wires the plate's click to the page's callback
 * and fills the icon, text, price and point labels from the item's config. The page later calls
 * UpdateRemainingCount and UpdateCurrentPoint to refresh the plate. Player items get a scaled
 * player card, and any other item gets a generic item icon.
 */
using UnityEngine;
using Torravan;

public class WidgetPointExchange : MonoBehaviour
{
	const float PLAYRITEM_ICON_SIZE = 0.8f;

	public delegate void OnExchangeDelegate(WidgetPointExchange widget);
	OnExchangeDelegate callback;

	public FOX3api.ConfigExchange item;

	WidgetCommonShopPlate commonShopPlate = null;

	public static void Setup(GameObject gameObject, FOX3api.ConfigExchange item, int remainingCount, int currentPoint, OnExchangeDelegate callback)
	{
		WidgetPointExchange script = gameObject.GetComponent<WidgetPointExchange>();
		script.Init(item, remainingCount, currentPoint, callback);
	}

	public void UpdateRemainingCount(int remainingCount)
	{
		// With limit 0 the remaining-count label is left untouched; otherwise it is shown, and at
		// 0 remaining the plate is disabled.
		if (item.limit != 0) {
			commonShopPlate.goLeftAmount.SetActive(true);
			commonShopPlate.labelLeftAmount.text = LocalizationProxy.instance.GetKey("ShopAndPoint.Amount", remainingCount.ToString());
			if(remainingCount == 0)
			{
				commonShopPlate.SetDisable();
			}
		}
	}

	public void UpdateCurrentPoint(int currentPoint)
	{
		commonShopPlate.labelCurrentPointNum.text = string.Format("{0}P", currentPoint);
	}

	void Init(FOX3api.ConfigExchange item, int remainingCount, int currentPoint, OnExchangeDelegate callback)
	{
		this.callback = callback;
		this.item = item;

		commonShopPlate = gameObject.GetComponent<WidgetCommonShopPlate>();
		commonShopPlate.Init(OnClickExchange);

		FOX3api.IConfigItem itemData = ItemProxy.instance.GetConfigItemById(item.itemId);
		DebugUtils.Assert( itemData != null, "Not found ItemId:" + item.itemId.ToString(), DebugUtils.Hockey.SEND_ALWAYS );
		// If the config is missing, the assert reports it and the plate keeps only its click
		// handler, with no labels filled.
		if (itemData == null)
			return;

		bool create = false;
		if (itemData is FOX3api.ConfigPlayerItem) {
			var playerItem = itemData as FOX3api.ConfigPlayerItem;
			// The player config is looked up by the item's typeId and converted at the item's
			// rarity before the card is built.
			var configPlayer = PlayerProxy.instance.PlayersById[playerItem.typeId];
			var player = PlayerAPIUtility.ConvertConfigPlayerToPlayer (configPlayer, playerItem.rarity);
			PlayerItem pi = PlayerItem.Create (commonShopPlate.goIcon, player);
			pi.SetTapMode (PlayerListWindow.TapMode.NONE);
			pi.AddDragScrollView ();
			// Shrinks the player card to 0.8 in x and y, leaving z at 1.
			commonShopPlate.goIcon.transform.localScale = new Vector3 (PLAYRITEM_ICON_SIZE, PLAYRITEM_ICON_SIZE, 1);
			create = true;
		}
		if (!create) {
			WidgetCommonItem.Options opt = new WidgetCommonItem.Options ();
			opt.itemId = item.itemId;
			opt.disableCollision = true;
			WidgetCommonItem.Create (commonShopPlate.goIcon, opt);
		}
		commonShopPlate.labelTitle.text = itemData.description;
		commonShopPlate.labelDescription.text = itemData.subdescription;

		if (item.limit != 0)
		{
			UpdateRemainingCount(remainingCount);
		}
		commonShopPlate.labelPriceMoney.text = string.Format("{0}P", item.cost);
		// 所持ポイントの表示
		commonShopPlate.goCurrentPoint.SetActive(true);
		UpdateCurrentPoint(currentPoint);
	}

	void OnClickExchange(System.Object param)
	{
		// Ignores the click argument and hands this plate to the page, which reads item from it.
		if(callback != null)
		{
			callback(this);
		}
	}
}
