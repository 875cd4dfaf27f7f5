/*
 * Sets up one page of free-draw plates for a single gacha category. `Setup` builds a scrolling
 * page control from the shop plate prefab and passes its own `Options` object through as `param`.
 * It also passes `SetupWidget` as the `setupWidget` callback, which fills each plate from the
 * entry with the same index in `infoList`. The "no data" label is shown only when `infoList` is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaFreePageCtrl : MonoBehaviour
{
	public class Options
	{
		public int startNo = 0;
		public int pageNo = 0;
		public FOX3api.ConfigGachaCategoryType categoryType;
		public List<List<GachaProxy.DrawInfo>> infoList = null;
		public bool isEnabled = true;
	}
	
	public UIWidget tutorialHighlightArea;

	////////////////////////////////////////////////
	
	public void Setup(Options _options)
	{
		var widgetCtrlOptions = new WidgetCommonPageCtrlScroll.Options();

		var widgetPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonShopPlate.prefab");
		widgetCtrlOptions.prefab			= widgetPrefab;
		// At least three plates are created even with fewer groups. For example, with one group,
		// plates 1 and 2 get a null `gachaInfo` in `SetupWidget`.
		widgetCtrlOptions.widgetCount		= System.Math.Max(_options.infoList.Count, 3);
		widgetCtrlOptions.setupWidget		= SetupWidget;
		widgetCtrlOptions.param				= _options;
		widgetCtrlOptions.isEnabled			= _options.isEnabled;
		
		var widgetCtrl = WidgetCommonPageCtrlScroll.Create(gameObject, widgetCtrlOptions);

		transform.FindChild("LabelNoData").gameObject.SetActive(_options.infoList.Count == 0);

		widgetCtrl.SetCurrentPage(_options.startNo);
	}
	
	private void SetupWidget(int index, GameObject goWidget, System.Object param)
	{
		var options = param as Options;
		var widget = goWidget.GetComponent<WidgetGachaFreePlate>();
		var widgetOptions = new WidgetGachaFreePlate.Options();
		widgetOptions.index = index;
		widgetOptions.categoryType = options.categoryType;
		widgetOptions.gachaInfo = index < options.infoList.Count ? options.infoList[index] : null;
		widget.Setup(widgetOptions);

		// Only plate 0's button area becomes the highlight target. `SceneShopGachaFree.MakePages`
		// reads it from this field for the tutorial pointer.
		if( index == 0 && widget.buttonPlateObj != null)
		{
			tutorialHighlightArea = widget.buttonPlateObj.GetComponent<UIWidget>();
		}
	}
}
