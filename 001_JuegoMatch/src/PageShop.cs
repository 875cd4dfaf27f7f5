/*
 * Builds one scrolling page of shop plates for a shop mode and returns the WidgetShop components
 * tied to real catalog items. Setup finds the PageShop on the panel and calls Init. Init packs the
 * mode's item list, the purchase callback and an empty result list into an InitParam and gives it
 * to WidgetCommonPageCtrlScroll.Create. That control hands the InitParam back to SetupWidget for
 * each widget. If ShopProxy has no entry for the mode, no page is built and an empty array comes
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class PageShop : MonoBehaviour
{
	private class InitParam
	{
		public List<WidgetShop> widgetShopList;
		public List<ShopProxy.Item> items;
		public WidgetShop.OnPurchaseDelegate callback;
	};

	public static WidgetShop[] Setup(ShopProxy.Mode mode, GameObject goPanel, WidgetShop.OnPurchaseDelegate callback)
	{
		PageShop pageShop = goPanel.GetComponent<PageShop>();
		return pageShop.Init(mode, goPanel, callback);
	}

	private WidgetShop[] Init(ShopProxy.Mode mode, GameObject goPanel, WidgetShop.OnPurchaseDelegate callback)
	{
		InitParam initParam = new InitParam();
		initParam.widgetShopList = new List<WidgetShop>();

		int count = 0;
		if (ShopProxy.instance.items.ContainsKey(mode))
		{
			count = ShopProxy.instance.items[mode].Count;
			initParam.items = ShopProxy.instance.items[mode];
			initParam.callback = callback;

			WidgetCommonPageCtrlScroll.Options options = new WidgetCommonPageCtrlScroll.Options();
			options.prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonShopPlate.prefab");
			// A list of one item still gets three widgets, and the two extra ones are set up with
			// a null item in SetupWidget.
			options.widgetCount = System.Math.Max(count, 3); // ウィジェット３個以下だとバグるので救済
			options.setupWidget = SetupWidget;
			options.param = initParam;

			WidgetCommonPageCtrlScroll.Create(goPanel, options);

			GameObject goNoData = goPanel.transform.FindChild("LabelNoData").gameObject;
			// The "no data" label is shown only when the mode's list exists but is empty.
			goNoData.SetActive((count == 0)? true: false);
		}
		// The array holds only the widgets SetupWidget has added by the time Init returns.
		return initParam.widgetShopList.ToArray();
	}

	private void SetupWidget(int index, GameObject goWidget, object param)
	{
		InitParam initParam = param as InitParam;
		// Indexes past the item count are padding widgets. With one item, indexes 1 and 2 get a
		// null item and are left out of the returned list.
		if (index < initParam.items.Count)
		{
			WidgetShop widgetShop = goWidget.GetComponent<WidgetShop>();
			initParam.widgetShopList.Add(widgetShop);

			WidgetShop.Setup(goWidget, initParam.items[index], initParam.callback);
		}
		else
		{
			WidgetShop.Setup(goWidget, null, initParam.callback);
		}
	}
}
