/*
 * Builds the larger, view-only head-coach card, with no button, employment plate or event section.
 * Create loads and attaches the prefab and then calls Init, which fills flag, name, face image,
 * class icon, remaining count, recommended positions, contract text and tactics text. The contract
 * text comes from the expiration and remaining match values in Options, not from the config's
 * duration, so the caller supplies them.
 */
using UnityEngine;
using System.Collections.Generic;

using Torravan;
using FOX3api;

public class WidgetKadaiHeadCoachStatusBig : MonoBehaviour {

	/// <summary>
	/// The face image from the previous Init, destroyed before a new one is made so the card never
	/// holds two.
	/// </summary>
	private KadaiManagerItem kadaiManagerItem;

	//==============================================================
	// types

	// カントクカード表示ステータス
	public struct Options
	{
		public ConfigKadaiManager configKadaiManager;
		public long expiration;
		public int remainingMatches;
	};

	//==============================================================
	// static methods

	/// <summary>
	/// Widget生成
	/// </summary>
	public static WidgetKadaiHeadCoachStatusBig Create(GameObject parent, Options options)
	{
		string prefabPath = "Init/Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetKadaiHeadCoachStatusBig.prefab";
		GameObject prefab = BundleResource.Load<GameObject>(prefabPath);

		// Unlike the small card, the clone is neither renamed nor moved and keeps the prefab's own
		// position.
		GameObject obj = NGUITools.AddChild(parent, prefab);

		WidgetKadaiHeadCoachStatusBig widget = obj.GetComponent<WidgetKadaiHeadCoachStatusBig>();
		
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
		Transform tf = transform;

		// ---------------------------------------------------
		// 国旗
		GameObject objNationalFlag = transform.FindChild("NationalFlag").gameObject;
		this.CreateFlag(objNationalFlag, options.configKadaiManager.nationalityId);
		
		// ---------------------------------------------------
		// 監督名
		GameObject objCoachName = tf.FindChild("Name").gameObject;
		objCoachName.GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Kadai.CoachName", options.configKadaiManager.name);
		
		// ---------------------------------------------------
		// 監督画像
		KadaiManagerItem.Options kadaiManagerItemOptions = new KadaiManagerItem.Options()
		{
			configKadaiManager = options.configKadaiManager,
			faceType = KadaiManagerItem.FaceType.Normal,
			scale = new Vector2(0.75f, 0.75f),
		};

		// The destroy happens at the end of the frame in Unity, so the old image stays until then.
		if (kadaiManagerItem != null)
		{
			GameObject.Destroy(kadaiManagerItem.gameObject);
		}

		// The face is drawn at 0.75 scale here, against 0.53 on the small card.
		this.kadaiManagerItem = KadaiManagerItem.Create(tf.FindChild("CoachIcon").gameObject, kadaiManagerItemOptions);
		
		// ---------------------------------------------------
		// クラス
		Transform objClass = tf.FindChild("CoachClass/WidgetCoachClass");
		WidgetCoachClass widgetClass = objClass.GetComponent<WidgetCoachClass>();
		widgetClass.SetIcon(options.configKadaiManager.rarity);

		// ---------------------------------------------------
		// 残数
		Transform objRemain = tf.FindChild("RemainingAbility/WidgetCoachRemainingAbility");
		WidgetCoachRemainingAbility widgetRemain = objRemain.GetComponent<WidgetCoachRemainingAbility>();
		int remain = SingletonMono<KadaiProxy>.instance.GetRemainKadaiNum(options.configKadaiManager.id);
		widgetRemain.SetCount(remain);

		// ---------------------------------------------------
		// 推奨ポジション
		Transform objPosition = tf.FindChild("RecommendPosition/WidgetCoachRecommendPosition");
		WidgetCoachRecommendPosition widgetPosition = objPosition.GetComponent<WidgetCoachRecommendPosition>();
		List<KadaiProxy.PlayerKadai> playerKadais = SingletonMono<KadaiProxy>.instance.GetPlayerKadaisFromKadaiManager(options.configKadaiManager.id);
		widgetPosition.SetPositions(playerKadais);

		// ---------------------------------------------------
		// 契約満了
		UILabel contractLength = tf.FindChild("Contract/ContractLength").gameObject.GetComponent<UILabel>();
		// Only MATCH contracts show a match count, taken from options.remainingMatches, for
		// example 3 gives the localized remaining-matches text with "3".
		if(options.configKadaiManager.contractType == KadaiManagerContractType.MATCH)
		{
			contractLength.text = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainMatches", options.remainingMatches.ToString());
		}
		else
		{
			// Every other contract type, NONE and FIXED_PERIOD included, goes through KadaiProxy's
			// remaining-time text built from options.expiration.
			contractLength.text = SingletonMono<KadaiProxy>.instance.CalcExpirationRemainString(options.expiration);
		}

		// ---------------------------------------------------
		// カントク戦術
		UILabel coachTactics = tf.FindChild("CoachTactics/TacticsText").gameObject.GetComponent<UILabel>();
		// The config's formation message is shown as it is, without localization lookup.
		coachTactics.text = options.configKadaiManager.formationMessage;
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
	/// 項目をタップ
	/// </summary>
	public delegate void ButtonPressed(ConfigPlayerPrimaryParameter parameter, bool isShowAllCategories);
}
