/*
 * Fills a shop plate for one ShopProxy.Item and keeps its time-left and amount-left labels
 * current. Setup finds the component and calls Init. Init fills icon, texts, price and ribbon,
 * then shows the countdown and the purchase limit when the item has them. When the time runs out
 * or the limit is reached, an item with no sku stays visible with red text and no ribbon. An item
 * with a sku instead has its limit, time, ribbon and bundle text removed by ResetEvent. Purchase
 * clicks call the callback with the stored item.
 */
using System;
using UnityEngine;

using Torravan;

public class WidgetShop : MonoBehaviour
{
	private OnPurchaseDelegate callback;

	private ShopProxy.Item item;

	private SimpleSpriteButton button;

	private UILabel labelLeftTime;

	private UILabel labelLeftValue;

	/// <summary>
	/// The last whole-second value shown, so the labels only redraw when the remaining second
	/// changes.
	/// </summary>
	private int currentLeftSec;

	private WidgetCommonShopPlate commonShopPlate;

	/// <summary> 残り時間ラベルなどの有効、無効の切り替えが行われたか </summary>
	public bool needUpdate;

	// Use this for initialization
	public static void Setup(GameObject gameObject, ShopProxy.Item item, OnPurchaseDelegate callback)
	{
		WidgetShop widget = gameObject.GetComponent<WidgetShop>();
		widget.Init(item, callback);
	}

	public void UpdateExpire()
	{
		// An end of 0 means no time limit. needUpdate turns false once the expired branch has run,
		// which stops all later work.
		if (item.end <= 0
			|| needUpdate == false)
		{
			return;
		}

		// Dividing by 1000 and truncating gives whole seconds, e.g. end 125000 and now 120500 give
		// 4.
		var left = (int)((item.end - HttpSendRequest.GetCurrentTime()) / 1000);

		if (currentLeftSec == left)
		{
			return;
		}

		currentLeftSec = left;

		if (left <= 0)
		{
			left = 0;
			needUpdate = false;

			if (string.IsNullOrEmpty(item.sku))
			{
				// 無料消費の制限切れは表示だけ
				commonShopPlate.labelLeftTime.color = Color.red;
				SetDisable();
			}
			else
			{
				ResetEvent();
			}
		}

		var timeRemain = ShopProxy.instance.CalcRemainString(item.end);

		if (string.IsNullOrEmpty(timeRemain))
		{
			commonShopPlate.goLeftTime.SetActive(false);
		}
		else
		{
			commonShopPlate.labelLeftTime.text = LocalizationProxy.instance.GetKey("Shop.Expire.Left", timeRemain);
		}
	}

	/// <summary>
	/// True for any item with an end time, whether or not that time has passed yet.
	/// </summary>
	public bool isExpiredItem() { return (item.end != 0); }
	public bool isLimitedItem() { return (item.limit != 0); }


	public void UpdateBoughtCount()
	{
		// The label shows limit minus boughtCount, e.g. a limit of 5 with 2 bought shows 3.
		commonShopPlate.labelLeftAmount.text = LocalizationProxy.instance.GetKey("ShopAndPoint.Amount", (item.limit - item.boughtCount).ToString());

		if (item.limit <= item.boughtCount)
		{
			if (string.IsNullOrEmpty(item.sku))
			{
				// 無料消費の制限切れは表示だけ
				commonShopPlate.labelLeftAmount.color = Color.red;
				// ForceExpired sets end to now. While needUpdate is still true, UpdateExpire then
				// takes its expired branch as well.
				ForceExpired();
				SetDisable();
			}
			else
			{
				ResetEvent();
			}
		}
	}

	void Init(ShopProxy.Item item, OnPurchaseDelegate callback)
	{
		commonShopPlate = gameObject.GetComponent<WidgetCommonShopPlate>();

		commonShopPlate.Init(OnClickPurchase);

		this.callback = callback;

		this.item = item;

		if (item == null)
		{
			commonShopPlate.SetActive(false);
			return;
		}

		var param = new WidgetCommonItem.Options();

		// アイテム画像

		var configItem = ItemProxy.instance.GetConfigItemById(item.gameItemId);

		// Falls back to the fixed item id 2001 for the icon when the item's id has no config
		// entry.
		param.itemId = configItem != null ? item.gameItemId : 2001;
		param.disableCollision = true;
		
		WidgetCommonItem.Create(commonShopPlate.goIcon, param);

		commonShopPlate.labelTitle.text = item.title;
		commonShopPlate.labelDescription.text = item.details;

		if (!string.IsNullOrEmpty(item.detailsExtra))
		{
			commonShopPlate.labelBundle.text = item.detailsExtra;
		}

		// An empty sku shows the price in the cost label with its cost-type object. A set sku
		// shows it in the money label.
		if (string.IsNullOrEmpty(item.sku))
		{
			// GP消費
			commonShopPlate.goCostType.SetActive(true);
			commonShopPlate.labelPriceCost.text = item.price;
		}
		else
		{
			// 課金
			commonShopPlate.labelPriceMoney.text = item.price;
		}

		if (!string.IsNullOrEmpty(item.saleRibbon))
		{
			commonShopPlate.labelRibbon.text = item.saleRibbon;
			commonShopPlate.goRibbon.SetActive(true);
		}

		// 期限切れ表示設定
		if (item.end == 0)
		{
			needUpdate = false;
		}
		else
		{
			needUpdate = true;

			// 期限ラベル表示
			if (item.showRemainingTime)
			{
				commonShopPlate.goLeftTime.SetActive(true);
				UpdateExpire();
			}
		}

		// 購入制限表示
		if (item.limit != 0)
		{
			// 購入制限ラベル表示
			commonShopPlate.goLeftAmount.SetActive(true);
			UpdateBoughtCount();
		}
	}

	private void SetDisable()
	{
		commonShopPlate.goRibbon.SetActive(false);
	}

	private void ForceExpired()
	{
		item.end = HttpSendRequest.GetCurrentTime();	// 期限を強制的に切ることで無効化の流れを入れる
		UpdateExpire();
	}

	private void ResetEvent()
	{
		commonShopPlate.goLeftAmount.SetActive(false);
		commonShopPlate.goLeftTime.SetActive(false);
		commonShopPlate.goRibbon.SetActive(false);
		commonShopPlate.labelBundle.text = String.Empty;
	}

	/// <summary>
	/// Hands the purchase to the callback with the item stored by Init; without a callback the
	/// click does nothing.
	/// </summary>
	private void OnClickPurchase(object param)
	{
		if (callback != null)
		{
			callback(item);
		}
	}

	public delegate void OnPurchaseDelegate(ShopProxy.Item item);
}
