/*
 * Sets up a gacha selection plate from a gacha event and its info, then keeps its subtitle
 * current. Setup reads the event end time and shows the chosen title on the SubText label. It then
 * picks a button sprite and a TopText badge by gacha kind and marks itself ready. Update calls
 * CalcTime every frame, which swaps the title for a localized countdown while the end is less than
 * 31 days away. CalcTime does nothing until Setup has run and the label was found.
 */
using UnityEngine;
using System;
using FOX3api;
using Torravan;

public class WidgetGachaPlate : MonoBehaviour
{
	public class Options
	{
		public ClientGachaEvent gachaEvent;
		public SceneShopGacha.GachaInfo gachaInfo;
	}
	
	private const int NODISP_DAYS = 31;		//この日数より日付が過ぎていたら、残り時間の表記なし

	private bool					bSetup;
	
	private DateTime				startdate;
	private DateTime				enddate;
	
	private UILabel					subTexttitleLabel;

	private Options					options;

	public void Setup(Options _options)
	{
		options = _options;

		enddate = HttpSendRequest.ConvertLongToDateTime(options.gachaEvent.eventMeta.end);

		//子タイトルラベルを取得
		Transform subTexttitleLabelObj = transform.FindChild("Button/SubText");
		if(subTexttitleLabelObj != null)
		{
			subTexttitleLabel = subTexttitleLabelObj.gameObject.GetComponent<UILabel>() ;

			//表示
			subTexttitleLabel.text = this.GetGachaTitle();
		}
		
		//ボタンの色設定
		Transform plateTexTop = transform.FindChild("Button");
		UIButton button = plateTexTop.GetComponent<UIButton>();

		Transform toptext = transform.FindChild("Button/TopText");
		// Order sets priority: retry wins over step-up, and step-up over box. Only a plain gacha
		// looks at its category, so a step-up gacha never shows a Premium badge.
		if(this.IsRetryGacha() == true){
			//出たものが出やすくなる
			
			button.normalSprite = "Gacha_OrgBtn04";
			button.pressedSprite = "Gacha_OrgBtn04";

			toptext.FindChild("Retry").gameObject.SetActive(true);
		}
		else if(options.gachaEvent.isStep == true){
			//ステップアップ

			button.normalSprite = "Gacha_OrgBtn02";
			button.pressedSprite = "Gacha_OrgBtn02";

			toptext.FindChild("StepUp").gameObject.SetActive(true);
		}
		else if(options.gachaEvent.isBoxGacha == true){
			//ボックスガチャ
			button.normalSprite = "Gacha_OrgBtn01";
			button.pressedSprite = "Gacha_OrgBtn01";	

			toptext.FindChild("Box").gameObject.SetActive(true);
		}
		else{
			//通常ガチャ
			button.normalSprite = "Gacha_OrgBtn03";
			button.pressedSprite = "Gacha_OrgBtn03";

			// A category other than these three turns on no badge.
			switch(options.gachaInfo.categoryType){
			case ConfigGachaCategoryType.PREMIUM:
				toptext.FindChild("Premium").gameObject.SetActive(true);
				break;
			case ConfigGachaCategoryType.TRADE:
				toptext.FindChild("Trade").gameObject.SetActive(true);
				button.normalSprite = "Gacha_OrgBtn03";
				button.pressedSprite = "Gacha_OrgBtn03";
				break;
			case ConfigGachaCategoryType.TICKET:
				toptext.FindChild("Ticket").gameObject.SetActive(true);
				break;
			}
		}

		// Set before CalcTime so the countdown replaces the plain title at once, not on the next
		// Update.
		bSetup = true;

		CalcTime();
	}

	/// <summary>
	/// ガチャ名の取得
	/// </summary>
	private string GetGachaTitle()
	{
		//選ばれた名称を取得
		return options.gachaEvent.metas[options.gachaInfo.stepMetaIdx].titleText;
	}

	/// <summary>
	/// リトライ回数を持つガチャか判定
	/// </summary>
	private bool IsRetryGacha()
	{
		//単発
		if(options.gachaInfo.singleGachaConfigMeta != null){
			// The single config decides whenever it exists, even if the multi config has retries.
			return options.gachaInfo.singleGachaConfigMeta.retryCount > 0;
		}
		//複数
		if(options.gachaInfo.multiGachaConfigMeta != null){
			return options.gachaInfo.multiGachaConfigMeta.retryCount > 0;
		}

		return false;
	}

	void CalcTime()
	{
		if(bSetup == false)
			return;
		if(subTexttitleLabel == null)
			return;

		DateTime today = HttpSendRequest.GetCurrentDateTime();

		if(enddate < today)
		{//終了している
			//表示
			subTexttitleLabel.text = this.GetGachaTitle();
			return;
		}

		// For example, 2 days 5 hours left shows Over24Hours with "2", and 3 hours 7 minutes left
		// shows Within24Hours with "3" and "07".
		TimeSpan timeSpan = enddate - today ;
		// Days counts whole days only, so 30 days 23 hours left still gets a countdown.
		if(timeSpan.Days >= NODISP_DAYS)
		{//日付の違いが数十日単位
			//表示
			subTexttitleLabel.text = this.GetGachaTitle();
			return;
		}

		if(timeSpan.TotalHours < 24.0)
		{//残り24時間以内
			string hour = string.Format("{0}", timeSpan.Hours);
			string min = string.Format("{0:00}", timeSpan.Minutes);
			subTexttitleLabel.text = LocalizationProxy.instance.GetKey("GachaTop.Plate.Within24Hours", hour, min);
		}
		else
		{//24時間以上
			string day = string.Format("{0}", timeSpan.Days);	

			subTexttitleLabel.text = LocalizationProxy.instance.GetKey("GachaTop.Plate.Over24Hours", day);
		}
	}

	void Update()
	{
		CalcTime();
	}
}
