/*
 * Inventory scene: InitScene builds the header, footer, title bar and background, reads the
 * player's items from ItemProxy and builds a scroll list. The list creates each row on demand
 * through OnLoadItem, indexed into the list read at init, so it does not follow later changes to
 * the inventory. The back button sends the scene to HomeOtherMenu through isFinish and
 * FinishScene.
 */
using System.Collections.Generic;
using UnityEngine;
using FOX3api;
using Torravan;
using Menu;
using Header;


public class SceneInventory : SceneTop<SceneInventory>
{
	// SceneUI.
	private GameObject ui;

	/// <summary>
	/// 所持アイテム情報一覧
	/// </summary>
	/// <value>The inventory info list.</value>
	private List<ItemProxy.InventoryInformation> inventoryInfoList;

	/// <summary>
	/// Scene初期化時に呼ばれます。
	/// </summary>
	protected override void InitScene()
	{
		ui = SceneManager.instance.GetNowSceneUI();
		MenuHeader.ShowInGameObject(ui, false);

		WidgetCommonFooter.Options widgetCommonFooterOption = new WidgetCommonFooter.Options();
		widgetCommonFooterOption.backButtonPressed = this.OnBackButtonPressed;
		WidgetCommonFooter.Create(ui, widgetCommonFooterOption);

		WidgetCommonTitleBar.Create(ui, "Icons_CoinItem", LocalizationProxy.instance.GetKey("Inventory.ListHeader"));
		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		inventoryInfoList = ItemProxy.instance.GetLocalItems();
		InitList();
	}

	private void InitList()
	{
		GameObject target = this.ui.transform.FindChild("List/Panel").gameObject;
		// A null or empty list shows the "List/None" child and builds no scroll view.
		bool showNone = inventoryInfoList == null || inventoryInfoList.Count == 0;
		this.ui.transform.FindChild("List/None").gameObject.SetActive(showNone);
		if (showNone) {
			return;
		}

		WidgetCommonScrollView.Options commonScroll = new WidgetCommonScrollView.Options();

		// One row per item; OnLoadItem is called with the row index.
		commonScroll.NumItems = inventoryInfoList.Count;
		commonScroll.OnLoadItem = OnLoadItem;
		commonScroll.viewArea = 100000;

		WidgetCommonScrollView.Create(target.GetComponent<WidgetCommonScrollViewHelper>(), commonScroll);
	}

	private void OnLoadItem(GameObject parent, int itemNumber)
	{
		GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/ScenePresentBox/WidgetPresent.prefab");
		GameObject go = NGUITools.AddChild(parent, prefab);
		// The row's index is stored on the instance via InfiniteItemData.
		go.AddComponent<InfiniteItemData>().index = itemNumber;

		// itemNumber must be within the list, since it indexes the snapshot directly.
		ItemProxy.InventoryInformation inventoryInformation = inventoryInfoList[itemNumber];

		WidgetPresentBox.Options option = new WidgetPresentBox.Options();
		// The id is read through the IConfigTaggedBaseObject interface.
		option.itemId = ((IConfigTaggedBaseObject)inventoryInformation.configItem).id;
		option.title = inventoryInformation.configItem.description;
		option.text = inventoryInformation.configItem.subdescription;
		option.amount = inventoryInformation.amount;

		// The WidgetPresentBox sits on the prefab instance's first child, not on the instance
		// itself.
		WidgetPresentBox widgetPresent = go.transform.GetChild(0).gameObject.GetComponent<WidgetPresentBox>();
		widgetPresent.Init(option);
	}

	private void OnBackButtonPressed(object param)
	{
		// Only flags the change; FinishScene performs it after UpdateScene reports isFinish.
		this.isFinish = true;
		this.nextSceneName = SceneManager.SceneName.HomeOtherMenu;
	}

	/// <summary>
	/// Scene初期化も終了し、Sceneの本体メイン処理が終了しているかを判定するメソッド
	/// </summary>
	/// <returns><c>true</c>, if scene was updated, <c>false</c> otherwise.</returns>
	protected override bool UpdateScene()
	{
		return this.isFinish;
	}

	/// <summary>
	/// Scene終了時に呼ばれます。
	/// </summary>
	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(this.nextSceneName, true);
	}
}
