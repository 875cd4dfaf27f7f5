/*
 * Builds and fills in the tappable head-coach card from a ConfigKadaiManager. Create loads the
 * prefab, attaches it under the given parent, places it and calls Init. Init then fills each child
 * of the "Button" node: flag, name, face image, class icon, remaining count, recommended
 * positions, the in-use or cost plate, contract length and event expiry. It also reads live state
 * from KadaiProxy, TutorialProxy and EventProxy, so the card reflects those values as of each Init
 * call. A tap goes through OnClickButton to the caller's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Torravan;
using FOX3api;

public class WidgetKadaiHeadCoachStatus : MonoBehaviour {

	[SerializeField]
	public UIWidget background;

	[SerializeField]
	private GameObject buttonObj;

	/// <summary>
	/// Copied from Options on each Init so that OnClickButton can forward the caller's own
	/// parameter, not the one the button passes.
	/// </summary>
	private SimpleButtonBase.buttonCallBack	callbackFunc;
	private object callbackParam;

	//==============================================================
	// types

	// カントクカード表示ステータス
	public struct Options
	{
		public ConfigKadaiManager configKadaiManager;

		public SimpleButtonBase.buttonCallBack callbackFunc;
		public object callbackParam;
		
		public bool dispNewIcon;
	};

	/// <summary>
	/// Holds the face image made by the last Init so a later Init can destroy it before making a
	/// new one, keeping only one image under CoachIcon.
	/// </summary>
	private KadaiManagerItem kadaiManagerItem;

	//==============================================================
	// static methods

	/// <summary>
	/// Widget生成
	/// </summary>
	public static WidgetKadaiHeadCoachStatus Create(GameObject parent, Options options)
	{
		// The prefab is loaded from the bundle on every call, then cloned as a child of parent
		// through NGUI, which also puts it on the parent's layer.
		string prefabPath = "Init/Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetKadaiHeadCoachStatus.prefab";
		GameObject prefab = BundleResource.Load<GameObject>(prefabPath);

		GameObject obj = NGUITools.AddChild(parent, prefab);
		obj.name = "KadaiHeadCoachStatus";
		// Fixed local offset inside the parent; the card does not lay itself out anywhere else.
		obj.transform.localPosition = new Vector2(0, 387);

		WidgetKadaiHeadCoachStatus widget = obj.GetComponent<WidgetKadaiHeadCoachStatus>();

		widget.Init(options);
		return widget;
	}

	//==============================================================
	// methods

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Options options)
	{
		// Every lookup below goes through this node; IconNew is the only child whose absence is
		// checked before use.
		Transform button = transform.FindChild("Button");

		// ---------------------------------------------------
		// 新着アイコン
		Transform iconNew = button.FindChild("IconNew");
		if(iconNew != null)
		{
			// The icon is optional in the prefab, so a missing IconNew simply skips this step.
			iconNew.gameObject.SetActive(options.dispNewIcon);
		}

		// ---------------------------------------------------
		// 国旗
		GameObject objNationalFlag = button.FindChild("NationalFlag").gameObject;
		this.CreateFlag(objNationalFlag, options.configKadaiManager.nationalityId);
		
		// ---------------------------------------------------
		// 監督名
		GameObject objCoachName = button.FindChild("Name").gameObject;
		objCoachName.GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Kadai.CoachName", options.configKadaiManager.name);
		
		// ---------------------------------------------------
		// 監督画像
		KadaiManagerItem.Options kadaiManagerItemOptions = new KadaiManagerItem.Options()
		{
			configKadaiManager = options.configKadaiManager,
			faceType = KadaiManagerItem.FaceType.Normal,
			scale = new Vector2(0.53f, 0.53f),
		};

		if (kadaiManagerItem != null)
		{
			// Unity destroys the object at the end of the frame, so the old image can still exist
			// until then alongside the new one.
			GameObject.Destroy(kadaiManagerItem.gameObject);
		}

		this.kadaiManagerItem = KadaiManagerItem.Create(button.FindChild("CoachIcon").gameObject, kadaiManagerItemOptions);
		
		// ---------------------------------------------------
		// クラス
		Transform objClass = button.FindChild("CoachClass/WidgetCoachClass");
		WidgetCoachClass widgetClass = objClass.GetComponent<WidgetCoachClass>();
		widgetClass.SetIcon(options.configKadaiManager.rarity);

		// ---------------------------------------------------
		// 残数
		Transform objRemain = button.FindChild("RemainingAbility/WidgetCoachRemainingAbility");
		WidgetCoachRemainingAbility widgetRemain = objRemain.GetComponent<WidgetCoachRemainingAbility>();
		int remain = SingletonMono<KadaiProxy>.instance.GetRemainKadaiNum(options.configKadaiManager.id);
		widgetRemain.SetCount(remain);

		// ---------------------------------------------------
		// 推奨ポジション
		Transform objPosition = button.FindChild("RecommendPosition/WidgetCoachRecommendPosition");
		WidgetCoachRecommendPosition widgetPosition = objPosition.GetComponent<WidgetCoachRecommendPosition>();
		List<KadaiProxy.PlayerKadai> playerKadais = SingletonMono<KadaiProxy>.instance.GetPlayerKadaisFromKadaiManager(options.configKadaiManager.id);
		widgetPosition.SetPositions(playerKadais);

		// ---------------------------------------------------
		// 雇用プレート
		bool isNotEmployed = ((options.configKadaiManager.id != SingletonMono<KadaiProxy>.instance.currentKadaiManagerId) || (!SingletonMono<TutorialProxy>.instance.IsTutorialFinished));
		bool isExpire = SingletonMono<KadaiProxy>.instance.IsExpireCurrentHeadCoach();
		// 未雇用状態チェック(チュートリアル中のみ有効な特例ケースも含む)
		bool isEnable = (isNotEmployed || isExpire);
		// 監督使用中プレート
		button.FindChild("EmploymentPlate/ManagerInUse").gameObject.SetActive(!isEnable);

		// 監督所持なし時にコスト表示イネーブル
		Transform objCost = button.FindChild("EmploymentPlate/Cost");
		// The in-use plate and the cost plate always take opposite states, so exactly one of them
		// is shown.
		objCost.gameObject.SetActive(isEnable);
		if (isEnable)
		{
			// 雇用コスト
			if(options.configKadaiManager.cost <= 0)
			{
				// Any cost of zero or below shows the localized "none" text instead of a number,
				// for example a cost of 0 never prints "0".
				objCost.FindChild("Cost").gameObject.GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Kadai.Cost.None");
			}
			else
			{
				objCost.FindChild("Cost").gameObject.GetComponent<UILabel>().text = options.configKadaiManager.cost.ToString();
			}
			Transform objCoin		= objCost.FindChild("CostIconCoin");
			Transform objTp			= objCost.FindChild("CostIconTP");

			// Only one currency icon is shown for coins or training points; any other cost type
			// hides both and shows the number alone.
			switch(options.configKadaiManager.costType)
			{
				case ConfigCostType.COINS:
					objTp.gameObject.SetActive(false);
					objCoin.gameObject.SetActive(true);
					break;
				case ConfigCostType.TRAINING:
					objTp.gameObject.SetActive(true);
					objCoin.gameObject.SetActive(false);
					break;
				default:
					objTp.gameObject.SetActive(false);
					objCoin.gameObject.SetActive(false);
					break;
			}
		}

		// ---------------------------------------------------
		// 契約満了
		button.FindChild("Contract").gameObject.SetActive(true);
		UILabel contractLength = button.FindChild("Contract/ContractLength").GetComponent<UILabel>();
		// A contract type not listed here leaves the label with the text it already had.
		switch(options.configKadaiManager.contractType)
		{
		case KadaiManagerContractType.NONE:
			contractLength.text = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainNone");
			break;
			
		case KadaiManagerContractType.FIXED_PERIOD:
			// Here duration is read as a timestamp and converted to a date, which is formatted
			// with a pattern taken from localization.
			DateTime dt = HttpSendRequest.ConvertLongToDateTime(options.configKadaiManager.duration);
			string keyFormat = LocalizationProxy.instance.GetKey("HeadCoach.FixedPeriod.Format");
			contractLength.text = dt.ToString(keyFormat);
			break;
			
		case KadaiManagerContractType.Expiration:
			// For this type duration goes to KadaiProxy, which builds the remaining-time text.
			contractLength.text = SingletonMono<KadaiProxy>.instance.CalcExpirationRemainString(options.configKadaiManager.duration);
			break;
			
		case KadaiManagerContractType.MATCH:
			// For this type duration is a match count and is inserted into the localized text as a
			// number.
			contractLength.text = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainMatches", options.configKadaiManager.duration.ToString());
			break;
		}
		
		// ---------------------------------------------------
		// イベント部
		if(options.configKadaiManager.classification == KadaiManagerClassification.LimitedEdition && SingletonMono<EventProxy>.instance.IsEventKantokuActive(options.configKadaiManager.id))
		{
			long contractExpired = SingletonMono<KadaiProxy>.instance.GetCoachContractLength(options.configKadaiManager);
			// When the contract length is zero or below, the Event object keeps the active state
			// it already had.
			if(contractExpired > 0)
			{
				GameObject eventBack = button.FindChild("Event").gameObject;
				UILabel eventText = button.FindChild("Event/EventText").GetComponent<UILabel>();
				eventBack.SetActive(true);
				
				// The value is converted to local time before its year, month, day, hour and
				// minute fill the localized expiry format.
				DateTime date = HttpSendRequest.ConvertLongToDateTime(contractExpired).ToLocalTime();
				eventText.text = string.Format(LocalizationProxy.instance.GetKey("Coach.Common.EventExpireTime"),
				                                date.Year, date.Month, date.Day, date.Hour, date.Minute);
			}
			
			// A fixed-period event coach hides the contract row, since the event expiry already
			// shows the end. The contract section above turns it back on for each Init.
			if(options.configKadaiManager.contractType == KadaiManagerContractType.FIXED_PERIOD)
			{
				button.FindChild("Contract").gameObject.SetActive(false);
			}
		}
		else
		{
			// Any coach that is not a limited edition with an active event always has the event
			// section hidden.
			GameObject eventBack = button.FindChild("Event").gameObject;
			eventBack.SetActive(false);
		}

		// ---------------------------------------------------
		// ボタンハンドラ

		this.callbackFunc = options.callbackFunc;
		this.callbackParam = options.callbackParam;

		// With no callback, no button is added; a button from an earlier Init stays, but
		// OnClickButton then does nothing.
		if (this.callbackFunc != null)
		{
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(button.gameObject, this.OnClickButton, null);
		}
	}

	// ---------------------------------------------------
	// 国旗

	private void CreateFlag(GameObject parent, int nationalityId)
	{
		WidgetCommonFlag.Options widgetCommonFlagOptions = new WidgetCommonFlag.Options()
		{
			nationalityId = nationalityId
		};
		WidgetCommonFlag.Create(parent, widgetCommonFlagOptions);
	}

	//==============================================================
	// callbacks

	/// <summary>
	/// ボタンタップ
	/// </summary>
	private void OnClickButton(object param)
	{
		if(this.callbackFunc != null)
		{
			// The object passed by the button is ignored; the stored callbackParam is sent
			// instead.
			this.callbackFunc(this.callbackParam);
		}
	}

	/// <summary>
	/// 全てのスクロールの動作を止める
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	public void SetDragScrollViewEnabled(bool enabled)
	{
		// Passing true includes inactive children, so drag views on hidden parts are switched too.
		UIDragScrollView[] scrolls = transform.GetComponentsInChildren<UIDragScrollView>(true);
		foreach(UIDragScrollView s in scrolls)
		{
			s.enabled = enabled;
		}
	}
}
