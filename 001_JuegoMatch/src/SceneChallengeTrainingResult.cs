/*
 * Runs the result screen after a challenge training. It reads the finalized report from
 * ChallengeProxy and lists ball rewards first, then ticket rewards, in up to ten slots. It also
 * shows the result for the first preselected kadai, with its ability icon and experience gauge.
 * UpdateScene then moves through three modes. First it waits about one second and for the kadai
 * widgets to end. Next it plays the reward widgets, where a single screen press skips them.
 * Finally it either shows the potential-rate overlay, if the kadai is achieved, or enables the
 * footer's next button. Pressing next switches the match type and picks MatchChallengeTop as the
 * next scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Torravan;
using Menu;
using FOX3api;

public class SceneChallengeTrainingResult : SceneTop<SceneChallengeTrainingResult> {
	/// <summary>
	/// Number of reward slots, named Item01 to Item10, under Top/Item.
	/// </summary>
	private const int REWARD_DISP_MAX = 10;
	private const int DISP_KADAI_WIDGET_MAX = 5;
	private const int REWARD_LIST_MAX = 5;
	private const float REWARD_LIST_DEALY_SEC = 0.00f;
	private const float KADAI_WAIT_SEC = 1.0f;

	//=============================================================
	public class RewardInfo {
		public int ball= 0;
		public PlayerReward ticket= null;
		public ChallengeTrainingResultItem widget= null;
	}
	//=============================================================

	private enum Mode {
		None,
		KadaiMaster,
		BallAndTicketReward,
		Normal,
	}

	//===========================================================
	// member variables
	//===========================================================
	private Transform topTrans;
	private GameObject ui = null;
	private FinalizedChallengeReport finalRepo = null;

	/// <summary>
	/// Drives UpdateScene; InitScene leaves it at KadaiMaster.
	/// </summary>
	private Mode mode= Mode.None;
	private WidgetCommonFooter footer = null;
	
	private float kadaiWaitCount= 0.0f;

	private List<RewardInfo> rewardInfoList= null;

	private List<WidgetKadaiPlayerChallengeResult> kadaiList= null;

	/// <summary>
	/// Lets only the first screen press skip the reward animations.
	/// </summary>
	private bool bSkipBallAndTicket= false;

	private Animator rateupTextController;
	private GameObject challengeObj;

	//===========================================================
	// functions
	//===========================================================
	
	private bool IsKadaiAchieved(KadaiProxy.PlayerKadai playerKadai)
	{
		// achieved flag check
		if (playerKadai.kadai.achieved) {
			return true;
		}
		// psuedoXpAchieved flag check
		if (playerKadai.kadai.psuedoXpAchieved) {
			return true;
		}
		// he flag is false, so recalculate
		int xp= ChallengeProxy.GetKadaiXpWithPsuedo(playerKadai);
		if (xp >= playerKadai.configKadaiItemRarity.xpToActivate) {
			return true;
		}
		return false;
	}
	
	protected override void InitScene() {
		Torravan.SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
		this.ui = Torravan.SingletonMono<SceneManager>.instance.GetNowSceneUI();
		topTrans = this.ui.transform.FindChild("Top");
		
		SetupFooter();

		if (Torravan.SingletonMono<ChallengeProxy>.instance.finalizeChallengeOutDto != null) {
			finalRepo = Torravan.SingletonMono<ChallengeProxy>.instance.finalizeChallengeOutDto.report;
		}

		//===================================================
		// setup kadai flag reward
		//===================================================
		rewardInfoList= new List<RewardInfo>();
		if (finalRepo.ballRewards != null) {
			// i holds the count and j is the index. Ticket entries follow all ball entries, so
			// with two balls and one ticket, Item01 and Item02 show balls and Item03 shows the
			// ticket.
			for (int i= finalRepo.ballRewards.Count, j=0; j<i; ++j) {
				RewardInfo rewardInfo= new RewardInfo();
				rewardInfo.ball = finalRepo.ballRewards[j];
				rewardInfoList.Add(rewardInfo);
			}
		}
		if (finalRepo.ticketRewards != null) {
			for (int i= finalRepo.ticketRewards.Count, j=0; j<i; ++j) {
				RewardInfo rewardInfo= new RewardInfo();
				rewardInfo.ticket = finalRepo.ticketRewards[j];
				rewardInfoList.Add(rewardInfo);
			}
		}
		//=== setups ================================================ 
		Transform item = topTrans.FindChild("Item");
		const string prefixName= "Item";
		int rewardNum = rewardInfoList.Count;
		// ball, ticket reward list.
		for (int i=0; i<REWARD_DISP_MAX; ++i) {
			// Pads the index to two digits, so i = 0 finds "Item01" and i = 9 finds "Item10".
			string itemName = string.Format( "{0}{1:00}", prefixName, i+1);
			Transform cardObjTrans= item.FindChild(itemName);
			//-----------------------------------------------------
			if (i < rewardNum) {
				//=========================================================
				rewardInfoList[i].widget = cardObjTrans.GetComponent<ChallengeTrainingResultItem>();
				ChallengeTrainingResultItem.InitParam initParam = new ChallengeTrainingResultItem.InitParam();
				initParam.index = i;
				if (rewardInfoList[i].ticket == null) {
					initParam.ball = rewardInfoList[i].ball;
				} else {
					initParam.ticket = rewardInfoList[i].ticket;
				}
				// Staggers each slot by 0.3 s, so the third slot waits 0.6 s.
				initParam.delay = 0.3f * i;
				rewardInfoList[i].widget.Setup(initParam);
			} else {
				// Unused slots are hidden. Rewards past the tenth keep a null widget, which the
				// skip and end checks pass over.
				cardObjTrans.gameObject.SetActive(false);
			}
		}

        var selectedList = Torravan.SingletonMono<ChallengeProxy>.instance.PreSelectedChallengeKadaiList;

		// take single kadai
        ChallengeProxy.ChallengeKadai challengeKadai = selectedList[0];
        KadaiProxy.PlayerKadai playerKadai = challengeKadai.playerKadai;
        
        var achieved = IsKadaiAchieved (playerKadai);
        
        kadaiList = new List<WidgetKadaiPlayerChallengeResult>();
		// kadai result
		Transform kadaiDataTrans = topTrans.FindChild("Kadai/Data");
		WidgetKadaiPlayerChallengeResult kadaiWidget = UpdateWidgetPotentialRateWithPlayerKadai(playerKadai);
		kadaiList.Add(kadaiWidget);
		
		// kadai waiting
		kadaiWaitCount = 1.0f;
		
		// setup ability icon
		Transform abilityIcon = kadaiDataTrans.FindChild("AbilityIcon");
		if(abilityIcon != null) {
			UISprite iconSprite = abilityIcon.GetComponent<UISprite>();
			if(iconSprite != null) {
				string category = playerKadai.configKadaiItem.category;
				var spriteName = AbilityTypeSprite.ToSpriteName(category);
				iconSprite.spriteName = spriteName;
			}
		}
		
		// setup exp
		Transform expTrans = topTrans.FindChild("Exp");
		if(expTrans != null) {
			WidgetGaugeBar gauge = expTrans.GetComponent<WidgetGaugeBar>();
            gauge.Max = playerKadai.configKadaiItemRarity.xpToActivate;
            int nowExp;
            // An achieved kadai shows a full bar. Otherwise the pseudo XP is shown, for example
            // 150 of 200.
            if (achieved)
            {
                nowExp = gauge.Max;
            }
            else
            {
                nowExp = ChallengeProxy.GetKadaiXpWithPsuedo(playerKadai);
            }
			gauge.Setup(nowExp);
			
			Transform nowExpLabelTrans = expTrans.FindChild("LabelNow");
			if(nowExpLabelTrans != null) {
				UILabel nowtLabel = nowExpLabelTrans.GetComponent<UILabel>();
				if(nowtLabel != null) {
					nowtLabel.text = nowExp.ToString();
				}
			}
			Transform maxExpLabelTrans = expTrans.FindChild("LabelMax");
			if(maxExpLabelTrans != null) {
				UILabel maxLabel = maxExpLabelTrans.GetComponent<UILabel>();
				if(maxLabel != null) {
					maxLabel.text = gauge.Max.ToString();
				}
			}
		}
		
		//-------------------------------------------------------
		// result kadai
		this.mode = Mode.KadaiMaster;
	}

    /// <summary>
    /// Runs at most once, guarded by challengeObj. It hides the main layout and footer, shows the
    /// rate-change overlay, and animates the player's potential rating from the old value to the
    /// new one.
    /// </summary>
    void InitAndPlayRateUpAnimations()
    {
        if (challengeObj != null)
        {
            return;
        }
        challengeObj = ui.transform.FindChild("ChallengeTrainingResultPlayerRateChange").gameObject;
        
        challengeObj.SetActive(true);

        var rateupText = this.challengeObj.transform.FindChild("Top/TextBase");
        rateupTextController = rateupText.GetComponent<Animator>();
        rateupTextController.Play("ChallengeResultRateChange");
        topTrans.gameObject.SetActive(false);
        footer.gameObject.SetActive(false);

        var challengeKadai = Torravan.SingletonMono<ChallengeProxy>.instance.PreSelectedChallengeKadaiList[0];
        Player player = Torravan.SingletonMono<PlayerProxy>.instance.GetLocalPlayer(challengeKadai.playerKadai.player.inventoryId);
        // Read before UpdatePlayerKadaiPotentialRate writes the new rating, so the animation has
        // its starting value.
        int potentialRateBefore = player.potentialRating;
        UpdatePlayerKadaiPotentialRate();

        // The panel is shown while the big player item is created and hidden in the creation
        // callback, which then starts the rating animation.
        Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(true);
        var playerItemBigObj = this.challengeObj.transform.FindChild("Top/PlayerItemBig").gameObject;
        PlayerItemBig.Create(playerItemBigObj, player, false, Vector2.one, (PlayerItemBig pib) => {
            Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp(false);
            pib.PlayPotentialRateAnimation(() => PotentialRateAnimationFinished(), potentialRateBefore, challengeKadai.playerKadai.player.potentialRating);
        });
    }

    void UpdatePlayerKadaiPotentialRate()
    {
        var challengeKadai = Torravan.SingletonMono<ChallengeProxy>.instance.PreSelectedChallengeKadaiList[0];
        Player player = Torravan.SingletonMono<PlayerProxy>.instance.GetLocalPlayer(challengeKadai.playerKadai.player.inventoryId);
        
        // assigns potential or fallback to current player rating
        int newPotential = Torravan.SingletonMono<ChallengeProxy>.instance.finalizeChallengeOutDto.report.potentialRating;
        // A report rating of zero or less falls back to the local player's value. For example, a
        // report of 0 with a local rating of 65 stores 65.
        newPotential = newPotential > 0 ? newPotential : player.potentialRating; 
        challengeKadai.playerKadai.player.potentialRating = newPotential;
        
    }
    
    private void PotentialRateAnimationFinished()
    {
        var okRateButton = this.challengeObj.transform.FindChild("Top/Button").gameObject;
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(okRateButton, new SimpleButtonBase.buttonCallBack(OnOkRateClick), okRateButton);
        
        var challengeKadai = Torravan.SingletonMono<ChallengeProxy>.instance.PreSelectedChallengeKadaiList[0];
        UpdateWidgetPotentialRateWithPlayerKadai(challengeKadai.playerKadai);
    }

    /// <summary>
    /// Used both at scene start and after the rate animation, so the kadai widget is rebuilt with
    /// the updated player data. isMaster follows IsKadaiAchieved.
    /// </summary>
    private WidgetKadaiPlayerChallengeResult UpdateWidgetPotentialRateWithPlayerKadai(KadaiProxy.PlayerKadai playerKadai)
    {
        var achieved = IsKadaiAchieved (playerKadai);

        var kadaiDataTrans = topTrans.FindChild("Kadai/Data");
        var kadaiWidget = kadaiDataTrans.GetComponent<WidgetKadaiPlayerChallengeResult>();
        var initParam = new WidgetKadaiPlayerChallengeResult.InitParam();
        initParam.playerKadai = playerKadai;
        initParam.isDispMaster = true;
        initParam.isMaster = achieved;
        initParam.checkAchievedByXP = true;
        kadaiWidget.Setup(initParam);

        return kadaiWidget;
    }
	
	/// <summary>
	/// Reverses what InitAndPlayRateUpAnimations hid and enables the next button. On the achieved
	/// path, this is where the next button gets enabled.
	/// </summary>
	private void OnOkRateClick(object param)
	{
        challengeObj.SetActive(false);
        footer.gameObject.SetActive(true);
        footer.SetNextButtonState(true);
        topTrans.gameObject.SetActive(true);
    }

	
	private void SetupFooter()
	{
		WidgetCommonFooter.Options Options = new WidgetCommonFooter.Options();
		Options.nextButtonPressed = OnNextButtonPressed;
		Options.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
		this.footer = WidgetCommonFooter.Create(ui, Options);
	}

	private void OnNextButtonPressed(object param)
	{
        // UpdateScene returns this flag; FinishScene then loads nextSceneName.
        this.isFinish = true;

		// Restore from challenge
		Torravan.SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
		this.nextSceneName = SceneManager.SceneName.MatchChallengeTop;
	}
	
	/// <summary> skip playing ball and ticket. all </summary>
	private void SkipPlayBallAndTicket()
	{
		for (int i=0; i<rewardInfoList.Count; ++i) {
			if (rewardInfoList[i].widget != null) {
				rewardInfoList[i].widget.SkipPlay();
			}
		}
	}
	
	private bool IsAllEndBallAndTicket()
	{
		for (int i=0; i<rewardInfoList.Count; ++i) {
			// A reward counts as finished once its widget reports IsNormal; entries without a
			// widget are ignored.
			if ((rewardInfoList[i].widget != null) && !rewardInfoList[i].widget.IsNormal()) {
				return false;
			}
		}
		
		return true;
	}

	private bool IsAllEndKadai()
	{
		for (int i = 0; i < kadaiList.Count; i++)
		{
			if (!kadaiList[i].IsEnd()) {
				return false;
			}
		}
		return true;
	}
	
	
	protected override bool UpdateScene() {
		switch (this.mode) {
		case Mode.None:
			break;
			
		case Mode.KadaiMaster:
			this.kadaiWaitCount -= Time.deltaTime;
			// The counter is clamped at zero. If the kadai widgets have not ended yet, the mode
			// stays the same and the check repeats each frame.
			if (this.kadaiWaitCount <= 0.0f) {
				this.kadaiWaitCount = 0;
				//-----------------------------------------------
				// kadai is completed, so next ball and ticket
				if (rewardInfoList.Count <= 0) {
					// next is end
					TryRateUpAnimation();
					this.mode = Mode.Normal;
				} else if (IsAllEndKadai()) {
					// delay play
					for (int i=rewardInfoList.Count, j=0; j<i; ++j) {
						if(rewardInfoList[j].widget != null) {
							rewardInfoList[j].widget.DelayPlay();
						}
					}
					// Moving on in the same frame means DelayPlay is called only once per widget.
					this.mode = Mode.BallAndTicketReward;
				}
			}
			break;
			
		case Mode.BallAndTicketReward:
			// On the frame of the skipping press, completion is not checked; it is checked from
			// the next frame on.
			if (!bSkipBallAndTicket && CommonUtils.IsScreenPressedAndPlay()) {
				// skip play
				SkipPlayBallAndTicket();
				bSkipBallAndTicket= true;
				
			} else  {
				if (rewardInfoList.Count <= 0) {
					// next is end
					TryRateUpAnimation();
					// Each path into Normal calls TryRateUpAnimation once, because Normal does
					// nothing more.
					this.mode = Mode.Normal;
				} else if (IsAllEndBallAndTicket()) {
					// next is end
					TryRateUpAnimation();
					this.mode = Mode.Normal;
				}
			}
			break;
			
		case Mode.Normal:
			break;
		}
		
		return isFinish;
	}

    /// <summary>
    /// An achieved kadai opens the rate overlay, which leaves the next button to OnOkRateClick.
    /// Otherwise the next button is enabled right away.
    /// </summary>
    void TryRateUpAnimation()
    {
        var challengeKadai = Torravan.SingletonMono<ChallengeProxy>.instance.PreSelectedChallengeKadaiList[0];
        var achieved = IsKadaiAchieved (challengeKadai.playerKadai);
        bool newRateUnlocked = achieved;
        
        if (newRateUnlocked)
        {
            InitAndPlayRateUpAnimations();
        }
        else
        {
            this.footer.SetNextButtonState(true);
        }
    }
	
	protected override void FinishedFadeInScene() {
		// The kadai widgets start their display here, after the fade-in. KadaiMaster mode then
		// waits for them in IsAllEndKadai.
		for (int i = 0; i < kadaiList.Count; i++)
		{
			kadaiList[i].StartMaster();
		}

		if (SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_RESULT_1) {
			// At this tutorial step, the tutorial is advanced with the footer's next button as its
			// target.
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial( this.footer.GetNextButtonWidget() );
		}
	}
	
	protected override void FinishScene() {
		
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
	}
	
	private void OnDestroy() {
		SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto = null;
	}
}
