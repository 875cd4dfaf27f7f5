/*
 * Runs the match section of the home menu. It binds four named child buttons under
 * "MenuMatchPanel" to one click handler, which picks a match type and a target scene. It shows a
 * lock mask over features that are still closed and fills the challenge and PvP labels from
 * singleton proxies. Buttons are bound in Awake and bound again by HomeDataReady. Setup refreshes
 * the panel and clears a flag, so the next Update fills the PvP score and rank once.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

namespace GameHome {
	public class MatchMenu : GameMenuBase {

		/// <summary>
		/// Member order matters because SetupButtons builds each child name as "Button" plus the
		/// member name, so Panel01 looks up "ButtonPanel01". Num is the count of buttons (4) and is
		/// never used as a button itself.
		/// </summary>
		enum ButtonType
		{
			Panel01,
			Panel02,
			Panel03,
			Panel04,
			Num,
		}
	
		[SerializeField] private UILabel paramTotal;
		[SerializeField] GameObject topMatchInfo;
		[SerializeField] GameObject kadaiManagerItem;
		[SerializeField] GameObject remainingAbilityParent;
		[SerializeField] private GameObject topBanner;
		[SerializeField] Transform m_ChallengeDisabledMask;
		[SerializeField] UILabel m_ChallengeDisabledLabel;
		[SerializeField] Transform m_EventsDisabledMask;
		[SerializeField] UILabel m_EventsDisabledLabel;
		[SerializeField] Transform m_PvpDisabledMask;
		[SerializeField] UILabel m_PvpDisabledLabel;
		[SerializeField] UILabel pvpBannerText;
		[SerializeField] UILabel pvpSeasonPoints;
		[SerializeField] UILabel pvpGlobalRanking;
		[SerializeField] GameObject btn03_ef;
		[SerializeField] GameObject btn03_ef_highlight;
		[SerializeField] GameObject btn03_ef_ribbon;
		[SerializeField] GameObject btn03_ef_label;
		[SerializeField] UILabel btn03_ef_label_label;
		[SerializeField] UILabel btn03_ef_ribbon_label;
		[SerializeField] GameObject eventPanelNewObj;

		//vars
		private ButtonEffect btn03_effect = null;
		private bool isMatchStatusUpdated;
		/// <summary>
		/// Setup clears this flag and Update sets it after BuildPvpInfo, so the PvP labels are
		/// filled once per Setup, on the following frame.
		/// </summary>
		private bool isPvpStatusUpdated;
		/// <summary>
		/// Holds the button transforms in ButtonType order, so index i is the button for
		/// (ButtonType)i.
		/// </summary>
		private List<Transform> buttonTransTbl;	
		private KadaiManagerItem kadaiManagerItemWidget;
		
		void OnEnable()
		{
			// ボタンが押された状態からメニューが閉じた場合に元の状態に戻す
			if( buttonTransTbl!=null )
			{
				for( int i=0;i<buttonTransTbl.Count;i++)
				{
					if( buttonTransTbl[i]!=null )
					{
						buttonTransTbl[i].localScale=Vector3.one;
					}
				}
			}
		}
		
		void Awake()
		{
			SetupButtons();	
		}
		
		public void SetupButtons()
		{
			// The list is replaced on every call, so a second binding from HomeDataReady does not
			// append duplicate entries.
			buttonTransTbl=new List<Transform>();
			
			Transform buttonParent=this.gameObject.transform.FindChild("MenuMatchPanel");//ここのTransformを取ってきてます。
			
			for(int i=0,iLen=(int)ButtonType.Num;i<iLen;++i)
			{
				ButtonType pType=(ButtonType)i;
				string buttonStr="Button"+pType.ToString();
				Transform latestButton=null;
				latestButton=buttonParent.FindChild(buttonStr);//まずここでゲームオブジェクトを引っ張ってきて
				buttonTransTbl.Add(latestButton);
				// pType is passed as the click parameter, so OnButtonPanel gets back the enum
				// value of the button that was pressed.
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(latestButton.gameObject, OnButtonPanel, pType);
				
				// Pvp enabled/disabled
				if( pType==ButtonType.Panel04 )
				{
					if( SingletonMono<PvpLeagueProxy>.instance.IsPvpEnabled() )
					{
						latestButton.gameObject.SetActive(true);
					}
					else
					{
						latestButton.gameObject.SetActive(false);
					}
				}
			}
		}
		
		/// <summary>
		/// Clearing the flag first makes Update refresh the PvP labels once after the other panel
		/// parts are rebuilt.
		/// </summary>
		public override void Setup()
		{
			this.isPvpStatusUpdated = false;
			
			this.BuildChallengeInfo();
			this.BuildGradeInfo();
			this.BuildButtonLock();
		
			this.SetNewMarkOnPanel();
		}

		//=========================================================================
		//
		//	共通
		//
		public override void BuildHomeBanners()
		{
			Banner.Options options = new Banner.Options();
			options.bannerProperties =  SingletonMono<EventProxy>.instance.GetHomeMatchTopBannerSortedList();
			options.autoExecSceneChange = false;
			options.autoExecWebView = false;

			Banner.Create(topBanner, options);

			// バナーのエリアにPvPのバナーとしてオープン時期とエリア解放順がPvPで固定のものを持たせることになっているので
			// ここに持たせる ※Homeが高速生成の関係でバナーの管理をMatchMenuで行う必要があるため
			int currentSeason = SingletonMono<HomeProxy>.instance.GetPvpCurrentSeason();
			// The current season number is the only argument formatted into the localized
			// "Home.Match.PvP.Open" text.
			this.pvpBannerText.text = SingletonMono<LocalizationProxy>.instance.GetKey("Home.Match.PvP.Open", new string[]{currentSeason.ToString()});

			// The effect is created once and reused on later calls. OnButtonPanel calls onSubmit
			// on it for Panel03, so BuildHomeBanners must have run before that button is pressed.
			if( this.btn03_effect==null)
			{
				this.btn03_effect =new ButtonEffect(this.btn03_ef,
				                                    this.btn03_ef_highlight,
				                                    this.btn03_ef_ribbon,
				                                    this.btn03_ef_label,
				                                    this.btn03_ef_label_label,
				                                    this.btn03_ef_ribbon_label
				                                    );
			}

			this.btn03_effect.Setup (Banner.BANNER_TYPE.MATCH_TOP);
		}

		void OnPressedPvpBanner(ConfigRedirectType redirectType, System.Object param)
		{
			
		}
		
		void OnButtonPanel( System.Object param )
		{
			DebugUtils.Log("MatchMenu:"+DebugUtils.GetMethod()+" "+param,DebugUtils.Hockey.SEND_NEVER);
			
			// The boxed value from SetupButtons is unboxed as int and cast back to the enum. For
			// example, Panel03 arrives as 2.
			ButtonType pType=(ButtonType)((int)param);
			
			GameObject pSceneTopObj=SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
			
			SceneHome pHomeScene=pSceneTopObj.GetComponent<SceneHome>();

			switch( pType )
			{
			// アドベンチャーリーグ
			case ButtonType.Panel01:
				if (!SingletonMono<TutorialProxy>.instance.IsInTutorial)
				{
					SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Adventure;
					pHomeScene.GotoScene( SceneManager.SceneName.AdventureLeagueSelect );
				}
				else
				{
					SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Adventure;
					pHomeScene.GotoScene( SceneManager.SceneName.AdventureLeagueSelect );
				}
				break;
			// 対人戦
			case ButtonType.Panel02:
				// matchType is set before GotoScene, so the value is already in place when the
				// scene change starts.
				SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
				pHomeScene.GotoScene( SceneManager.SceneName.MatchChallengeTop );
				break;
			// イベント
			case ButtonType.Panel03:
				pHomeScene.GotoScene( SceneManager.SceneName.EventList );
				this.btn03_effect.onSubmit();
				break;
			// リーグ対戦
			case ButtonType.Panel04:
				// Panel04 hands the click to the home scene and does not set matchType here.
				pHomeScene.OnClickLeagueRankMatch();
				break;
			}
		}


		//=========================================================================
		//
		//	Adventure
		//
		private void BuildChallengeInfo()
		{
			// Sends the remaining count to the widget and the active count to the label, then
			// rebuilds the manager item for the current manager id.
			int remains = SingletonMono<KadaiProxy>.instance.GetRemainKadaiNumFromCurrentKadaiManager();
			
			Transform widget = remainingAbilityParent.transform.FindChild("WidgetCoachRemainingAbility");
			WidgetCoachRemainingAbility widgetCoachRemainingAbility = widget.GetComponent<WidgetCoachRemainingAbility>();
			widgetCoachRemainingAbility.SetCount(remains);
			
			int challengeNum = SingletonMono<KadaiProxy>.instance.GetPlayerActiveKadaisNum();
			paramTotal.text = SingletonMono<LocalizationProxy>.instance.GetKey("Home.ChallengeCount", new string[]{challengeNum.ToString()});
			
			// The previous item is destroyed before a new one is created, so repeated Setup calls
			// leave only one instance.
			if(kadaiManagerItemWidget != null) {
				Object.Destroy(kadaiManagerItemWidget.gameObject);
				kadaiManagerItemWidget = null;
			}
			KadaiManagerItem.Options options = new KadaiManagerItem.Options();
			options.configKadaiManager = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(SingletonMono<KadaiProxy>.instance.currentKadaiManagerId);
			options.faceType = KadaiManagerItem.FaceType.Normal;
			options.scale = Vector2.one;
			kadaiManagerItemWidget = KadaiManagerItem.Create(kadaiManagerItem, options);
		}
		
		private void BuildGradeInfo()
		{
			topMatchInfo.SetActive(true);
		}
		
		/// <summary>
		/// Each mask is shown only while its feature is locked, and its label is set only in that
		/// case. When a mask is hidden, its label keeps its old text.
		/// </summary>
		private void BuildButtonLock()
		{
			// Challenges
			if( TutorialProxy.IsChallengeLocked() )
			{
				m_ChallengeDisabledMask.gameObject.SetActive(true);
				m_ChallengeDisabledLabel.text = UserProxy.GetChallengeUnlockMessage();
			}
			else
			{
				m_ChallengeDisabledMask.gameObject.SetActive(false);
			}

			// Events
			if( TutorialProxy.IsEventsLocked() )
			{
				m_EventsDisabledMask.gameObject.SetActive(true);
				m_EventsDisabledLabel.text = UserProxy.GetEventUnlockMessage(true);
			}
			else
			{
				m_EventsDisabledMask.gameObject.SetActive(false);
			}
			
			// Pvp
			if( SingletonMono<PvpLeagueProxy>.instance.IsPvpEnabled() && PvpLeagueProxy.IsLocked() )
			{
				m_PvpDisabledMask.gameObject.SetActive(true);
				m_PvpDisabledLabel.text = UserProxy.GetPvpUnlockMessage(true);
			}
			else
			{
				m_PvpDisabledMask.gameObject.SetActive(false);
			}
		}
		
		//=========================================================================
		//
		//	Pvp
		//
		private void BuildPvpInfo()
		{
			UserRanking UserRanking = SingletonMono<HomeProxy>.instance.GetPvpGlobalRanking();
			// A missing ranking becomes score 0 and rank 0, so both labels still get formatted
			// values.
			if (UserRanking == null)
			{
				UserRanking = new UserRanking
				{
					score = 0,
					rank = 0
				};
			}
			
			this.pvpSeasonPoints.text = PvpLeagueProxy.ToPointString(UserRanking.score);
			this.pvpGlobalRanking.text = PvpLeagueProxy.ToRankingString(UserRanking.rank);
		}
		
		void Update()
		{
			if( isPvpStatusUpdated==false )
			{
				BuildPvpInfo();
				isPvpStatusUpdated = true;
			}
		}
		
		public void HomeDataReady()
		{
			// Binds the buttons again, which also rechecks whether PvP is enabled for the Panel04
			// button.
			this.SetupButtons();
		}
		
		private void SetupEventLabels()
		{
		}
		
		public override void ReInitMenu()
		{
			
		}



		private void SetNewMarkOnPanel()
		{
			// The new-mark object is optional; when it is not assigned, the check is skipped.
			if ( eventPanelNewObj != null ){
				bool chkNew = Torravan.SingletonMono<HomeProxy>.instance.CheckNewEventButton();
				eventPanelNewObj.SetActive(chkNew);
			}
		}
	}
}
