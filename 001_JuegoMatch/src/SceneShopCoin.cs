/*
 * Runs the shop scene, which has an Item page and a Coin page, plus point-exchange pages when
 * PointExchangeProxy reports events. InitScene builds the pages and their navigation. That is a
 * looping swipe footer when events exist, otherwise a two-button switch and a common footer. It
 * then hooks ShopProxy's completion callback and builds the shop plates, either from the cached
 * catalog or after a catalog request behind a spinner. Picking a plate leads to OnRequestPurchase,
 * which keeps the item in itemInCart until a completion dialog reads it and clears it. UpdateScene
 * refreshes expiry displays every frame until isFinish is set. FinishScene then hides any spinner,
 * despawns the footer and changes scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class SceneShopCoin : SceneTop<SceneShopCoin>
{
	/// <summary>
	/// Prefixes for localization keys, joined with a TabPage name, so TabPage.Item gives
	/// "Shop.Tab.Item" and "Shop.Top.Item".
	/// </summary>
	private const string	 tabBase				= "Shop.Tab.";
	private const string	 topBase				= "Shop.Top.";

	private enum Step
	{
		Init,
		Wait,
		End,
	}

	/// <summary>
	/// The values double as page indexes: Item is 0 and Coin is 1, both in pageTable and in the
	/// swipe footer's page numbers.
	/// </summary>
	private enum TabPage
	{
		Item,
		Coin,
	}

	private Step step;
	private DialogBase dialog;
	/// <summary>
	/// Set by OnRequestPurchase and read by the completion dialogs, which set it back to null.
	/// </summary>
	private ShopProxy.Item itemInCart;
	/// <summary>
	/// The balance before purchase, shown as the "before" figure in the completion dialog.
	/// </summary>
	private long currentCost;
	private int currentAmount;
	private GameObject[] pageTable;
	/// <summary>
	/// These stay null until SetupWidgets runs, which can wait for the catalog response.
	/// </summary>
	private WidgetShop[] expiredItems;
	private WidgetShop[] limitedItems;
	/// <summary>
	/// True while the catalog-request spinner is showing, so FinishScene can hide it if the scene
	/// ends first.
	/// </summary>
	private bool spinner = false;
	private PointExchangeProxy.PageOption pageOpt;
	WidgetCommonSwitchButton m_switchButton;
	private SwipeFooter m_swipeFooter;

	protected override void InitScene()
	{
		// InitVisuals must come first, because SetupWidgets, reached from InitProxies, indexes
		// pageTable, which SetPageOption fills.
		InitVisuals();
		InitProxies();
		HomeProxy.instance.MarkNewCampainButton();
	}

	protected override bool UpdateScene()
	{
		if (null != expiredItems)
		{
			int length = expiredItems.Length;
			for (int i = 0; i < length; i++)
			{
				expiredItems[i].UpdateExpire();
			}
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		if (spinner)
		{
			CommMarkPanel.instance.SetDisp(false);
		}
		SpawnPoolUtility.SafeDespawn(m_swipeFooter);
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}

	private void InitProxies()  // 関連コンポーネントを立ち上げ
	{
		// The callback is registered before any request so the catalog response reaches
		// OnRequestComplete.
		ShopProxy.instance.SetCompleteCallback(OnRequestComplete);
		if (ShopProxy.instance.items.ContainsKey(ShopProxy.Mode.Coin))
		{
			// A cached Coin catalog is taken to mean the plates can be built at once, with no
			// request.
			SetupWidgets();
		}
		else
		{
			spinner = true;
			CommMarkPanel.instance.SetDisp(true);	// スピナー開始
			ShopProxy.instance.GetNimbleMTXCatalog(false);
		}
		
		PointExchangeProxy.Create(SceneManager.instance.GetNowSceneUI());
	}
	
	/// <summary>
	/// Creates one page per TabPage value and appends to opt's page, plate-path and plate-text
	/// tables, so index i names the same page in all of them. These two shop pages are added before
	/// PointExchangeProxy adds its own, which is why point-exchange page numbers start after them.
	/// </summary>
	public void SetPageOption(GameObject parent, PointExchangeProxy.PageOption opt)
	{
		TabPage[]  arr = (TabPage[])System.Enum.GetValues(typeof(TabPage));
		pageTable	= new GameObject[arr.Length];
		
		// シーンにはアイテムとコインの2つがある（2ページ目が本来のコイン店ページ）
		for (int i = 0; i < arr.Length; i++)
		{
			GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneShopCoin/ShopCoinPage.prefab");
			string platePath = (i == 0)? 
				"Init/Prefabs/SceneUI/SceneShopCoin/ShopItemSwipeFooterPlate.prefab":
				"Init/Prefabs/SceneUI/SceneShopCoin/ShopCoinSwipeFooterPlate.prefab";
			opt.platePathTable.Add(platePath);
			// The source is set inactive before AddChild, so the new page starts hidden until the
			// switch button or swipe footer shows it.
			prefab.SetActive(false);
			GameObject obj = NGUITools.AddChild(parent, prefab);
			if (i == 0)
			{
				WidgetCommonTitleBar.Create(obj, "Icons_Item", LocalizationProxy.instance.GetKey(topBase + TabPage.Item.ToString()));
			}
			else
			{
				WidgetCommonTitleBar.Create(obj, "Icons_Coin", LocalizationProxy.instance.GetKey(topBase + TabPage.Coin.ToString()));
			}
			// Gives each copy a two-digit suffix, for example "_01" for the Coin page.
			obj.name = prefab.name + string.Format("_{0:D2}", i);
			pageTable[i] = obj;
			opt.pageTable.Add(obj);
			opt.plateTextTable.Add(LocalizationProxy.instance.GetKey(tabBase + arr[i].ToString()));
		}
	}
	
	//	このシーン用の演出を行う
	private void InitVisuals()
	{
		GameObject ui 				= SceneManager.instance.GetNowSceneUI ();
		
		Menu.MenuBG.instance						.ShowBackground	("Init/SingleFiles/BG/BG_Common03.png");
		Header.MenuHeader.ShowInGameObject			(SceneManager.instance.GetNowSceneUI(), false);
		
		//////////////////
		//  swipe page  //
		//////////////////
		
		pageOpt = new PointExchangeProxy.PageOption();
		
		GameObject page		 = ui.transform.FindChild ("SwipePage").gameObject;
		SetPageOption(page, pageOpt);
		PointExchangeProxy.instance.SetPageOption(page,  pageOpt);

		if (PointExchangeProxy.instance.GetEventCount() > 0)
		{
			SwipeFooter.Options options		= new SwipeFooter.Options();
			// The footer shows one plate per page, counting shop and point-exchange pages.
			int dispPlateNum 				= pageOpt.pageTable.Count;
			options.dispPlateNum 			= dispPlateNum;
			options.pageTable 				= pageOpt.pageTable.ToArray();
			options.platePathTable 			= pageOpt.platePathTable.ToArray();
			options.callbackChange 			= OnSwipeChanged;
			options.callbackSetupPlate 		= OnSwipeSetup;
			
			options.backButtonPressed 		= OnBackButtonCallBack;
			options.loop		 			= true;
			
				switch(ShopProxy.instance.mode)
				{
					case ShopProxy.Mode.Coin:
						options.startNo					= 1;
						break;
					case ShopProxy.Mode.Item:
						options.startNo					= 0;
						break;
					case ShopProxy.Mode.PointExchange:
						// Point-exchange pages follow the two shop pages, so a target found at
						// point-exchange page 0 starts the footer at index 2. The target id is
						// then reset to 0.
						options.startNo	 				= System.Enum.GetValues(typeof(TabPage)).Length + PointExchangeProxy.instance.FindPageNum(ShopProxy.instance.pointExchangeTargetEventId);
						ShopProxy.instance.pointExchangeTargetEventId = 0;
						break;
				}

			m_swipeFooter				 	= SwipeFooter.Spawn(ui.transform, options);
		}
		else
		{
			GameObject buttonParent	= ui.transform.FindChild("SwitchButtonParent").gameObject;
			// The Coin mode selects the right-hand button; any other mode shows the Item page.
			bool isRight			= ( ShopProxy.instance.mode == ShopProxy.Mode.Coin );
			m_switchButton = WidgetCommonSwitchButton.Create(buttonParent, new WidgetCommonSwitchButton.Options()
			{
				LeftButtonSpriteName	= "Icons_Item",
				LeftButtonText			= LocalizationProxy.instance.GetKey(topBase + TabPage.Item.ToString()),
				RightButtonSpriteName	= "Icons_Coin",
				RightButtonText			= LocalizationProxy.instance.GetKey(topBase + TabPage.Coin.ToString()),
				ToggleCallback			= (bool isRightButton) => 
				{
					// トグルタブが切り替わった時の処理
					if(isRightButton == false)
					{
						ShopProxy.instance.mode		= ShopProxy.Mode.Item;
					}
					else
					{
						ShopProxy.instance.mode		= ShopProxy.Mode.Coin;
					}

					// Only one of the two pages is active at a time, matching the selected button.
					pageTable[(int)TabPage.Item].SetActive(!isRightButton);
					pageTable[(int)TabPage.Coin].SetActive(isRightButton);
				},
				IsRightButtonSelected	= isRight
			});

			pageTable[(int)TabPage.Item].SetActive(!isRight);
			pageTable[(int)TabPage.Coin].SetActive(isRight);

			WidgetCommonFooter.Options options	= new WidgetCommonFooter.Options();
			options.backButtonPressed			= OnBackButtonCallBack;
			options.backType					= WidgetCommonFooter.BackType.Middle;
			
			WidgetCommonFooter.Create(ui, options);
		}
		
		pageOpt = null;
	}
	
	private void OnSwipeChanged(int now, int pre, GameObject nowObj, GameObject prevObj)
	{
			// Index 0 selects Item and 1 selects Coin; any higher index is a point-exchange page.
			switch(now)
			{
				case (int)TabPage.Coin:	
					ShopProxy.instance.mode		= ShopProxy.Mode.Coin;
					break;
				case (int)TabPage.Item:	
					ShopProxy.instance.mode		= ShopProxy.Mode.Item;
					break;
				default:
					ShopProxy.instance.mode		= ShopProxy.Mode.PointExchange;
					break;
			}
	}
	
	private void OnSwipeSetup(int no, GameObject obj)
	{
		UILabel label	= obj.transform.FindChild("TitleLabel").gameObject.GetComponent<UILabel>();
		// Localized plate text stores line breaks as the two characters backslash and n, so they
		// are turned into real newlines.
		label.text	= pageOpt.plateTextTable[no].Replace("\\n", "\n");
	}

	private void OnBackButtonCallBack(object param)
	{
		// Going back returns to the scene shown before this one. FinishScene does the change once
		// UpdateScene reports isFinish.
		nextSceneName = SceneManager.instance.GetPrevSceneName();
		isFinish = true;
	}

	private void ShowBuyItemCompleteDialog()
	{
		// Balances are read after the purchase. The message gets title, cost type, the cost before
		// and after, and the amount before and after.
		long afterCost = ItemProxy.instance.GetCurrentCost(itemInCart.costType);
		int afterAmount = ItemProxy.instance.GetItemAmount(itemInCart.gameItemId);
		DialogOk.InitParam initParam = DialogOk.InitParam.Create(
			DialogOk.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Shop.Purchase.Complete.Title"),
			string.Format(
				LocalizationProxy.instance.GetKey("Shop.Purchase.Complete.Message").Replace("\\n", "\n"),
				itemInCart.title,
				itemInCart.GetCostTypeName(), currentCost, afterCost, currentAmount, afterAmount
			),
			OnClickDialogOk);
		initParam.messagePivot = UIWidget.Pivot.Left;
		dialog = DialogOk.Create(gameObject, initParam);
		// The cart is cleared only after the dialog text has been built from it.
		itemInCart = null;
	}

	/// <summary>
	/// Same as the single-item dialog, but the message lists the bundle's contents instead of an
	/// item amount.
	/// </summary>
	private void ShowBuyBundleCompleteDialog()
	{
		long afterCost = ItemProxy.instance.GetCurrentCost(itemInCart.costType);
		DialogOk.InitParam initParam = DialogOk.InitParam.Create(
			DialogOk.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Shop.Purchase.Complete.Title"),
			string.Format(LocalizationProxy.instance.GetKey("Shop.PurchaseBundle.Complete.Message"),
				itemInCart.title,
				itemInCart.GetCostTypeName(), currentCost, afterCost,
				CreateBundleItemsNameList(itemInCart.bundleItems)
			),
			OnClickDialogOk);
		initParam.messagePivot = UIWidget.Pivot.Left;
		dialog = DialogOk.Create(gameObject, initParam);
		itemInCart = null;
	}

	private void SetupWidgets()
	{
		// Item plates are collected first and Coin plates after them. A widget can land in both
		// the expired and the limited lists.
		List<WidgetShop> widgetShopList = new List<WidgetShop>();
		List<WidgetShop> expiredShopList = new List<WidgetShop>();
		List<WidgetShop> limitedShopList = new List<WidgetShop>();
		widgetShopList.AddRange(PageShop.Setup(ShopProxy.Mode.Item, pageTable[(int)TabPage.Item], OnRequestPurchase));
		widgetShopList.AddRange(PageShop.Setup(ShopProxy.Mode.Coin, pageTable[(int)TabPage.Coin], OnRequestPurchase));
		int count = widgetShopList.Count;
		for (int i = 0; i < count; i++)
		{
			WidgetShop widgetShop = widgetShopList[i];
			if (widgetShop.isExpiredItem())
			{
				expiredShopList.Add(widgetShop);
			}
			if (widgetShop.isLimitedItem())
			{
				limitedShopList.Add(widgetShop);
			}
		}
		expiredItems = expiredShopList.ToArray();
		limitedItems = limitedShopList.ToArray();

		// After the plates exist, ShopProxy's isMTXerror flag leads to a RestorePurchase call.
		if (ShopProxy.instance.isMTXerror)
		{
			ShopProxy.instance.RestorePurchase();
		}
	}

	private void UpdateLimitedItems()
	{
		int length = limitedItems.Length;
		for (int i = 0; i < length; i++)
		{
			limitedItems[i].UpdateBoughtCount();
		}
	}

	private void OnRequestComplete(ShopProxy.Task task, object param)
	{
		DebugUtils.Log("OnRequestComplete!");
		switch (task)
		{
			case ShopProxy.Task.GetCatalog:
				// リストアの時は消す

				if(isFinish)
				{
					CommMarkPanel.instance.SetDisp(false);
					spinner = false;
					break;
				}

				SetupWidgets();
				CommMarkPanel.instance.SetDisp(false);
				spinner = false;
				break;
			case ShopProxy.Task.BuyItem:
				ShowBuyItemCompleteDialog();
				break;
			case ShopProxy.Task.BuyBundle:
				UpdateLimitedItems();
				// A bundle of two or more items gets the listed-contents dialog; one item gets the
				// single-item dialog.
				if(itemInCart.bundleItems.Count > 1)
				{
					ShowBuyBundleCompleteDialog();
				}
				else
				{
					ShowBuyItemCompleteDialog();
				}
				break;
			case ShopProxy.Task.PurchaseItem:
				// This task only refreshes bought counts and opens no dialog.
				UpdateLimitedItems();
				break;
			default:
				break;
		}
	}

	public void OnClickDialogOk(object param)
	{
		dialog.Close();
	}

	private void TabCallback(string tabName, int tabIndex)
	{
	}

	/// <summary>
	/// Builds one line per bundle entry, as the description, " x" and the config amount times the
	/// bundle amount. A config amount of 5 with a bundle amount of 2 gives "x10". Entries with no
	/// config are skipped after the assert, and an empty list gives an empty string.
	/// </summary>
	private string CreateBundleItemsNameList(List<IncludedItem> bundleItems)
	{
		string names = string.Empty;
		int count = bundleItems.Count;
		for (int i = 0; i < count; i++)
		{
			IncludedItem includedItem = bundleItems[i];
			IConfigItem configItem = ItemProxy.instance.GetConfigItemById(includedItem.itemId);
			DebugUtils.Assert(null != configItem, "Not found ItemId:" + includedItem.itemId);
			if (null == configItem)
			{
				continue;
			}
			names += configItem.description + " x" + configItem.amount * includedItem.amount + "\n";
		}
		return names;
	}

	private void OnRequestPurchase(ShopProxy.Item item)
	{
		// An item with a SKU skips the confirm dialog, and itemInCart is left as it was.
		if (!string.IsNullOrEmpty(item.sku))
		{   // SKUがあればそのまま購入処理へ
			ShopProxy.instance.PurchaseItem(item);
		}
		else
		{   // カタログ内から通常の購入の場合
			DialogYesNo.InitParam initParam = null;
			// The balance is recorded before any dialog so the completion dialog can show the
			// before-and-after figures.
			currentCost = ItemProxy.instance.GetCurrentCost(item.costType);
			string costTypeName = item.GetCostTypeName();
			itemInCart = item;
			// With a balance of 80 and a price of 100, the not-enough dialog opens instead of a
			// confirm dialog.
			if (currentCost < item.priceDecimal)
			{       // 通貨不足してる
				initParam = DialogYesNo.InitParam.Create(
					DialogYesNo.InitParam.defaultSize,
					string.Format(LocalizationProxy.instance.GetKey("Shop.Purchase.NotEnough.Title"), costTypeName),
					string.Format(LocalizationProxy.instance.GetKey("Shop.Purchase.NotEnough.Message").Replace("\\n", "\n"), item.title, costTypeName, item.priceDecimal, currentCost),
					OnClickNotEnoughDialog);
			}
			else if (item.gameItemId > 0)
			{   // ゲーム内アイテムの場合
				// The owned amount is captured here for the completion dialog, only for items with
				// a positive gameItemId.
				currentAmount = ItemProxy.instance.GetItemAmount(item.gameItemId);
				initParam = DialogYesNo.InitParam.Create(
					DialogYesNo.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey("Shop.Purchase.Sure.Title"),
					string.Format(LocalizationProxy.instance.GetKey("Shop.Purchase.Sure.Message").Replace("\\n", "\n"), item.title, costTypeName, item.priceDecimal, currentCost),
					OnClickPurchaseDialog);
			}
			else
			{       // 基地アイテムの場合
				initParam = DialogYesNo.InitParam.Create(
					DialogYesNo.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey("Shop.Purchase.Sure.Title"),
					string.Format(LocalizationProxy.instance.GetKey("Shop.PurchaseBundle.Sure.Message").Replace("\\n", "\n"),
						item.title, costTypeName, item.priceDecimal, currentCost, CreateBundleItemsNameList(item.bundleItems)),
					OnClickPurchaseDialog);
			}
			initParam.messagePivot = UIWidget.Pivot.Left;
			dialog = DialogYesNo.Create(gameObject, initParam);
		}
	}
	
	private void onForceSwipeFinished(object param)
	{
		Menu.MenuCollisionMask.instance.Off();
	}

	private void OnClickNotEnoughDialog(object param)
	{
		// The dialog passes the pressed button as a boxed int. Right is the action button.
		DialogBase.ButtonPosition buttonPos = (DialogBase.ButtonPosition)((int)param);
		switch (buttonPos)
		{
			case DialogBase.ButtonPosition.Right:
				dialog.Close();
				// With a swipe footer, input is masked while it swipes to index 1, the Coin page,
				// and onForceSwipeFinished lifts the mask. Otherwise the switch button is moved to
				// its Coin side.
				if (PointExchangeProxy.instance.GetEventCount() > 0)
				{
					Menu.MenuCollisionMask.instance.On();
					SwipeFooter.current.RegistForceSwipe(1, onForceSwipeFinished,null);
				}
				else
				{
					// 買いに行く
					m_switchButton.SetButton(true);
				}
				itemInCart = null;
				break;
			case DialogBase.ButtonPosition.Left:
				break;
		}
	}

	private void OnClickPurchaseDialog(object param)
	{
		DialogBase.ButtonPosition buttonPos = (DialogBase.ButtonPosition)((int)param);
		switch (buttonPos)
		{
			case DialogBase.ButtonPosition.Right:
				dialog.Close();
				// Buys the item kept in itemInCart. The completion callback later shows the result
				// dialog.
				ShopProxy.instance.PurchaseItem(itemInCart);
				break;
			case DialogBase.ButtonPosition.Left:
				// 今回は閉じるだけ
				break;
		}
	}
}
