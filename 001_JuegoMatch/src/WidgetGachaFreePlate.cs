/*
 * Drives a shop plate for a free gacha. Setup fills the title, description, price, ticket icons
 * and counters from the first gachaInfo entry, then switches to Normal mode. In Normal mode each
 * frame refreshes the remaining event time, the remaining play count with owned tickets, and the
 * cooldown before the next play, enabling or disabling the plate to match. Update also looks up
 * the current scene's SceneShopGachaFree until it finds it. A click is forwarded to that scene
 * once, and further clicks are ignored until CancelPressed clears the bPressed latch.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;
using Torravan;

public class WidgetGachaFreePlate : MonoBehaviour
{
	public class Options
	{
		// 今は必ず1ガチャですが、そのうち増えるかもしれないので、配列です
		/// <summary> メインになっているガチャのindex </summary>
		public int index;
		public ConfigGachaCategoryType categoryType;
		public List<GachaProxy.DrawInfo> gachaInfo;
	}
	public GameObject buttonPlateObj;
	private SceneShopGachaFree sceneTop;
	private WidgetCommonShopPlate commonShopPlate;
	/// <summary>
	/// Latch against repeated clicks; set in OnClickButton and cleared only by CancelPressed.
	/// </summary>
	private bool bPressed = false;
	/// <summary>
	/// Defaults to Init, the first enum value, so Update refreshes nothing until Setup reaches its
	/// end.
	/// </summary>
	private Mode mode;

	public Options options;

	private enum Mode
	{
		Init,
		Normal,
	}
	
	/// <summary>
	/// Last whole-second count shown, so the time label is rebuilt only when that count changes.
	/// </summary>
	private int currentLeftSec;
	
	// 初期化
	public void Setup(Options _options)
	{
		options = _options;
		
		commonShopPlate = this.gameObject.GetComponent<WidgetCommonShopPlate>();
		commonShopPlate.Init(new Torravan.SimpleButtonBase.buttonCallBack(OnClickButton));
		
		// With no gacha data the plate is hidden and Setup returns before mode becomes Normal, so
		// Update never reads gachaInfo.
		if (options.gachaInfo == null) {
			commonShopPlate.SetActive(false);
			return;
		}
		
		commonShopPlate.labelTitle.text = options.gachaInfo[0].gachaConfigMeta.titleText;
		commonShopPlate.labelDescription.text = options.gachaInfo[0].gachaConfigMeta.detailsText;

		UpdateRemainTime();
		
		commonShopPlate.labelPriceTicket.text = SingletonMono<ShopProxy>.instance.GetCostTypeAmount(options.gachaInfo[0].gachaConfigMeta.costType,SingletonMono<GachaProxy>.instance.GetCost(options.gachaInfo[0].gachaConfigMeta));
		
		UpdateRemainNum();

		// チケットアイコン
		commonShopPlate.goTicketType.SetActive(true);
		WidgetCommonItem.Options widgetCommonItemOptions = new WidgetCommonItem.Options();
		// Default item id, replaced by the ticket item's id when the cost ticket type resolves to
		// a known ticket.
		widgetCommonItemOptions.itemId = 2001;
		widgetCommonItemOptions.disableCollision = true;
		if(options.gachaInfo[0].gachaConfigMeta.costTicketType != null)
		{
			ConfigGachaTicketItem ticket = SingletonMono<ItemProxy>.instance.FindGachaTicketItem(options.gachaInfo[0].gachaConfigMeta.costTicketType);
			if(ticket != null)
			{
				widgetCommonItemOptions.itemId = ticket.id;
			}
		}
		widgetCommonItemOptions.amountText = string.Empty;
		// 持ってる枚数のアイコン
		commonShopPlate.goIcon.SetActive(true);
		// The same options object builds both icons, so they show the same item.
		WidgetCommonItem.Create(commonShopPlate.goTicketIcon, widgetCommonItemOptions);
		WidgetCommonItem.Create(commonShopPlate.goIcon, widgetCommonItemOptions);

		buttonPlateObj = transform.FindChild("Button").gameObject;
		
		mode = Mode.Normal;
	}
	
	// 残りプレイ回数表示
	private void UpdateRemainNum()
	{
		CountAndResetTime countAndResetTime = SingletonMono<HomeProxy>.instance.GetGachaCountAndResetTime(options.gachaInfo[0].gachaEvent.id);
		// The remaining count is shown only when a positive reset time exists and has not yet
		// passed.
		if (countAndResetTime != null && 0 < countAndResetTime.resetTime)
		{
			//現在時間
			System.DateTime currentDatetime = HttpSendRequest.GetCurrentDateTime();
			//ガチャ終了日
			System.DateTime endDateTime = HttpSendRequest.ConvertLongToDateTime(countAndResetTime.resetTime);
			if (currentDatetime > endDateTime)
			{
				commonShopPlate.goLeftAmount.SetActive(false);
			}
			else
			{
				commonShopPlate.goLeftAmount.SetActive(true);
				commonShopPlate.labelLeftAmount.text = SingletonMono<LocalizationProxy>.instance.GetKey("ShopAndPoint.Amount", new string[]{countAndResetTime.remainingCount.ToString()});
			}
		}
		else
		{
			commonShopPlate.goLeftAmount.SetActive(false);
		}
		
		// 現在の「クリスタルルビー」(チケット)枚数
		GachaConfigMeta gachaConfigMeta = options.gachaInfo[0].gachaConfigMeta;
		// A negative currency value is clamped so the label never shows below 0.
		long ticketValue = System.Math.Max(SingletonMono<UserProxy>.instance.GetLocalCurrency(gachaConfigMeta.costType, gachaConfigMeta.costTicketType), 0L);
		commonShopPlate.goCurrentTicket.SetActive(true);
		commonShopPlate.labelCurrentTicketNum.text = string.Format(SingletonMono<LocalizationProxy>.instance.GetKey("Common.Amount", new string[0]), ticketValue);
	}

	// ガチャ提供期間(残り時間)
	private void UpdateRemainTime()
	{
		// 残り時間を計算
		long eventEndTime = options.gachaInfo[0].gachaEvent.eventMeta.end;
		if (0 < eventEndTime)
		{
			// Milliseconds are converted to whole seconds by truncating division; for example,
			// 90,500 ms left gives 90.
			int leftSec = (int)((eventEndTime - HttpSendRequest.GetCurrentTime()) / 1000);
			if (currentLeftSec != leftSec)
			{
				currentLeftSec = leftSec;
				// At zero or below the label turns red and the plate is disabled; UpdateExpireTime
				// later checks the same end time so it does not re-enable the plate.
				if (leftSec <= 0)
				{
					leftSec = 0;
					commonShopPlate.labelLeftTime.color = Color.red;
					SetDisable();
				}
				// 変わったら、表示更新
				
				string view = SingletonMono<ShopProxy>.instance.CalcRemainString(eventEndTime);
				// An empty remaining-time string hides the time row entirely.
				if (string.IsNullOrEmpty(view))
				{
					commonShopPlate.goLeftTime.SetActive(false);
				}
				else
				{
					commonShopPlate.goLeftTime.SetActive(true);
					commonShopPlate.labelLeftTime.text = SingletonMono<LocalizationProxy>.instance.GetKey("Shop.Expire.Left", new string[] { view });
				}
			}
		}
	}
	
	// 次回挑戦できる時間
	private void UpdateExpireTime()
	{
		int gachaId = options.gachaInfo[0].gachaEvent.id;
		bool hasExpireTime = SingletonMono<HomeProxy>.instance.HasGachaIntervalExpireTime(gachaId);
		if (hasExpireTime)
		{
			//現在時間
			System.DateTime currentDatetime = HttpSendRequest.GetCurrentDateTime();
			//次回挑戦できる日時
			System.DateTime endDateTime = HttpSendRequest.ConvertLongToDateTime(SingletonMono<HomeProxy>.instance.GetGachaIntervalExpireTime(gachaId));
			System.TimeSpan timeSpan = (endDateTime - currentDatetime);
			
			bool leftTimeEnable = false;
			if (0 < timeSpan.TotalSeconds)
			{
				commonShopPlate.labelExpireTime.text = string.Format(SingletonMono<LocalizationProxy>.instance.GetKey("GachaTop.IntervalExpireTime"), timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				leftTimeEnable = true;
			}
			else
			{
				leftTimeEnable = false;
			}
			
			// 有効な時間が残っていたら、操作不可になる
			if (leftTimeEnable)
			{
				// The plate is disabled and the cooldown base shown only on the change from
				// enabled, not on every frame.
				if (commonShopPlate.IsEnable())
				{
					commonShopPlate.SetDisable();
					commonShopPlate.goExpireBase.SetActive(true);
					commonShopPlate.labelExpireTime.color = Color.white;
				}
			}
			else
			{
				long eventEndTime = options.gachaInfo[0].gachaEvent.eventMeta.end;
				// Repeats UpdateRemainTime's end test so that an ended event keeps the plate
				// disabled after the cooldown runs out.
				bool eventEnded = 0 < eventEndTime && (int)((eventEndTime - HttpSendRequest.GetCurrentTime()) / 1000) <= 0;
				if (!commonShopPlate.IsEnable())
				{
					if (!eventEnded)
					{
						commonShopPlate.SetEnable();
					}
					commonShopPlate.goExpireBase.SetActive(false);
				}
			}
		}
	}
	
	private void SetDisable()
	{
		commonShopPlate.SetDisable();
	}

	public void CancelPressed()
	{
		bPressed = false;
	}

	private void OnClickButton(object param)
	{
		// Clicks are ignored until Update has found the scene component.
		if (sceneTop == null)
		{
			return;
		}
		if (bPressed)
		{
			return;
		}
		
		// The latch is set before forwarding, and the scene must call CancelPressed to allow
		// another click.
		bPressed = true;
		sceneTop.OnClickGachaFree(this);
	}
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The lookup repeats each frame until it succeeds, since the scene object may not exist
		// when the plate first updates.
		if (sceneTop == null)
		{
			GameObject gameObject = SceneManager.instance.GetNowSceneGameObject();
			if (gameObject != null)
			{
				sceneTop = gameObject.GetComponent<SceneShopGachaFree>();
			}
		}
		switch (mode)
		{
		case Mode.Init:
			break;
		case Mode.Normal:
			// Order matters: UpdateRemainTime may disable the plate first, and UpdateExpireTime
			// then respects that through its event-ended check.
			UpdateRemainTime();
			UpdateRemainNum();
			UpdateExpireTime();
			break;
		}
	}
	
}
