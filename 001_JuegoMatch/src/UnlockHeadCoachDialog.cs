/*
 * Fills a head coach card from a ConfigKadaiManager: name, rank icon, cost and cost type, contract
 * length, flag, face icon, event expiry and recommended positions. Setup must be called with
 * Options whose configKadaiManager is set, since every step reads it; the callback and its
 * parameter are optional. When a callback is given, a texture button on buttonObj calls
 * OnClickIcon, which passes the stored callbackParam on to that callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class UnlockHeadCoachDialog : MonoBehaviour
{
	
	[SerializeField] UILabel				uiLabelName;				    /* カード名 */
	[SerializeField] UITexture				uiTextureRank;					/* カードランク */
	[SerializeField] UISprite				m_CostTpIcon;					/* コスト種別：TP */
	[SerializeField] UISprite				m_CostCoinIcon;					/* コスト種別：コイン */
	[SerializeField] UILabel				uiLabelCost;					/* カードコスト */
	[SerializeField] UILabel				uiLabelContractLength;			/* 契約期間テキスト */
	[SerializeField] UILabel				uiLabelEventExpireTime;			/* イベント指導者の契約期間 */
	[SerializeField] GameObject				iconImageObj;					/* 顔アイコン設置先 */
	[SerializeField] GameObject				nationalFlagObj;				/* 国旗設置先 */
	[SerializeField] GameObject				buttonObj;						/* タップボタン設置先 */
	[SerializeField] GameObject				contractBaseObj;				/* 契約期間ベース */
	[SerializeField] GameObject				expireBaseObj;					/* 期限切れ日ベース */
	[SerializeField] WidgetCoachRecommendPosition recommendPosition;		/* おすすめポジション設置先 */
	
	/// <summary>
	/// Kept from Setup so that OnClickIcon can reach the callback later.
	/// </summary>
	private Options options;

	/// <summary>
	/// 生成オプションのための構造体です.
	/// Createメソッドの引数に使用します.
	/// </summary>
	public class Options
	{
		public ConfigKadaiManager configKadaiManager = null;	// コーチ情報パラメータ設定
		public SimpleButtonBase.buttonCallBack callbackFunc;	// タップ時に呼ばれる関数の指定
		public object callbackParam;							// タップ時に呼ばれる関数に渡すパラメーターの指定
	}

	public void Setup(Options _options)
	{
		options = _options;
		
		// Names the GameObject after the coach id, e.g. id 12 gives "UnlockHeadCoachDialog:12".
		this.name = "UnlockHeadCoachDialog:" + options.configKadaiManager.id;
		
		uiLabelName.text		= options.configKadaiManager.name;
		Texture cardRankTexture = KadaiCoachTextureLoader.LoadClassIconTexture(options.configKadaiManager.rarity);
		// On a null texture, the rank texture keeps whatever it showed before.
		if (cardRankTexture != null)
		{
			uiTextureRank.mainTexture = cardRankTexture;
		}
		// チーム補強費が 0 の場合は Not Applicable を表示
		if( options.configKadaiManager.cost <= 0 )
		{
			uiLabelCost.text		= LocalizationProxy.instance.GetKey("Kadai.Cost.None");
		}
		else
		{
			uiLabelCost.text		= options.configKadaiManager.cost.ToString();	// コスト
		}
		// Called after the text is set, so the label is sized to the new text.
		uiLabelCost.AssumeNaturalSize();

		//-------------------------------
		//	コスト種別の設定
		//-------------------------------
		var	isSetTechPoint = options.configKadaiManager.costType == ConfigCostType.TECH_POINT;										// GMより設定されたコスト種別
		var	isSetCoin	   = options.configKadaiManager.costType == ConfigCostType.COINS;										// GMより設定されたコスト種別
		// Each icon is active only for its own cost type; any other type shows neither.
		m_CostTpIcon.gameObject.SetActive( isSetTechPoint );
		m_CostCoinIcon.gameObject.SetActive( isSetCoin );
		
		// duration is used per type: converted to a date for FIXED_PERIOD, passed to
		// CalcExpirationRemainString for ROLLING_PERIOD, and shown as a match count for
		// NUMBER_OF_MATCHES; unlisted types leave the label unchanged.
		switch (options.configKadaiManager.contractType)
		{
		case KadaiManagerContractType.NONE:
			uiLabelContractLength.text = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainNone");
			break;
		case KadaiManagerContractType.FIXED_PERIOD:
			System.DateTime fixedUnlockTime = HttpSendRequest.ConvertLongToDateTime (options.configKadaiManager.duration);
			string uiTextFormat = LocalizationProxy.instance.GetKey ("HeadCoach.FixedPeriod.Format");
			uiLabelContractLength.text = fixedUnlockTime.ToString (uiTextFormat);
			break;
		case KadaiManagerContractType.ROLLING_PERIOD:
			uiLabelContractLength.text = KadaiProxy.instance.CalcExpirationRemainString(options.configKadaiManager.duration);
			break;
		case KadaiManagerContractType.NUMBER_OF_MATCHES:
			uiLabelContractLength.text = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainMatches", new string[] {options.configKadaiManager.duration.ToString()} );
			break;
		}

		{
			// 国旗生成
			WidgetCommonFlag.Options nationalFlagOptions;
			nationalFlagOptions = new WidgetCommonFlag.Options();
			// The flag is sized to the placeholder widget, so nationalFlagObj must carry a
			// UIWidget.
			UIWidget targetWidget = nationalFlagObj.GetComponent<UIWidget>();
			nationalFlagOptions.nationalityId = options.configKadaiManager.nationalityId;
			nationalFlagOptions.width = targetWidget.width;
			nationalFlagOptions.height = targetWidget.height;
			WidgetCommonFlag.Create (nationalFlagObj, nationalFlagOptions);
		}
		
		{
			// オブジェクトインスタンス生成
			KadaiManagerItem.Options iconOptions;
			iconOptions = new KadaiManagerItem.Options();
			iconOptions.configKadaiManager = options.configKadaiManager;
			iconOptions.faceType = KadaiManagerItem.FaceType.Normal;
			iconOptions.scale = new Vector2(1.0f, 1.0f);

			UIWidget targetWidget = iconImageObj.GetComponent<UIWidget>();
			KadaiManagerItem kadaiManagerItem = KadaiManagerItem.Create (iconImageObj, iconOptions);
			
			// 深度調整
			UIWidget widget = kadaiManagerItem.gameObject.GetComponent<UIWidget>();
			// Gives the face icon the placeholder's depth, so it draws at the same layer.
			widget.depth = iconImageObj.GetComponent<UIWidget>().depth;

			if( options.configKadaiManager.classification == KadaiManagerClassification.EVENT )
			{
				// イベントコーチで、イベント詳細情報がある場合は有効期限を表示
				if ( EventProxy.instance.IsEventKantokuActive( options.configKadaiManager.id ) == true )
				{
					// Reached only for event coaches with an active event; a value of 0 or less
					// leaves the expiry base as it is.
					long unlockTime	  	 = KadaiProxy.instance.GetCoachContractLength( options.configKadaiManager );	// 有効期限 
					
					// 表示
					if( unlockTime > 0 )
					{
						expireBaseObj.SetActive( true );
						System.DateTime		unlockDate = HttpSendRequest.ConvertLongToDateTime( unlockTime ).ToLocalTime();	// 念のためLocal指定
						// The localized format receives year, month, day, hour and minute as
						// arguments 0 to 4.
						uiLabelEventExpireTime.text = string.Format( LocalizationProxy.instance.GetKey( "Coach.Common.EventExpireTime" ), unlockDate.Year, unlockDate.Month, unlockDate.Day, unlockDate.Hour, unlockDate.Minute );
					}
					// 契約期限切れ情報を消す
					if ( options.configKadaiManager.contractType == KadaiManagerContractType.FIXED_PERIOD )
					{
						// Hidden for fixed-period contracts whenever the event is active, even
						// when no expiry date was shown above.
						contractBaseObj.SetActive( false );
					}
				}		
			}
		}		
		
		//---------------------------
		// おすすめポジション
		//---------------------------
		List<KadaiProxy.PlayerKadai> kadaiList = KadaiProxy.instance.GetPlayerKadaisFromKadaiManager(options.configKadaiManager.id);
		// Recommended positions come from the player Kadais tied to this coach id.
		recommendPosition.SetPositions( kadaiList );

		//---------------------------
		//	ボタン押下コントロール作成
		//---------------------------
		if( options.callbackFunc != null )
		{
			// No button is created without a callback, so OnClickIcon runs only when callbackFunc
			// is set.
			SimpleButtonUtility.GetOrCreate<SimpleTextureButton>(
                    buttonObj,
				    OnClickIcon,
				    options.callbackParam
				    );
		}
	}
	
	/// <summary>
	/// タップ時に指定されたコールバックを呼ぶ
	/// </summary>
	private void OnClickIcon( object param )
	{
		options.callbackFunc( param );
	}
}
