/*
 * Drives the top-of-screen header that shows coins, a mode-dependent point counter, level
 * progress, stamina and challenge tickets for the current user. A caller gets an instance through
 * ShowInGameObject, which instantiates the header prefab under a parent, records the full gauge
 * widths, and sets up text, menu button state, panel depth and deck rating. After that, Update
 * polls the user every frame: UpdateParams fills the simple labels, CalcLevelString draws the
 * level gauge and then the stamina block, and CalcTicketString draws tickets. Stamina and tickets
 * are predicted locally from the server's last restore time and the recovery seconds per unit, so
 * counters and countdowns advance without new server data.
 */
using UnityEngine;
using System;

namespace Header
{
	public class MenuHeader : MonoBehaviour
	{
		public enum PointMode
		{
			Training = 0,
			Medal,
			Fifa,
			Scout,
		};
		
		public UIPanel rootPanel;
		
		public UILabel ownerLabel;
		public UILabel coinLabel;

		public UISprite pointIcon;		// PointMode以外に該当する時は変更しない
		public UILabel pointLabel;
		
		public UILabel levelLabel;//ランク数字
		public UILabel levelNextLabel;//ランク残りedge
		public UISprite levelGauge1Sprite;//ランクゲージ比率
		public UISprite levelGauge2Sprite;//ランクゲージ比率
		
		public UILabel staminaRemainLabel;//スタミナ回復までの残り時間
		
		public UILabel staminaStatusLabelNow;//現在のスタミナ文字
		public UILabel staminaStatusLabelMax;//スタミナ最大値文字
		public UILabel staminaStatusLabelOver;//スタミナがあふれて溢れた際の文字

		public GameObject staminaNextObj;
		
		public UISprite staminaGauge1Sprite;
		public UISprite staminaGauge2Sprite;
		
		public UILabel ticketLabel;//チケット現在数
		public UILabel ticketMaxLabel;//チケット最大値
		public UILabel ticketRemainLabel;//チケット回復までの残り時間

		public Animator staminaAnimator;
		
		private int nowTicket;
		private int nowStamina;
		
		private int recoverOneStamina;
		private int recoverOneTicket;

		/// <summary>
		/// Full pixel widths of the stamina and level gauges, copied from the prefab's second gauge
		/// sprites in GetHeaderResource; each fill width is this length times a 0..1 ratio.
		/// </summary>
		public float staminaMaxLength;
		public float levelMaxLength;

		public PointMode pointMode;

		public GameObject menuBtnObj;
		private Torravan.SimpleSpriteButton globalMenuButton;

		private WidgetGradeIcon widgetGradeIcon;

		public UILabel potentialRatingLabel;		// 選択されたデッキのポテンシャルレーティング

		/// <summary>
		/// Localized text shown in the stamina and ticket countdown labels when no countdown
		/// applies; it stays empty until InitLocalizationText runs in ShowInGameObject.
		/// </summary>
		private string m_energyMaxText = string.Empty;

		// staminaの最後の値を静的に保持
		static int lastStamina = -1;
		
		// 最後のスタミナ
		private int localLastStamina = -1;
		
		/// <summary>
		/// Gates the one-time setup in UpdateParams; the panel stays disabled from Awake until the
		/// first pass that finds a user.
		/// </summary>
		private bool isFirstUpdate = true;
		
		/// <summary>
		/// Whichever value isClonedHeader has, the result is a newly instantiated header under go,
		/// since both branches go through GetHeaderResource.
		/// </summary>
		public static MenuHeader ShowInGameObject(GameObject go, bool isClonedHeader = false)
		{
			ProfilerUtility.BeginSample("MenuHeader::ShowInGameObject()");
			MenuHeader menuHeader;
			if (isClonedHeader) {
				menuHeader = GetHeaderResource(go).GetComponent<MenuHeader>();
			} else {
				// ヘッダーをクローンせずそのままコンポーネントを返却
				GameObject headerResource = GetHeaderResource(go);
				menuHeader = headerResource.GetComponent<MenuHeader>();
			}
			
			// Runs before the first stamina or ticket pass so the placeholder text for a full
			// value is not empty.
			menuHeader.InitLocalizationText();
			
			// グローバルメニュー が表示可能か調べてボタンを無効化
			menuHeader.GlobalMenuButtonSetEnable( GlobalMenuDialog.DefaultEnabled());
			menuHeader.SetNGUISetDepthUIPanel();
			
			// ポテンシャルレーティングを更新
			menuHeader.UpdatePotentialRate();

			ProfilerUtility.EndSample();
			return menuHeader;
		}
		
		private static GameObject GetHeaderResource(GameObject go)
		{
			GameObject headerResource = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/MenuHeader.prefab");
			GameObject headerObj = UnityEngine.Object.Instantiate(headerResource, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
			headerObj.transform.parent = go.transform;
			headerObj.transform.localScale = Vector3.one;
			headerObj.transform.localPosition = Vector3.zero;
			headerObj.SetActive(true);
						
			MenuHeader menuheader = headerObj.GetComponent<MenuHeader>();
			// Widths are read here, before any update shrinks them, so the prefab's authored
			// widths become the 100% lengths.
			menuheader.staminaMaxLength = menuheader.staminaGauge2Sprite.width;
			menuheader.levelMaxLength = menuheader.levelGauge2Sprite.width;

			return headerObj;
		}


		void Awake()
		{
			isFirstUpdate = true;
			// Hidden until UpdateParams has a user and has cached the recovery intervals, so
			// unfilled labels are never shown.
			rootPanel.enabled = false;
			
			// Awake runs when the instantiated header becomes active, before ShowInGameObject
			// calls GlobalMenuButtonSetEnable, which needs globalMenuButton to exist.
			this.PrepareObjects();
		}
		
		private void InitLocalizationText()
		{
			m_energyMaxText = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Header.EnergyMax");
		}
		
		void Update()
		{
			this.UpdateParams();
		}
		
		public int NowTicket { get { return nowTicket; } }
		
		public int NowStamina { get { return nowStamina; } }


		private string GetSC()
		{
			long sc = Torravan.SingletonMono<UserProxy>.instance.GetLocalSoccerCoin();
			// '#,0' groups thousands, e.g. 1234567 becomes 1,234,567 under a culture that uses
			// commas.
			string str = string.Format("{0:#,0}", sc);
			return str;
		}
		
		private string GetTraining()
		{
			return Torravan.SingletonMono<UserProxy>.instance.GetLocalTrainingPoints().ToString();
		}

		private string GetTicket()
		{
			int tickets = Torravan.SingletonMono<UserProxy>.instance.GetLocalChallengeTickets();
			string str = tickets.ToString();
			return str;
		}

		private string GetScout()
		{
			int scoutPoint = Torravan.SingletonMono<UserProxy>.instance.GetLocalScoutPoints();
			string str = string.Format("{0:#,0}", scoutPoint);
			return str;
		}

		private void UpdateParams()
		{ 
			// Without GameWork or its user nothing is drawn and isFirstUpdate stays set, so setup
			// is retried on a later frame.
			if (Torravan.SingletonMono<GameWork>.instance == null) {
				return;
			}
			
			if (Torravan.SingletonMono<GameWork>.instance.foxUser == null) {
				return;
			}
			
			FOX3api.FoxUser  user = Torravan.SingletonMono<GameWork>.instance.foxUser;
		
			if (isFirstUpdate) {
				// Recovery intervals come from master data once; if the database is not loaded
				// yet, 0 is cached.
				recoverOneStamina = GetSecondsToRecoverOneStamina();
				recoverOneTicket = GetSecondsToRecoverOneTiekct();	
				rootPanel.enabled = true;
				isFirstUpdate = false;
			}

			// Raw count; CalcTicketString later in the same pass overwrites it with the locally
			// recovered value when ticket status exists.
			ticketLabel.text = GetTicket();
			coinLabel.text = GetSC();

			// Reapplies the icon every frame so any pointMode change shows up; Medal and Fifa keep
			// whatever pointLabel already shows.
			this.SetPointMode(pointMode);
			switch(pointMode)
			{
			case PointMode.Training:
				pointLabel.text = GetTraining();
				break;
			case PointMode.Scout:
				pointLabel.text = GetScout();
				break;
			default:
				break;
			}

			// Level
			if (user.level > 0) {
				// This call also refreshes the stamina block, so stamina is not updated while
				// level is 0 or less.
				this.CalcLevelString();
			}
			
			this.CalcTicketString();
		}
		
		public void UpdatePotentialRate()
		{
			// Reads the deck chosen in MatchProxy; the label changes only when this method is
			// called again.
			FOX3api.Deck deck = Torravan.SingletonMono<DeckProxy>.instance.GetLocalDeck( Torravan.SingletonMono<MatchProxy>.instance.ChosenDeckId);
			int rate = Torravan.SingletonMono<DeckProxy>.instance.GetDeckPotentialRating(deck);
			this.potentialRatingLabel.text = rate.ToString();
		}

		public void CalcLevelString()
		{
			FOX3api.FoxUser user = Torravan.SingletonMono<GameWork>.instance.foxUser;
			levelLabel.text = user.level.ToString();

			int requirementExp = Torravan.SingletonMono<UserProxy>.instance.CalcRequirementExp(user.level);
			int currentExpOnTheLevel = Torravan.SingletonMono<UserProxy>.instance.CalcCurrentExpOnTheLevel(user.level, user.experience);
			
			// A non-positive requirement gives an empty gauge instead of a division by zero.
			if (requirementExp <= 0) {
				// 0除算回避
				requirementExp = 1;
				currentExpOnTheLevel = 0;
			}
			
			// Example: requirement 200 and 50 earned on this level give rate 0.25, a next label of
			// 150 and, with levelMaxLength 400, a gauge width of 100.
			float rate = ((float)currentExpOnTheLevel) / ((float)requirementExp);
			
			int nextExp = requirementExp - currentExpOnTheLevel;
			if (nextExp < 0) {
				nextExp = 0;
			}
			
			levelNextLabel.text = nextExp.ToString();
			
			levelGauge1Sprite.width = (int)(levelMaxLength * rate);
			levelGauge2Sprite.width = levelGauge1Sprite.width;

			// Defaults to the full-value text; it is replaced only when a stamina countdown is
			// computed.
			string remainStr = m_energyMaxText;
			bool remainVisible = false;
			
			// Stamina 
			if (user.status != null && user.status.stamina != null) {
				nowStamina = user.status.stamina.currentValue;
				var max = user.status.stamina.maxValue;
				// At or under max, the overflow animation and label are swapped back to the normal
				// label only when the value changed and the previous value was over max.
				if (nowStamina <= max) {
					if (localLastStamina != nowStamina) {
						if (localLastStamina > max) {
							staminaAnimator.enabled = false;
							staminaStatusLabelOver.gameObject.SetActive(false);
							staminaStatusLabelNow.gameObject.SetActive(true);
						}

						// lastStamina is static, so the previous value carries over to headers
						// created later, while localLastStamina only stops repeated work on this
						// instance.
						localLastStamina = lastStamina = nowStamina;
					}
				}
				else {
					if (localLastStamina != nowStamina) {
						// Over max: the gauge is full, the countdown is hidden and the value is
						// shown in both labels.
						staminaGauge1Sprite.width = (int)staminaMaxLength;
						staminaGauge2Sprite.width = staminaGauge1Sprite.width;

						staminaStatusLabelNow.text = staminaStatusLabelOver.text = nowStamina.ToString();
						staminaStatusLabelMax.text = max.ToString();
						
						staminaNextObj.SetActive(false);
						
						staminaRemainLabel.text = m_energyMaxText;

						// 前回の値が異常で現在値が正常値の場合のみエフェクトを再生する
						if (lastStamina >= 0 && lastStamina <= max) {
							// finish this transition， skip done
							if (Torravan.SingletonMono<Torravan.TransitionManager>.instance.GetTransitionStatus()!=Torravan.TransitionBase.Status.TransitionFinish) {
	                            // Returns without recording the value, so localLastStamina still
	                            // differs and the effect is tried again on a later frame once the
	                            // transition has finished.
	                            return;
							}
							// エネルギーが最大値からバナーになる時だけエフェクトを再生する
							staminaAnimator.enabled = true;
							// Restarts the HeaderStamina state from normalized time 0 on layer 0.
							staminaAnimator.Play("HeaderStamina", 0, 0);
						} else {
							// エネルギーがバナーから最大値になる時は、アニメーションを再生しない
							staminaAnimator.enabled = false;
							staminaStatusLabelOver.gameObject.SetActive(true);
							staminaStatusLabelNow.gameObject.SetActive(false);
						}

						localLastStamina = lastStamina = nowStamina;
					}

					// The overflow state skips the recovery calculation entirely.
					return;
				}

				
				// Times are in milliseconds, as the recovery seconds are scaled by 1000;
				// max2LastTime is when stamina would be full, and at or after it max is shown.
				int diffStamina = max - nowStamina;
				long now = HttpSendRequest.GetCurrentTime();
				long remain = diffStamina * recoverOneStamina * 1000L;
				long lasttime = user.status.stamina.lastRestoreTime;
				long max2LastTime = lasttime + remain;
				if ((now) >= (max2LastTime)) {
					nowStamina = max;
				}
				else { // other 

					// Example: max 10, current 7, 300 s per point and 700 s since lastRestoreTime
					// give plus 2, so 9 is shown; full time is lastRestoreTime plus 900 s.
					int delta = (int)((now - lasttime) / 1000L);
					int plus = delta / recoverOneStamina;
					if (plus < 0) {
						plus = 0;
					}
					var oldStamina = nowStamina;
					nowStamina = nowStamina + plus;
					if (nowStamina >= max) {
						nowStamina = max;
					}
					else { // recover time

						// Full-recovery timestamp in milliseconds, stored on HomeProxy.
						Torravan.SingletonMono<HomeProxy>.instance.staminaRecoverTime = max2LastTime;

						// The next point is counted from oldStamina, the server value: in the
						// example 10 - 7 = 3 points, so lasttime + 900 s, which is 200 s from now.
						int nextStaminaCount = nowStamina + 1;
						if (nextStaminaCount > max) {
							nextStaminaCount = max;
						}
						int delta2Stamina = nextStaminaCount - oldStamina;
						long delta2Remain = delta2Stamina * recoverOneStamina * 1000L;
						long delta2Last = lasttime + delta2Remain;
						
						int nextDelta = (int)((delta2Last - now) / 1000L);
						// nextSec ends up holding minutes and nextMin seconds: 200 s gives 0
						// hours, nextSec 3 and nextMin 20, passed to the MSS format as (3, 20).
						int nextHours = nextDelta/3600;
						int nextMin = (nextDelta - (nextHours*3600));
						int nextSec = (nextMin/60);
						nextMin = (nextMin - (nextSec*60));
						
						if (nextHours>0) {
							string nextFormatStr = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Header.StaminaRemainHMMSS");
							remainStr = string.Format(nextFormatStr,nextHours,nextSec,nextMin);
						} else {
							string nextFormatStr = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Header.StaminaRemainMSS");
							remainStr = string.Format(nextFormatStr,nextSec,nextMin);
						}

						// staminaNextObj is shown only while a countdown is running.
						remainVisible = true;
					}
				}
				
				// スタミナ表示ウェイト追加する前の処理
				
				staminaNextObj.SetActive(remainVisible);

				staminaRemainLabel.text = remainStr;

				staminaStatusLabelNow.text = nowStamina.ToString();
				staminaStatusLabelMax.text = max.ToString();

				float rate2 = 0;
				// A max of 0 leaves an empty gauge rather than dividing by zero.
				if (max > 0) {
					rate2 = ((float)nowStamina) / ((float)max);
				}
				staminaGauge1Sprite.width = (int)(staminaMaxLength * rate2);
				staminaGauge2Sprite.width = staminaGauge1Sprite.width;
			}

		}
		
		/// <summary>
		/// Uses the same time-based prediction and countdown formatting as the stamina block, for
		/// challenge tickets, but without the over-max branch or animation.
		/// </summary>
		public void CalcTicketString()
		{
			FOX3api.FoxUser user = Torravan.SingletonMono<GameWork>.instance.foxUser;
			var max = 0;
			string remainStr = m_energyMaxText;
			
			// Ticket 
			if (user.status != null && user.status.challengeTickets != null) {
				nowTicket = user.status.challengeTickets.currentValue;
				max = user.status.challengeTickets.maxValue;
				int diffTicket = max - nowTicket;
				long now = HttpSendRequest.GetCurrentTime();
				long remain = diffTicket * recoverOneTicket * 1000L;
				long lasttime = user.status.challengeTickets.lastRestoreTime;
				long max2LastTime = lasttime + remain;
				if ((now) >= (max2LastTime)) {
					nowTicket = max;
				}
				else { // other 

					// Unlike stamina, the full-recovery time is stored whenever this branch runs,
					// even when the prediction already reaches max.
					Torravan.SingletonMono<HomeProxy>.instance.ticketRecoverTime = max2LastTime;

					int delta = (int)((now - lasttime) / 1000L);
					int plus = delta / recoverOneTicket;
					if (plus < 0) {
						plus = 0;
					}
					var oldStamina = nowTicket;
					nowTicket = nowTicket + plus;
					if (nowTicket >= max) {
						nowTicket = max;
					}
					else { // recover time
						
						int nextStaminaCount = nowTicket + 1;
						if (nextStaminaCount > max) {
							nextStaminaCount = max;
						}
						int delta2Stamina = nextStaminaCount - oldStamina;
						long delta2Remain = delta2Stamina * recoverOneTicket * 1000L;
						long delta2Last = lasttime + delta2Remain;
						
						int nextDelta = (int)((delta2Last - now) / 1000L);

						int nextHours = nextDelta/3600;
						int nextMin = (nextDelta - (nextHours*3600));
						int nextSec = (nextMin/60);
						nextMin = (nextMin - (nextSec*60));
						
						if (nextHours>0) {
							string nextFormatStr = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Header.StaminaRemainHMMSS");
							remainStr = string.Format(nextFormatStr,nextHours,nextSec,nextMin);
						} else {
							string nextFormatStr = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Header.StaminaRemainMSS");
							remainStr = string.Format(nextFormatStr,nextSec,nextMin);
						}
					}
				}
				

				// Without ticket status no label here changes, so ticketLabel keeps the raw count
				// set in UpdateParams.
				ticketRemainLabel.text = remainStr;

				ticketLabel.text = nowTicket.ToString();
				ticketMaxLabel.text = max.ToString();
			}

		}
		
		/// <summary>
		/// Returns 0 when master data is not loaded; the value is read only in the first
		/// UpdateParams pass.
		/// </summary>
		private int GetSecondsToRecoverOneTiekct()
		{
			ServerMasterDatabase db = ServerMasterData.GetDatabase();
			if (db == null) {
				return 0;
			}
			return db.ConfigGame.configChallengeTickets.secondsToRecoverOneTicket;
		}
		
		private int GetSecondsToRecoverOneStamina()
		{
			ServerMasterDatabase db = ServerMasterData.GetDatabase();
			if (db == null) {
				return 0;
			}
			return db.ConfigGame.configStamina.secondsToRecoverOneStamina;
		}

		public void SetPointMode( PointMode _pointMode )
		{
			// Training uses the TP icon and the other three modes share the SP icon; values
			// outside the enum leave both icon and mode unchanged.
			switch(_pointMode)
			{
			case PointMode.Training:
				this.pointIcon.spriteName = "Header_TpIcon";
				this.pointMode = _pointMode;
				break;
			case PointMode.Medal:
			case PointMode.Fifa:
			case PointMode.Scout:
				this.pointIcon.spriteName = "Header_SpIcon";
				this.pointMode = _pointMode;
				break;
			default:
				break;
			}
		}

		private void PrepareObjects()
		{
			globalMenuButton = Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>( menuBtnObj, OnClickGlobalMenuButton, null);
		}

		private void OnClickGlobalMenuButton( object param )
		{
			// Opens the global menu dialog on this header's game object.
			GlobalMenuDialog.Create( this.gameObject );
		}
		
		// グローバルメニューボタンの有効/無効を設定
		public void GlobalMenuButtonSetEnable( bool enabled )
		{
			// Turning off the BoxCollider stops the button receiving touches while it stays
			// visible.
			Collider collider = this.globalMenuButton.button.gameObject.GetComponent< BoxCollider >();
			collider.enabled = enabled;
		}
		
		public void SetNGUISetDepthUIPanel() {
			NGUISetDepthUIPanel setDepthUIPanel = this.GetComponent<NGUISetDepthUIPanel>();
			if (setDepthUIPanel != null) {
				setDepthUIPanel.SetDepth();	// <!> ここで SetDepth() を呼び出さないと描画に不具合が出る
			}
		}
		
		public void SetDepth( int _depth) {
			UIPanel panel = this.GetComponent<UIPanel>();
			if (panel != null) {
				panel.depth = _depth;
			}

		}
		
		/// <summary>
		/// Returns 0 when no UIPanel sits on this object.
		/// </summary>
		public int GetDepth() {
			UIPanel panel = this.GetComponent<UIPanel>();
			if (panel == null) {
				return 0;
			} else {
				return panel.depth;
			}
		}
		
		public UIWidget GetTicketArea() {
			// The path is relative to this header; if the prefab hierarchy is renamed, FindChild
			// returns null.
			return transform.FindChild("MenuTopAnchor/Top/ticket/BaseBar01").GetComponent<UIWidget>();
		}
		
	}

}
