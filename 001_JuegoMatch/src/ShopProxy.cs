/*
 * Builds the shop's item lists and runs its purchases. Coin packs come from the MTX catalog, and
 * shop items come from master-data shop config plus bundle events; shop-event discounts are then
 * applied to both lists in `items`. Items and bundles are bought with one HTTP call. Coin packs go
 * through an asynchronous chain: PurchaseItem, OnPurchaseComplete, ItemGrant (apply_receipt),
 * OnHttpSuccess, ItemGranted, OnItemGranted, Finalize, OnFinalize, Dismiss, and then the next
 * recovered transaction. The steps share itemInCart, currentTransaction, omakeItems, catalogItems
 * and getCatalogMode. Start must run first, because it creates `items` and the HTTP sender.
 */
using FOX3api;
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using System.IO;
using Menu;


//=============================================================
// ショッププロキシ
public class ShopProxy : BaseProxy<ShopProxy>
{
	public int pointExchangeTargetEventId = 0;

	//=============================================================
	// sub class

	// タスク
	public enum Task
	{
		/// <summary>
		/// Each value is passed as the first argument of completeCallback: GetCatalog after
		/// UpdateCatalogInfo, BuyItem and BuyBundle after their HTTP success, and PurchaseItem when
		/// the purchased dialog is acknowledged.
		/// </summary>
		GetCatalog,		// カタログ取得
		BuyItem,		// アイテムの購入
		PurchaseItem,	// MTX購入
		BuyBundle,		// バンドル購入
	}

	// ショップモード
	public enum Mode
	{
		/// <summary>
		/// Coin and Item are the keys this class fills in `items`; UpdateCatalogInfo fills Coin,
		/// and the event rebuilds fill Item.
		/// </summary>
		Coin,			// コイン
		Item,			// アイテム
		PointExchange,	// ポイント交換
	}

	// 処理完了コールバック
	public delegate void ShopCallback(Task task, object result);

	// アイテム
	public class Item
	{
		public string title;				// タイトル
		public string details;				// 説明
		public string detailsExtra;			// 説明補足

		/// <summary>
		/// PurchaseItem branches on this field: an empty sku means a server purchase, and a
		/// non-empty one means an MTX purchase.
		/// </summary>
		public string sku;					// SKU ※Nimble SDK用
		public int gameItemId;				// アイテムID
		public int shopId;					// ショップID
		/// <summary>
		/// Holds the shop item id from config, the bundle id for bundles, or the shop event id once
		/// SetShopEventInfo has applied a discount. The purchase requests and the bought-count
		/// updates match on this value.
		/// </summary>
		public int id;						// ID
		public string imageName;			// 画像名
		public ConfigShopCostType costType;	// 費用の種類（チケットorコイン）
		public string price;				// 価格
		/// <summary>
		/// For catalog items this is the catalog decimal price truncated by an int cast, so 4.99
		/// becomes 4.
		/// </summary>
		public int priceDecimal;			// 価格（数値）
		public int amount;					// 個数
		public string saleRibbon;			// セール
		/// <summary>
		/// A value above zero is what UpdateBundleBoughtCount and UpdateShopBoughtCount use to
		/// recognise event-limited items.
		/// </summary>
		public int limit;					// セール限累計達成数
		public int boughtCount;				// セール累計達成数
		public int filterGroupId;			// ランダム購入の場合グループID
		public long end;					// ランダム購入の場合終了時間
		/// <summary>
		/// A non-null list routes PurchaseItem to the buy_bundle request instead of buy_item.
		/// </summary>
		public List<IncludedItem> bundleItems;	// バンドルの場合アイテムリスト
		public bool showRemainingTime;		// 終了時間までの残り時間表示のオン/オフ設定

		// 費用の種類の名称取得
		public string GetCostTypeName()
		{
			// The key is built from the enum member name, so adding a cost type needs a matching
			// "Shop.CostName.<name>" localization key.
			return SingletonMono<LocalizationProxy>.instance.GetKey("Shop.CostName." + costType.ToString());
		}

		// 単位名称取得
		public string GetCostUnitName()
		{
			return SingletonMono<LocalizationProxy>.instance.GetKey("Shop.CostUnit." + costType.ToString());
		}
	}

	/// <summary>
	/// Carries the source record for SetItemInfo; each constructor sets exactly one of shopItem or
	/// catalogItem, and SetItemInfo copies fields only from the non-null one.
	/// </summary>
	private class ItemInfoParam
	{
		public ConfigShopItem shopItem;
		public NimbleBridge_MTXCatalogItem catalogItem;
		public ConfigGoogleItem googleItem;

		public ItemInfoParam(ConfigShopItem shopItem)
		{
			this.shopItem = shopItem;
		}

		public ItemInfoParam(NimbleBridge_MTXCatalogItem catalogItem)
		{
			this.catalogItem = catalogItem;
		}
	}

	//=============================================================
	// member

	private enum CATALOG_MODE
	{
		/// <summary>
		/// NORMAL shows an error dialog if the catalog refresh fails, and SILENT does not. NONE is
		/// restored after every MTX notification, so a catalog-finished notification while NONE is
		/// ignored.
		/// </summary>
		NONE,
		NORMAL,
		SILENT
	}

	NimbleBridge_NotificationListener notificationListener;
	/// <summary>
	/// Pending transactions followed by recovered ones; rebuilt from scratch by
	/// UpdateRecoveredTransactions, and only index 0 is ever retried at a time.
	/// </summary>
	List<NimbleBridge_MTXTransaction> recoveredTransactions;
	/// <summary>
	/// Snapshot of the last catalog fetch; ItemGranted searches it by SKU to get the item type.
	/// </summary>
	NimbleBridge_MTXCatalogItem[] catalogItems;
	/// <summary>
	/// Set by ItemGrant just before the apply_receipt request, and read back in OnHttpSuccess to
	/// continue the same transaction.
	/// </summary>
	NimbleBridge_MTXTransaction currentTransaction = null;
	ShopCallback completeCallback = null;
	/// <summary>
	/// Bonus item ids from the apply_receipt response; Dismiss lists them in the purchase-complete
	/// message.
	/// </summary>
	List<int> omakeItems = null;

	/// <summary>
	/// Queue of dialogs waiting to be shown; the OnOkDialogClosed variants pop the head, first in
	/// first out.
	/// </summary>
	List<DialogOk.InitParam> initParams = new List<DialogOk.InitParam>();
	
	CATALOG_MODE getCatalogMode;

	//=============================================================
	// member accesser

	public Dictionary<Mode, List<Item>> items { get; protected set; }			// アイテム情報（コインパック、アイテム）
	public Mode mode { get; set; }												// 現在のモード（コインパック、アイテム、ポイント交換）
	/// <summary>
	/// Set by Dismiss: false when the finished transaction had no error, true otherwise.
	/// </summary>
	public bool isMTXerror { get; protected set; }

	// 購入キャンセルによるリトライ判定用にカートに積んだアイテムを保存しておく
	public Item itemInCart { get; protected set; }

	//=============================================================
	// public functions

	public ShopProxy () : base () {
	}

	private static void Log (string str) {
	}

	/// <summary>
	/// The order matters: `items` must exist before any catalog or purchase call, and the listener
	/// must be registered before recovered transactions are read so later recovery notifications
	/// are not missed.
	/// </summary>
	void Start () {
		items = new Dictionary<Mode, List<Item>>();

		// mtx restore receipt receiver
		notificationListener = new NimbleBridge_NotificationListener(new NotificationCallback(MTXNotificationCallback));
		NimbleBridge_NotificationCenter.RegisterListener("nimble.notification.mtx.refreshcatalogfinished", notificationListener);
		NimbleBridge_NotificationCenter.RegisterListener("nimble.notification.mtx.restorepurchasedtransactionsfinished", notificationListener);

		// マニフェスト アップデートはshopProxyからのみ起動
		NimbleBridge_NotificationCenter.RegisterListener("nimble.notification.mtx.transactionsrecovered", notificationListener);

		// set parent NimbleCallbackHelper
		GameObject nimble_callback_helper = GameObject.Find("/NimbleCallbackHelper");
		// Requires a root GameObject named NimbleCallbackHelper; it is moved under this proxy's
		// parent.
		nimble_callback_helper.transform.parent = this.transform.parent;

		UpdateRecoveredTransactions();
		Log("recoveredTransactions:" + recoveredTransactions.Count);

		// Send用のHttpRequest
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, OnHttpFailed);
		// The peek callback sees each failure first and can claim it by setting its handling, as
		// OnPeekHttpFailed does for expired events.
		httpSendRequest.SetPeekFailedCallback( OnPeekHttpFailed );
	}

	protected override void ResetProxy ()
	{
	}

	protected override void DestroyProxy ()
	{
	}

	public void SetEventCallback(RequestCompleted callback) {
	}

	// アイテム情報の作成
	private Item SetItemInfo(int gameItemId, ItemInfoParam param)
	{
		var information = SingletonMono<ItemProxy>.instance.GetInformationById(gameItemId);
		if (information == null) {
			return null;
		}

		Item ret = new Item();
		IConfigItem configItem = information.configItem;
		ret.title = configItem.description;
		ret.details = configItem.subdescription;
		ret.amount = configItem.amount;
		ret.imageName = configItem.imageName;
		ret.saleRibbon = null;
		ret.gameItemId = gameItemId;

		if (param.shopItem != null) {
			ConfigShopItem shopItem = param.shopItem;
			ret.shopId = shopItem.shopId;
			ret.id = shopItem.id;
			ret.costType = shopItem.priceType;
			ret.priceDecimal = shopItem.price;
			// For example, a price of 12000 becomes "x12,000", using the current culture's group
			// separator.
			ret.price = string.Format("x{0:#,0}", ret.priceDecimal);
		}

		if (param.catalogItem != null) {
			NimbleBridge_MTXCatalogItem catalogItem = param.catalogItem;
			ret.sku = catalogItem.GetSku();
			ret.priceDecimal = (int)(catalogItem.GetPriceDecimal());
			// The displayed price string comes straight from the catalog, already formatted with
			// currency.
			ret.price = catalogItem.GetPriceWithCurrencyAndFormat();
		}

		return ret;
	}

	public void DisplayDebugInfomation()
	{
	}


	// ショップイベント用の設定
	private bool SetShopEventInfo(List<Item> list)
	{
		List<ClientShopEvent> shopEvents = SingletonMono<EventProxy>.instance.GetShopEvents();
		if (shopEvents == null) {
			return false;
		}

		for (int i = 0, shopEventCount = shopEvents.Count; i < shopEventCount; ++i) {
			FOX3api.ClientShopEvent shopEvent = shopEvents[i];

			for (int j = 0, shopItemEventCount = shopEvent.items.Count; j < shopItemEventCount; ++j) {
				var discountItem = shopEvent.items[j];
				FOX3api.ConfigDiscountItem configItem = discountItem.item;
				// Only the first list entry with that gameItemId receives the discount.
				Item item = list.Find( x => x.gameItemId == configItem.targetItemId );
				if (item == null) {
					continue;
				}
				int boughtCount = GetEventBoughtCount(shopEvent.id, item.gameItemId);
				if (boughtCount >= configItem.limit) {
					continue;
				}

				item.id = shopEvent.id;
				item.saleRibbon = configItem.eyeCatcher;
				item.limit = configItem.limit;
				item.boughtCount = boughtCount;
				item.filterGroupId = configItem.filterGroupId;
				item.end = shopEvent.eventMeta.end;
				item.showRemainingTime = shopEvent.showRemainingTime;
				item.detailsExtra = configItem.discountText;
			}
		}

		return true;
	}

	// イベントでの購入済み数を取得
	private int GetEventBoughtCount(int eventId, int itemId = -1)
	{
		if (itemId == -1) {
			itemId = eventId;
		}
		Dictionary<int, Dictionary<int, JsonPair<long, int>>> eventLimits = SingletonMono<GameWork>.instance.FoxUser.eventStatus.shopEventLimits;
		if (eventLimits.ContainsKey(eventId)) {
			Dictionary<int, JsonPair<long, int>> itemLimits = eventLimits[eventId];
			if (itemLimits.ContainsKey(itemId)) {
				return itemLimits[itemId].right;
			}
		}
		return 0;
	}

	// iTunes IAP用に定数で価格などは決められているためダウンロードが出来ないので、
	// 定数で価格を取得.定数値はサーバからもらう
	private List<Item> CreateNotIAPCatalogInfo()
	{
		List<Item> ret = new List<Item>();

		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		foreach (ConfigShopItem configShopItem in database.ConfigShops.configShopItem) {
			Item item = SetItemInfo(configShopItem.gameItemId, new ItemInfoParam(configShopItem));
			if (item != null) {
				ret.Add(item);
			}
		}

		return ret;
	}

	// バンドルイベント
	private List<Item> CreateBundleEventInto()
	{
		List<Item> ret = new List<Item>();

		List<ClientShopBundleEvent> bundles = SingletonMono<EventProxy>.instance.GetShopBundleEvents();
		for (int i = 0, bundleCount = bundles.Count; i < bundleCount; ++i) {
			ClientShopBundleEvent bundle = bundles [i];
			Item item = new Item ();
			item.title = bundle.titleText;
			item.details = bundle.detailsText;
			item.id = bundle.id;
			item.costType = bundle.priceType;
			item.priceDecimal = bundle.price;
			item.price = string.Format("x{0:#,0}", item.priceDecimal);
			item.amount = 0;
			item.limit = bundle.limit;
			item.boughtCount = GetEventBoughtCount (item.id);
			item.filterGroupId = bundle.filterGroupId;
			item.end = bundle.eventMeta.end;
			item.bundleItems = bundle.bundleItems;

			// バンドルが１アイテムの場合はそのアイテムの情報を上書き
			if (item.bundleItems.Count == 1) {
				var itemInformation = SingletonMono<ItemProxy>.instance.GetInformationById (item.bundleItems [0].itemId);
				if (itemInformation != null) {
					IConfigItem configItem = itemInformation.configItem;
					item.gameItemId = item.bundleItems [0].itemId;
					item.title = configItem.description;
					item.details = configItem.subdescription;
					item.amount = configItem.amount;
				}
			}
			ret.Add (item);
		}

		return ret;
	}

	/// <summary>
	/// Drops only the Coin list; Item lists built from master data and events are kept.
	/// </summary>
	public void ResetCatalog ()
	{
		// このiTunes IAP用なのでここでコインパックの情報のみ削除している
		if (items.ContainsKey(Mode.Coin)) {
			items.Remove(Mode.Coin);
		}
	}

	// カタログを取得(Masterが取得出来ていることが前提)
	public void GetNimbleMTXCatalog (bool isSilent = false)
	{
		Log("GetNimbleMTXCatalog");
		
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		if (database.ConfigStore == null || database.ConfigItems == null) {
			return;
		}

		getCatalogMode = isSilent ? CATALOG_MODE.SILENT : CATALOG_MODE.NORMAL;

		items.Remove(Mode.Coin);

		if (!isSilent) {
			SingletonMono<CommMarkPanel>.instance.SetDisp(true);
		}
		NimbleBridge_MTX.GetComponent().RefreshAvailableCatalogItems();
	}

	/// <summary>
	/// Does nothing before a catalog has been fetched. Otherwise it re-applies event discounts to
	/// the existing coin list and rebuilds the Item list from master data and bundle events.
	/// </summary>
	public void SetShopEvent()
	{
		if (items.ContainsKey(Mode.Coin) == true)
		{
			bool hasEvent = SetShopEventInfo(items[Mode.Coin]);
			// 過去に一度でもカタログ情報を取得したことがあるか出ないとアイテムリストは作れないので無視
			if (hasEvent == true)
			{
				items[Mode.Item] = new List<Item>();
				items[Mode.Item].AddRange(CreateNotIAPCatalogInfo());
				items[Mode.Item].AddRange(CreateBundleEventInto());
			}
		}
	}

	// フラグに応じたカタログ情報を作成する関数
	private void UpdateCatalogInfo(bool isGetCatalogError = false)
	{
		Log("UpdateCatalogInfo");
		
		if (isGetCatalogError == true)
		{
			this.catalogItems = new NimbleBridge_MTXCatalogItem[0];
		}
		else
		{
			this.catalogItems = NimbleBridge_MTX.GetComponent().GetAvailableCatalogItems();
		}

		items[Mode.Coin] = new List<Item>();

		foreach (NimbleBridge_MTXCatalogItem catalogItem in catalogItems) {
			Log ("SKU:" + catalogItem.GetSku() + " title:" + catalogItem.GetTitle() + " price:" + catalogItem.GetPriceWithCurrencyAndFormat());
			int gameItemId = FindItemIdBySKU(catalogItem.GetSku());
			Item item = SetItemInfo(gameItemId, new ItemInfoParam(catalogItem));
			if (item != null) {
				items[Mode.Coin].Add(item);
			}
		}

		// Items with a sale ribbon sort before those without; otherwise they sort by ascending
		// priceDecimal, so a 120 pack comes before a 480 pack.
		items[Mode.Coin].Sort(delegate(Item x, Item y) {
			if (!string.IsNullOrEmpty(x.saleRibbon) && string.IsNullOrEmpty(y.saleRibbon)) {
				return -1;
			}
			if (string.IsNullOrEmpty(x.saleRibbon) && !string.IsNullOrEmpty(y.saleRibbon)) {
				return 1;
			}
			return x.priceDecimal - y.priceDecimal;
		});

		bool hasEvent = SetShopEventInfo(items[Mode.Coin]);
		if (hasEvent == true)
		{
			items[Mode.Item] = new List<Item>();
			items[Mode.Item].AddRange(CreateNotIAPCatalogInfo());
			items[Mode.Item].AddRange(CreateBundleEventInto());
		}

		// The GetCatalog callback always receives a null result; listeners read `items` instead.
		if(completeCallback != null)
		{
			completeCallback(Task.GetCatalog, null);
		}
	}

	// SKU（業界標準）からサーバのアイテムID（server_master_data） 
	private int FindItemIdBySKU(string sku)
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		if (database.ConfigStore != null) {
			if (database.ConfigStore.configGoogleItem != null) {
				for (int i = 0; i < database.ConfigStore.configGoogleItem.Count; ++i) {
					ConfigGoogleItem item = database.ConfigStore.configGoogleItem[i];
					if (item.id == sku) {
						return item.gameItemId;
					}
				}
			}
		}
		return -1;
	}

	// ショップIDとアイテムIDからアイテムを見つける
	public Item FindItemByShopAndItemId(int shopId, int itemId)
	{
		foreach (Item item in items[Mode.Item]) {
			if (item.shopId == shopId && item.gameItemId == itemId) {
				return item;
			}
		}
		return null;
	}

	// SKUからアイテムを見つける
	private Item FindItemBySKU(string sku)
	{
		// Returns null when the coin list does not exist yet, or for a SKU that is not in the
		// current catalog.
		if (!items.ContainsKey(Mode.Coin)) {
			return null;
		}
		List<Item> list = items[Mode.Coin];
		for (int i = 0, itemCount = list.Count; i < itemCount; ++i) {
			if (list[i].sku == sku) {
				return list[i];
			}
		}
		return null;
	}

	// アイテム購入（コインはMTX購入、アイテムはサーバとのやり取り）
	public void PurchaseItem(Item item)
	{
		itemInCart = item;
		if (string.IsNullOrEmpty(item.sku)) {
			SingletonMono<Menu.MenuCollisionMask>.instance.On();
			if (item.bundleItems == null) {
				BuyItemInDto param = new BuyItemInDto();
				// item.id may be the event id written by SetShopEventInfo rather than the shop
				// config id.
				param.itemId = item.id;
				param.shopId = item.shopId;
				// The collision mask stays on until OnHttpSuccess or an OK_DIALOG or CUSTOM failure
				// turns it off.
				this.httpSendRequest.Send<BuyItemOutDto>(HttpCommand.buy_item, param);
			}
			else {
				BuyBundleInDto param = new BuyBundleInDto();
				param.bundleId = item.id;
				this.httpSendRequest.Send<BuyBundleOutDto>(HttpCommand.buy_bundle, param);
			}
			return;
		}
		Log("PurchaseItem:" + item.sku);
		// The first callback only logs; OnPurchaseComplete drives the rest of the chain.
		NimbleBridge_Error errorMakePurchaseItem = NimbleBridge_MTX.GetComponent().PurchaseItem(item.sku, new MTXTransactionCallback(this.OnUnverifiedReceiptReceived), new MTXTransactionCallback(this.OnPurchaseComplete));
		// When the call fails at once, only the error dialog is shown, and the busy indicator and
		// collision mask are not turned on.
		if (!errorMakePurchaseItem.IsNull()) {
			Log("Error making purchase item call, " + errorMakePurchaseItem.GetReason() + ":" + errorMakePurchaseItem.GetCode());
			OnNimbleError("PurchaseItem", errorMakePurchaseItem);
		} else {
			// Both stay on until Dismiss, or until the final step's error handling, turns them
			// off.
			SingletonMono<CommMarkPanel>.instance.SetDisp(true);
			SingletonMono<Menu.MenuCollisionMask>.instance.On();
		}
	}

	// 購入完了でのバンドルアイテムの購入数のアップデート
	private void UpdateBundleBoughtCount()
	{
		if (itemInCart != null && itemInCart.limit > 0) {
			int eventId = itemInCart.id;
			int boughtCount = GetEventBoughtCount(itemInCart.id, -1);
			foreach (List<Item> list in items.Values) {
				for (int i = 0, itemCount = list.Count; i < itemCount; ++i) {
					Item item = list [i];
					if (item.limit > 0 && item.id == eventId) {
						item.boughtCount = boughtCount;
					}
				}
			}
		}
	}

	// 購入完了でのショップアイテムの購入数のアップデート
	private void UpdateShopBoughtCount()
	{
		if (itemInCart != null && itemInCart.limit > 0) {
			int eventId = itemInCart.id;
			int itemId = itemInCart.gameItemId;
			int boughtCount = GetEventBoughtCount(itemInCart.id, itemInCart.gameItemId);
			foreach (List<Item> list in items.Values) {
				for (int i = 0, itemCount = list.Count; i < itemCount; ++i) {
					Item item = list [i];
					if (item.limit > 0 && item.id == eventId && item.gameItemId == itemId) {
						item.boughtCount = boughtCount;
					}
				}
			}
		}
	}
		
	// 以前の購入状態を復元
	public void RestorePurchase()
	{
		Log("Restoring purchases...");
		SingletonMono<CommMarkPanel>.instance.SetDisp(true);
		NimbleBridge_MTX.GetComponent().RestorePurchasedTransactions();
	}

	// 復元可能な購入状態を確認する
	private void UpdateRecoveredTransactions()
	{
		recoveredTransactions = new List<NimbleBridge_MTXTransaction>();
		recoveredTransactions.AddRange(NimbleBridge_MTX.GetComponent().GetPendingTransactions());
		recoveredTransactions.AddRange(NimbleBridge_MTX.GetComponent().GetRecoveredTransactions());
	}

	//=============================================================
	// Transactions

	// 未検証の購入状態を受け取ったらコール
	private void OnUnverifiedReceiptReceived(NimbleBridge_MTXTransaction transaction)
	{
		Log("Unverified receipt received for item: " + transaction.GetItemSku());
	}

	// 購入が完了したらコール
	private void OnPurchaseComplete(NimbleBridge_MTXTransaction transaction)
	{
		SingletonMono<CommMarkPanel>.instance.SetDisp(false);
		if (transaction.GetError().IsNull()) {
			Log("Purchase success");
			ItemGrant(transaction);
		} else {
			Log("Purchase failed, SKU: " + transaction.GetItemSku() + " reason:" + transaction.GetError().GetReason());
			OnNimbleError("PurchaseComplete", transaction.GetError());
			Finalize(transaction);
		}
	}
		
	// アイテム付与
	void ItemGrant(NimbleBridge_MTXTransaction transaction)
	{
		Log("ItemGrant");
		ApplyReceiptInputDto inputDto = new ApplyReceiptInputDto();
		inputDto.receipt = transaction.GetReceipt();
		Dictionary<string, object> addInfo = transaction.GetAdditionalInfoDictionary();

		string localCurrency = "";
		if (addInfo.ContainsKey("localCurrency")) {
			localCurrency = (string)addInfo ["localCurrency"];
		}
		if (addInfo.ContainsKey("purchaseData")) {
			inputDto.googleSignedData = (string)addInfo ["purchaseData"];
		}

		Item skuItem = FindItemBySKU(transaction.GetItemSku());
		inputDto.currency = localCurrency + ";" + (skuItem != null ? skuItem.price : "");

		SingletonMono<AnalyticsProxy>.instance.TrackEvent("Catalog", "Purchase");
		currentTransaction = transaction;
		httpSendRequest.Send<ApplyReceiptOutputDto>(HttpCommand.apply_receipt, inputDto);
	}

	/// <summary>
	/// Reports the grant to MTX with the catalog item type, or the type's default when the SKU is
	/// not in catalogItems. On error it shows a dialog and finalizes. On success it tracks the
	/// purchase price only when the catalog entry was found. OnItemGranted continues the chain.
	/// </summary>
	void ItemGranted(NimbleBridge_MTXTransaction transaction)
	{
		Log("ItemGranted");
		NimbleBridge_MTXCatalogItem nimbleCatalog = null;
		string transactionSku = transaction.GetItemSku();
		foreach (NimbleBridge_MTXCatalogItem catalogItem in this.catalogItems ?? new NimbleBridge_MTXCatalogItem[0]) {
			if (catalogItem.GetSku() == transactionSku) {
				nimbleCatalog = catalogItem;
				break;
			}
		}

		NimbleBridge_MTXCatalogItem.Type itemType = nimbleCatalog == null ? default(NimbleBridge_MTXCatalogItem.Type) : nimbleCatalog.GetItemType();
		NimbleBridge_Error errorItemGranted = NimbleBridge_MTX.GetComponent().ItemGranted(transaction.GetTransactionId(), itemType, OnItemGranted);
		if (!errorItemGranted.IsNull()) {
			Log("Error making itemGranted call, " + transaction.GetItemSku() + " reason:" + errorItemGranted.GetReason());
			OnNimbleError("ItemGranted", errorItemGranted);
			Finalize(transaction);
		} else if (nimbleCatalog != null) {
			float itemPrice = nimbleCatalog.GetPriceDecimal();
			string localCurrency = "";
			Dictionary<string, object> addInfo = transaction.GetAdditionalInfoDictionary();
			if (addInfo.ContainsKey("localCurrency")) {
				localCurrency = (string)addInfo ["localCurrency"];
			}

			SingletonMono<AnalyticsProxy>.instance.TrackPurchases(transactionSku, itemPrice, localCurrency);
		}
	}

	/// <summary>
	/// Finalizes in both outcomes; an error only adds a dialog first.
	/// </summary>
	void OnItemGranted(NimbleBridge_MTXTransaction transaction)
	{
		Log("OnItemGranted");
		if (transaction.GetError().IsNull()) {
			Log("Item grant success");
			Finalize(transaction);
		} else {
			Log("Item grant error");
			OnNimbleError("OnItemGranted", transaction.GetError());
			Finalize(transaction);
		}
	}

	/// <summary>
	/// Resumes the transaction with the full set of callbacks, so it rejoins the normal chain at
	/// whatever step it stopped. If the resume call fails, the indicator and mask are released at
	/// once.
	/// </summary>
	void Retry(NimbleBridge_MTXTransaction transaction)
	{
		Log("Retry");
		SingletonMono<CommMarkPanel>.instance.SetDisp(true);
		SingletonMono<Menu.MenuCollisionMask>.instance.On();
		NimbleBridge_Error errorResumeTransaction = NimbleBridge_MTX.GetComponent().ResumeTransaction(transaction.GetTransactionId(), OnUnverifiedReceiptReceived, OnPurchaseComplete, OnItemGranted, OnFinalize);
		if (!errorResumeTransaction.IsNull()) {
			Log("Error making resumeTransaction call, " + transaction.GetItemSku() + " reason:" + errorResumeTransaction.GetReason());
			SingletonMono<CommMarkPanel>.instance.SetDisp(false);
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			OnNimbleError("Retry", errorResumeTransaction);
		}
	}

	public bool isRecoverdTransactionsExists()
	{
		return recoveredTransactions.Count > 0;
	}

	/// <summary>
	/// Because Dismiss calls this at the end of every chain, recovered transactions are handled one
	/// at a time, each retried after the previous one finishes.
	/// </summary>
	public void RetryRecoverdTransactions()
	{
		Log ("RetryRecoverdTransactions()");
		UpdateRecoveredTransactions();
		if (isRecoverdTransactionsExists())
		{
			Retry(recoveredTransactions[0]);
		}
	}

	/// <summary>
	/// The busy indicator stays on until OnFinalize reaches Dismiss.
	/// </summary>
	void Finalize(NimbleBridge_MTXTransaction transaction)
	{
		Log("Finalize");
		SingletonMono<CommMarkPanel>.instance.SetDisp(true);
		NimbleBridge_MTX.GetComponent().FinalizeTransaction(transaction.GetTransactionId(), OnFinalize);
	}

	/// <summary>
	/// Both outcomes go to Dismiss; the error only changes the log line.
	/// </summary>
	void OnFinalize(NimbleBridge_MTXTransaction transaction)
	{
		Log("OnFinalize");
		if (transaction.GetError().IsNull()) {
			Log("Finalize successful for transaction for SKU, " + transaction.GetItemSku());
		} else {
			Log("Finalized transaction with error for SKU, " + transaction.GetItemSku());
		}
		Dismiss(transaction);
	}

	/// <summary>
	/// Releases the indicator and mask, then shows the purchase dialog only for a successful
	/// transaction whose SKU is in the current coin list. As a result, OnClickDialogPurchased and
	/// its PurchaseItem callback only follow in that case. Bonus items are listed one per line, for
	/// example "A" and "B" become "A\nB", and ids unknown to ItemProxy are skipped.
	/// </summary>
	void Dismiss(NimbleBridge_MTXTransaction transaction)
	{
		SingletonMono<CommMarkPanel>.instance.SetDisp(false);
		SingletonMono<Menu.MenuCollisionMask>.instance.Off();
		Log("Dismiss");
		if (transaction.GetError().IsNull()) {
			Item item = FindItemBySKU(transaction.GetItemSku());
			if (item != null) {
				if (omakeItems == null || omakeItems.Count == 0) {
					ShowPurchasedDialog(
						SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Purchase.Complete.Title"),
						string.Format(
							SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Purchase.Complete.ShortText"),
							item.title,
							item.amount
						)
					);
				} else {
					string omakeString = string.Empty;
					int itemCount = omakeItems.Count;
					bool isFirstItem = true;
					for ( int i = 0; i < itemCount; i++ )
					{
						IConfigItem configItem = SingletonMono<ItemProxy>.instance.GetConfigItemById( omakeItems[i] );
						if ( configItem == null ) {
							continue;
						}

						if ( isFirstItem ) {
							isFirstItem = false;
						} else {
							omakeString += "\n";
						}

						omakeString += SingletonMono<LocalizationProxy>.instance.GetKey(
							"Shop.Purchase.Complete.Omake",
							configItem.description,
							configItem.amount.ToString()
						);
					}
					ShowPurchasedDialog(
						SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Purchase.Complete.Title"),
						string.Format(
							SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Purchase.Complete.ShortTextOmake"),
							item.title,
							item.amount,
							omakeString
						)
					);
				}
			}
			isMTXerror = false;
		} else {
			isMTXerror = true;
			Log("Dismiss transaction with error for SKU, " + transaction.GetItemSku() + " reason:" + transaction.GetError().GetReason());
		}
		// Runs after every transaction, successful or not, to pick up the next recovered one.
		RetryRecoverdTransactions();
	}

	public void SetCompleteCallback(ShopCallback callback)
	{
		this.completeCallback = callback;
	}


/// <summary>
/// Picks the message by error code. Codes 3002 and 20003 use the canceled text. Codes 20001 and
/// 20008 use the already-owned text: 20001 restores purchases when OK is pressed, and 20008 retries
/// recovered transactions. Any other code uses the generic MTX error text.
/// </summary>
private void OnNimbleError(string title, NimbleBridge_Error error){
	Log("Error making purchase item call, " + error.GetReason() + ":" + error.GetCause() + ":" + error.GetCode());
	int errorCode = error.GetCode();
	switch(errorCode)
	{
	case 3002:
	case 20003:
		ShowErrorDialog(
			title,
			SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.Canceled")
		);
		break;
	case 20001:
		ShowErrorDialog(
			title,
			SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.AlreadyOwned"),
			OnClickDialogOkWithRestore
		);
		break;
	case 20008:
		ShowErrorDialog(
			title,
			SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.AlreadyOwned"),
			OnClickDialogOkWithResume
		);
		break;
	default:
		ShowErrorDialog(
			title,
			SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.Error")
		);
		break;
	}
}

	/// <summary>
	/// A null callback defaults to OnClickDialogOk. The dialog opens at once when nothing is
	/// queued; otherwise it is appended and shown by a later OnOkDialogClosed.
	/// </summary>
	private void ShowErrorDialog(string title, string msg, Torravan.SimpleButtonBase.buttonCallBack callback = null)
	{
		if(callback == null)
		{
			callback = OnClickDialogOk;
		}
		DialogOk.InitParam dialogInitParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.Title"),
			msg,
			callback
		);
		if (initParams.Count == 0) {
			DialogOk.Create(gameObject, dialogInitParam);
		} else {
			initParams.Add(dialogInitParam);
		}
	}

	private void ShowPurchasedDialog(string title, string msg)
	{
		DialogOk.InitParam dialogInitParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			title,
			msg,
			OnClickDialogPurchased
		);

		if (initParams.Count == 0) {
			DialogOk.Create(gameObject, dialogInitParam);
		} else {
			initParams.Add(dialogInitParam);
		}
	}

	/// <summary>
	/// Code 1002 uses the network-disabled text. Codes 20000 and 103 use the billing-not-available
	/// text and do not halt; their OK builds an empty catalog. Every other code uses the
	/// catalog-error text, and its OK leaves the scene.
	/// </summary>
	private void ShowGetCatalogErrorDialog(int code, string error)
	{
		string title = string.Empty;
		string msg = string.Empty;

		bool isHalt = true;
		if (code == 1002) {
			title = SingletonMono<LocalizationProxy>.instance.GetKey("Http.Error.Title.NETWORK_DISABLED");
			msg = SingletonMono<LocalizationProxy>.instance.GetKey("Http.Error.Disabled.Message");
		} else if (code == 20000 || code == 103) {
			title = SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.Title");
			msg = SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.BillingNotAvailable");
			isHalt = false;
		} else {
			title = SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.Title");
			msg = SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.GetCatalog");
		}

		Torravan.SimpleButtonBase.buttonCallBack callback;
		if (isHalt) {
			callback = OnClickDialogGetCatalogErrorHalt;
		} else {
			callback = OnClickDialogGetCatalogErrorNormal;
		}

		DialogOk.InitParam dialogInitParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			title,
			msg,
			callback
		);

		if (initParams.Count == 0) {
			DialogOk.Create(gameObject, dialogInitParam).ChangeParentResident();
		} else {
			initParams.Add(dialogInitParam);
		}
	}

	private void OnClickDialogGetCatalogErrorNormal(object param)
	{
		DialogBase.CurrentClose(OnCloseDialogGetCatalogErrorNormal);
	}

	/// <summary>
	/// An empty catalog is built so the coin list exists and listeners still get their GetCatalog
	/// callback.
	/// </summary>
	private void OnCloseDialogGetCatalogErrorNormal(object param)
	{
		UpdateCatalogInfo(true);
	}

	private void OnClickDialogGetCatalogErrorHalt(object param)
	{
		DialogBase.CurrentClose(OnCloseDialogGetCatalogErrorHalt);
	}

	/// <summary>
	/// Shows any queued dialog, then leaves: to Home when the current scene is ShopCoin, otherwise
	/// to Title.
	/// </summary>
	public void OnCloseDialogGetCatalogErrorHalt(object param)
	{
		OnOkDialogClosed(param);

		if (SingletonMono<SceneManager>.instance.GetNowSceneName() == SceneManager.SceneName.ShopCoin) {
			SingletonMono<SceneManager>.instance.ChangeScene(SceneManager.SceneName.Home);
		} else {
			SingletonMono<SceneManager>.instance.ChangeScene(SceneManager.SceneName.Title);
		}
	}

	/// <summary>
	/// buy_item and buy_bundle both refresh bought counts by id, pass the server response to the
	/// callback, release the mask and clear the cart. apply_receipt stores the bonus items and
	/// continues the MTX chain with currentTransaction.
	/// </summary>
	private void OnHttpSuccess(object param)
	{
		DebugUtils.Log("ShopProxy:OnHttpSuccess");
		switch (httpSendRequest.lastCommand) {
		case HttpCommand.buy_item:
			UpdateBundleBoughtCount();
			if (completeCallback != null) {
				completeCallback(Task.BuyItem, param);
			}
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			itemInCart = null;
			break;
		case HttpCommand.buy_bundle:
			UpdateBundleBoughtCount();
			if (completeCallback != null) {
				completeCallback(Task.BuyBundle, param);
			}
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
			itemInCart = null;
			break;
		case HttpCommand.apply_receipt:
			var applyReceiptOutputDto = param as ApplyReceiptOutputDto;
			this.omakeItems = applyReceiptOutputDto.omakeItems;
			ItemGranted(currentTransaction);
			break;
		}
    }

    /// <summary>
    /// Claims only EVENT_NOT_ACTIVE errors and marks them CUSTOM, so OnHttpFailed then releases the
    /// mask and cart. It returns null for every other error type.
    /// </summary>
    private HttpResponseError OnPeekHttpFailed(HttpResponseError err)
    {
        if ( err.type == "EVENT_NOT_ACTIVE" ) {
            err.handling = HttpResponseError.Handling.CUSTOM;
            ShowErrorDialog(
                SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.MTX.Title"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Error.Expired.Text"),
                null
            );
            return err;
        }
        else
        {
            return null;
        }
    }

	private void OnHttpFailed(HttpResponseError err)
	{
		// Only errors shown through the standard OK dialog or the custom expiry dialog release the
		// input mask and the cart. Other handlings just log.
		if(err.handling == HttpResponseError.Handling.OK_DIALOG || err.handling == HttpResponseError.Handling.CUSTOM)
		{
			SingletonMono<Menu.MenuCollisionMask>.instance.Off();
            this.itemInCart = null;
		}
		else
		{
			DebugUtils.LogWarning("ShopProxy:OnHttpFailed\nMessage:" + err.message + "\nDetails:" + err.details + "\nHandling:" + err.handling);
		}
	}

	/// <summary>
	/// Shows the oldest queued dialog, if any, and removes it from the queue.
	/// </summary>
	public void OnOkDialogClosed(object param)
	{
		if (initParams.Count > 0) {
			DialogOk.Create(gameObject, initParams[0]);
			initParams.RemoveAt(0);
		}
	}

	public void OnClickDialogOk (object param)
	{
		DialogBase.CurrentClose(OnOkDialogClosed);
	}

	/// <summary>
	/// Restore starts after the next queued dialog, if any, has been opened.
	/// </summary>
	public void OnOkDialogClosedWithRestore(object param)
	{
		if (initParams.Count > 0) {
			DialogOk.Create(gameObject, initParams[0]);
			initParams.RemoveAt(0);
		}
		RestorePurchase();
	}

	public void OnClickDialogOkWithResume (object param)
	{
		DialogBase.CurrentClose(OnOkDialogClosedWithResume);
	}

	/// <summary>
	/// Retries the first recovered transaction after showing any queued dialog.
	/// </summary>
	public void OnOkDialogClosedWithResume(object param)
	{
		if (initParams.Count > 0) {
			DialogOk.Create(gameObject, initParams[0]);
			initParams.RemoveAt(0);
		}
		RetryRecoverdTransactions();
	}

	public void OnClickDialogOkWithRestore (object param)
	{
		DialogBase.CurrentClose(OnOkDialogClosedWithRestore);
	}

	/// <summary>
	/// Closes the dialog, then refreshes the item's per-event bought count; this only happens when
	/// itemInCart is set, which is not the case for a recovered transaction after its cart was
	/// cleared. It then reports PurchaseItem and clears the cart.
	/// </summary>
	public void OnClickDialogPurchased (object param)
	{
		OnClickDialogOk(param);
		UpdateShopBoughtCount();
		if (completeCallback != null) {
			completeCallback(Task.PurchaseItem, null);
		}
		itemInCart = null;
	}

	//=============================================================
	// notifications

	private void MTXNotificationCallback(string name, Dictionary<string, object> userData, NimbleBridge_NotificationListener listener){

		SingletonMono<CommMarkPanel>.instance.SetDisp(false);
		
		Log("MTXNotificationCallback");
		

		if (name == "nimble.notification.mtx.refreshcatalogfinished") {
			Log("NimbleBridge_MTX.NOTIFICATION_REFRESH_CATALOG_FINISHED");
			if((string)userData["result"] == "0") { // Error
				if(getCatalogMode == CATALOG_MODE.NORMAL)
				{
					SingletonMono<CommMarkPanel>.instance.SetDisp(false);
					Dictionary<string, object> error = (Dictionary<string,object>)userData["error"];
					int code = int.Parse((string)error["code"]);
					string rea = (string)error["reason"];
					Log("Refresh catalog items error: " + rea + "(" + code + ")");
					ShowGetCatalogErrorDialog(code, rea);
				}
			} else if(getCatalogMode != CATALOG_MODE.NONE) { // Success
				UpdateCatalogInfo();
				Log("Catalog refreshed");
			}

		} else if (name == "nimble.notification.mtx.restorepurchasedtransactionsfinished") {
			if((string)userData["result"] == "0") { // Error
				Dictionary<string, object> error = (Dictionary<string,object>)userData["error"];
				int code = int.Parse((string)error["code"]);
				string rea = (string)error["reason"];
				Log("Refresh purchases error: " + rea + "(" + code + ")");
			} else { // Success
				Log("Purchases restored");
				RetryRecoverdTransactions();
			}
		} else if (name == "nimble.notification.mtx.transactionsrecovered") {
			UpdateRecoveredTransactions();
			Log("Transactions Recovered");
		}

		getCatalogMode = CATALOG_MODE.NONE;
	}

	/// <summary>
	/// An amount of 0 returns the "none" text; otherwise the formatted amount and the type name are
	/// inserted into the cost template.
	/// </summary>
	public string GetCostString(int amount, ConfigCostType configCostType)
	{
		if ( amount == 0 ) {
			return SingletonMono<LocalizationProxy>.instance.GetKey("Kadai.Cost.None");
		}

		return SingletonMono<LocalizationProxy>.instance.GetKey(
			"Kadai.Cost",
			amount.ToThousandsString(),
			GetCostTypeString( configCostType )
		);
	}

	/// <summary>
	/// Types not listed in the switch give an empty string.
	/// </summary>
	public string GetCostTypeString( ConfigCostType configCostType )
	{
		string type = string.Empty;
		switch ( configCostType ) {
		case ConfigCostType.COINS:
			type = SingletonMono<LocalizationProxy>.instance.GetKey("CostType.COINS");
			break;
		case ConfigCostType.SCOUT:
			type = SingletonMono<LocalizationProxy>.instance.GetKey("CostType.SCOUT");
			break;
		case ConfigCostType.FIFA:
			type = SingletonMono<LocalizationProxy>.instance.GetKey("CostType.FIFA");
			break;
		case ConfigCostType.TRAINING:
			type = SingletonMono<LocalizationProxy>.instance.GetKey("CostType.TRAINING");
			break;
		case ConfigCostType.TICKET:
			type = SingletonMono<LocalizationProxy>.instance.GetKey("CostType.TICKET");
			break;
		case ConfigCostType.PLAYER:
			type = SingletonMono<LocalizationProxy>.instance.GetKey("CostType.PLAYER");
			break;
		}
		return type;
	}

	/// <summary>
	/// Types not listed in the switch give just the number, so 250 becomes "250".
	/// </summary>
	public string GetCostTypeAmount( ConfigCostType configCostType, int costAmount )
	{
		switch (configCostType)
		{
		case ConfigCostType.COINS:
			return SingletonMono<LocalizationProxy>.instance.GetKey("CostType.COINS.Amount", costAmount.ToString());
		case ConfigCostType.SCOUT:
			return SingletonMono<LocalizationProxy>.instance.GetKey("CostType.SCOUT.Amount", costAmount.ToString());
		case ConfigCostType.FIFA:
			return SingletonMono<LocalizationProxy>.instance.GetKey("CostType.FIFA.Amount", costAmount.ToString());
		case ConfigCostType.TRAINING:
			return SingletonMono<LocalizationProxy>.instance.GetKey("CostType.TRAINING.Amount", costAmount.ToString());
		case ConfigCostType.TICKET:
			return SingletonMono<LocalizationProxy>.instance.GetKey("CostType.TICKET.Amount", costAmount.ToString());
		case ConfigCostType.PLAYER:
			return SingletonMono<LocalizationProxy>.instance.GetKey("CostType.PLAYER.Amount", costAmount.ToString());
		default:
			return costAmount.ToString();
		}
	}

	/// <summary>
	/// Returns a zero span when timecount is 0 or negative, or when the end time is already past.
	/// </summary>
	TimeSpan CalcRemainTime( long timecount )
	{
		TimeSpan tRemainTime = new TimeSpan (0);
		if (timecount <= 0) {
			return tRemainTime;
		}
		DateTime nowTime = HttpSendRequest.GetCurrentDateTime ();
		DateTime endTime = HttpSendRequest.ConvertLongToDateTime (timecount);
		if (nowTime > endTime)
			return tRemainTime;
		
		tRemainTime = endTime - nowTime;

		return tRemainTime;
	}

	/// <summary>
	/// An end time of 0 gives "". More than 30 whole days also gives "". For example, 2 days 5
	/// hours gives the day format with 2, and 3 hours 20 minutes gives the hour format with 3 and
	/// 20. A past end time gives the hour format with 0 and 0.
	/// </summary>
	public string CalcRemainString( long timecount )
	{
		TimeSpan tRemainTime = CalcRemainTime (timecount);
		if (timecount == 0) {
			return "";
		}

		int DayTotal = (int)tRemainTime.TotalDays;
		string cntstring = string.Empty;
		if (DayTotal > 30) {
			//１ヵ月表示はしない
			return "";
		}
		if (DayTotal > 0) {
			string str = SingletonMono<LocalizationProxy>.instance.GetKey(
				"Time.StringFormat.RemainTime.Day");

			cntstring = string.Format(str,DayTotal);
		}else{
			string str = SingletonMono<LocalizationProxy>.instance.GetKey(
				"Time.StringFormat.RemainTime.Hour");

			cntstring = string.Format(str,tRemainTime.Hours,tRemainTime.Minutes);
		}
		return cntstring;
	}

}
