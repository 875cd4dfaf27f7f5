/*
 * Builds one point-exchange page from an event's data: it fills the title, the expiry label and a
 * scroll of item plates, and each plate looks up its item's remaining count. Tapping a plate goes
 * to OnExchangeSubmit, which opens either a not-enough-points dialog or a yes/no confirmation. On
 * yes, PointExchangeProxy runs the exchange, and OnCompleteCallback refreshes the points and that
 * plate's remaining count, then shows a result dialog. currentPoint, currentItem and dialog are
 * shared across these steps, so the confirmation always acts on the plate that was tapped last.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class PagePointExchange : MonoBehaviour
{
	/// <summary>
	/// Key into the user's eventPoints dictionary, read by UpdateCurrentPoint; eventId instead
	/// identifies this exchange for buy counts and the server request.
	/// </summary>
	int targetEventId = 0;
	int eventId = 0;
	int currentPoint = 0;
	UILabel points = null;
	/// <summary>
	/// Plate whose exchange button was tapped last; the confirm and completion handlers read its
	/// item.
	/// </summary>
	WidgetPointExchange currentItem = null;
	DialogBase dialog = null;
	WidgetCommonPageCtrlScroll scroll = null;

	/// <summary>
	/// Bundles the data every scroll plate needs; it is handed to SetupWidget as the opaque param.
	/// </summary>
	class InitParam
	{
		public List<FOX3api.ItemBuyCount> itemsStatus = null;
		public List<FOX3api.ConfigExchange> items = null;
	}

	/// <summary>
	/// Requires the panel to already carry a PagePointExchange component.
	/// </summary>
	public static void Setup(FOX3api.ClientPointExchange eventData, GameObject goPanel)
	{
		PagePointExchange page = goPanel.GetComponent<PagePointExchange>();
		page.Init(eventData, goPanel);
	}

	void Init(FOX3api.ClientPointExchange eventData, GameObject goPanel)
	{
		Transform trans = goPanel.transform;
		eventId = eventData.id;
		targetEventId = eventData.targetEventId;
		points = goPanel.transform.FindChild("Title/LabelPointValue").gameObject.GetComponent<UILabel>();


		//titlebar
		WidgetCommonTitleBar.Create(goPanel, "Icons_PointExchange", eventData.titleText);

		// ポイント欄の更新
		points = trans.FindChild("Title/LabelPointValue").gameObject.GetComponent<UILabel>();


		// 有効期限の取得
		System.DateTime expireTime = EventProxy.instance.UnixTimeToDateTime(eventData.eventMeta.end);

		trans.FindChild("Title/LabelExpire").gameObject.GetComponent<UILabel>()
			.text = LocalizationProxy.instance.GetKey("PointExchange.ExpireTitle", expireTime.ToString(LocalizationProxy.instance.GetKey("PointExchange.ExpireDate")));

		List<FOX3api.ConfigExchange> items = eventData.items;

		int dataCount = 0;
		if (items != null && items.Count > 0)
		{
			dataCount = items.Count;
			InitParam initParam = new InitParam();

			initParam.items = items;

			List<FOX3api.ItemBuyCount> itemsStatus = UserProxy.instance.PointsExchangeGetItemBuyCountList(eventId);
			initParam.itemsStatus = itemsStatus;

			// 背景スクロールビューの作成
			var param = new WidgetCommonPageCtrlScroll.Options();
			param.prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonShopPlate.prefab");
			param.widgetCount = items.Count;
			param.setupWidget = SetupWidget;
			param.param = initParam;

			scroll = WidgetCommonPageCtrlScroll.Create(goPanel, param);
		}
		else
		{
			// This branch runs only with null or empty items, so dataCount is still 0 and the
			// no-data label is always activated.
			var go = goPanel.transform.FindChild("LabelNoData").gameObject;
			go.SetActive(dataCount == 0);
		}

		// Runs after the scroll is built so the new plates also get the point total; with no items
		// scroll stays null and only the label is set.
		UpdateCurrentPoint();
	}

	/// <summary>
	/// Called by the scroll once per plate index; the remaining count is taken from the first
	/// status entry whose id equals the item's itemId, and stays 0 when none matches.
	/// </summary>
	void SetupWidget(int index, GameObject goWidget, object param)
	{
		InitParam init = param as InitParam;
		FOX3api.ConfigExchange item = init.items[index];
		// 商品残り数を取得する
		int count = 0;
		for(int i = 0; i < init.itemsStatus.Count; i++)
		{
			FOX3api.ItemBuyCount status = init.itemsStatus[i];
			if(status.id == item.itemId)
			{
				count = status.remainingCount;
				break;
			}
		}

		WidgetPointExchange.Setup(goWidget, item, count, currentPoint, OnExchangeSubmit);

	}

	public void UpdateCurrentPoint()
	{
		currentPoint = 0;

		// Points are kept per event; the pair's left value is used as the spendable total, and a
		// null map or missing key leaves it at 0.
		Dictionary<int, FOX3api.JsonPair<FOX3api.JsonCompatibleMutableInt, FOX3api.JsonCompatibleMutableInt>> pair = GameWork.instance.FoxUser.eventStatus.eventPoints;
		if (pair != null && pair.ContainsKey(targetEventId)) {
			var eventPoints = pair [targetEventId];
			currentPoint = eventPoints.left.value;
		}

		points.text = currentPoint.ToString();

		if (scroll == null) {
			return;
		}

		// Pushes the new total to every child of the scroll's blank container, each of which is
		// expected to have a WidgetPointExchange.
		var trans = scroll.blank.transform;
		for (int i = 0; i < trans.childCount; i++) {
			trans.GetChild(i).gameObject.GetComponent<WidgetPointExchange>().UpdateCurrentPoint(currentPoint);
		}
	}

	void OnExchangeSubmit(WidgetPointExchange widget)
	{
		currentItem = widget;

		// Example: cost 500 with 300 points opens the not-enough dialog; cost 300 with 300 points
		// goes on to confirmation, since only a strictly greater cost is refused.
		if(widget.item.cost > currentPoint)
		{
			//「もっとポイントを集めよう！」
			DialogOk.InitParam dialogParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize,
				LocalizationProxy.instance.GetKey("PointExchange.NotEnough.Title"),
				LocalizationProxy.instance.GetKey("PointExchange.NotEnough.Text").Replace("\\n", "\n"),
				OnClickNotEnoughDialog,
				null,
				"Normal",
				null);

			dialogParam.messagePivot = UIWidget.Pivot.Left;

			dialog = DialogOk.Create(this.gameObject, dialogParam);
		}
		else
		{
			// Localized texts hold literal backslash-n pairs that become line breaks; the
			// arguments are cost, item description, current points and the balance after exchange,
			// e.g. 1000 points at cost 300 shows 700.
			string str = string.Format(LocalizationProxy.instance.GetKey("PointExchange.Sure.Text").Replace("\\n", "\n"), widget.item.cost, ItemProxy.instance.GetConfigItemById(widget.item.itemId).description, currentPoint, currentPoint - widget.item.cost);

			DialogYesNo.InitParam dialogParam = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize,
				LocalizationProxy.instance.GetKey("PointExchange.Sure.Title"),
				str,
				OnClickSureDialog,
				null,
				null,
				null,
				"Normal",
				null);

			dialogParam.messagePivot = UIWidget.Pivot.Left;

			dialog = DialogYesNo.Create(this.gameObject, dialogParam);
		}
	}

	public void OnClickNotEnoughDialog(System.Object param)
	{
		dialog.Close();
	}

	/// <summary>
	/// 交換ボタンタップ後の確認ダイアログのボタンイベント.
	/// </summary>
	/// <param name="param">SimpleButtonBase.buttonCallBack型の引数</param>
	public void OnClickSureDialog(System.Object param)
	{
		// The dialog passes the pressed button position; only Right (yes) starts the exchange, and
		// Left does nothing here.
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)param;

		switch(pos)
		{
			//はいボタン
			case DialogBase.ButtonPosition.Right:
			{
				// The exchange result comes back later through OnCompleteCallback, which the proxy
				// stores and calls after the request succeeds.
				dialog.Close();
				// アイテム交換の実行
				PointExchangeProxy.instance.ExchangeItem(eventId, currentItem.item.itemId, OnCompleteCallback);
			}
			break;

			//いいえボタン
			case DialogBase.ButtonPosition.Left:
			{

			}
			break;
		}
	}

	/// <summary>
	/// 交換完了時のコールバック
	/// </summary>
	/// <param name="result">FOX3api.ExchangePointsOutDto型に変更して使用して下さい</param>
	public void OnCompleteCallback(System.Object result)
	{
		// ポイント欄の更新
		DebugUtils.Log("OnCompleteCallback");
		// The proxy stores the returned exchange status before calling back, so the remaining
		// count read next reflects this exchange.
		UpdateCurrentPoint();

		// 済み枠の更新
		int num = UserProxy.instance.PointsExchangeGetRemainingCount(eventId, currentItem.item.itemId);
		currentItem.UpdateRemainingCount(num);

		// アイテムの取得ダイアログ

		//「交換した商品の名前Xを取得しました。」
		FOX3api.IConfigItem itemData = ItemProxy.instance.GetConfigItemById(currentItem.item.itemId);
		FOX3api.ExchangePointsOutDto exchangeResult = result as FOX3api.ExchangePointsOutDto;
		IconDialog.InitParam dialogParam;

		// A non-empty presents list gets the same message plus an extra line taken from the
		// InventoryFullPlayersToPresentBox key.
		if (exchangeResult.presents == null || exchangeResult.presents.Count == 0) {
			dialogParam = IconDialog.InitParam.Create(DialogBase.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey ("PointExchange.Get.Title"),
					string.Format (LocalizationProxy.instance.GetKey ("PointExchange.Get.Text").Replace ("\\n", "\n"), currentItem.item.cost, itemData.description, itemData.amount),
					currentItem.item.itemId,
					OnClickNotEnoughDialog,
					null,
					"Normal");
		} else {
			dialogParam = IconDialog.InitParam.Create(DialogBase.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey("PointExchange.Get.Title"),
					string.Format(LocalizationProxy.instance.GetKey("PointExchange.Get.Text").Replace("\\n", "\n"), currentItem.item.cost, itemData.description, itemData.amount) + "\n" + LocalizationProxy.instance.GetKey("InventoryPlayers.InventoryFullPlayersToPresentBox"),
					currentItem.item.itemId,
					OnClickNotEnoughDialog,
					null,
					"Normal");
		}

		dialogParam.messagePivot = UIWidget.Pivot.Left;

		// OnClickNotEnoughDialog serves as this dialog's button handler too, since all it does is
		// close the stored dialog.
		dialog = IconDialog.Create(this.gameObject, dialogParam);
	}
}
