/*
 * Shows one challenge reward entry and animates its star. Setup must run first: it picks the
 * reward type from the conditional reward status, sets the title and star sprite, and decides
 * whether the star effect plays. Play then starts a delay that Update counts down, after which
 * either the iTween scale effect runs or the entry goes straight to Normal. SkipPlay jumps ahead,
 * and callers poll IsNormal to see when the entry has finished.
 */
using UnityEngine;
using Torravan;

public class ChallengeStoryReward : MonoBehaviour {
	/// <summary>
	/// Wait lasts from Setup until Play, DelayWait while the delay runs, EffectPlay while the star
	/// tween runs, and Normal once finished.
	/// </summary>
	private enum Mode
	{
		None,
		Wait,
		DelayWait,
		EffectPlay,
		Normal,
	}

	public enum ProcMode
	{
		Ready,	// リザルト表示前
		Result,	// リザルト表示中
	}

	/// <summary>
	/// StarEffectPlay returns to Normal only when the tween chain reaches StarEff2End.
	/// </summary>
	private enum EffMode
	{
		None,
		StarEffectPlay,
		Normal,
	}
	
	// 報酬タイプ
	public	enum	RewardType
	{
		None,			// 何も無し
		StoryClear,		// ストーリークリア
		GetPoint1000,	// ポイント1000以上を獲得
		WonMatchOne,	// 1試合勝利
		PerfectPractice,// スキルを設定して、パーフェクト
		PerfectMatches,	// ～試合パーフェクト
	};

	private const float EFFECT1_STAR_SEC = 0.5f;
	private const float EFFECT2_STAR_SEC = 0.3f; 

	public UILabel uiLabelTitle;
	public UITexture uiItemTexture;
	public UILabel uiLabelItemAmount;
	public UISprite rewardStarSprite;
	private GameObject rewardStarObj;
	private EffMode effMode;

	private Mode mode;
	private InitParam initParam;
	private float counter;
	private RewardType rewardType;
	private float delay;

	public class InitParam {
		public ProcMode procMode;
		public FOX3api.ConditionalRewardStatus status;
	};

	/// <summary>
	/// rewardStarObj is cached here because Update and the tween callbacks scale that object.
	/// </summary>
	public RewardType Setup(InitParam _initParam)
	{
		initParam	= _initParam;
		rewardStarObj = rewardStarSprite.gameObject;

		rewardType = CalcReward(initParam.status);
		return rewardType;
	}

	private RewardType CalcReward(FOX3api.ConditionalRewardStatus status)
	{
		RewardType rewardType = RewardType.None;

		// A null status leaves the type at None, so the widgets are hidden below.
		if(status == null) {
			mode = Mode.Normal;
		} else {
			// 報酬アイテムの情報
			ItemProxy.ItemInformation addItemInfo = ItemProxy.instance.GetInformationById(status.rewardCondition.itemId);
			
			if(addItemInfo != null)
			{
				string itemImageName = "Assets/AssetBundles/Init/SingleFiles/ItemImage/100x100/" + addItemInfo.configItem.imageName + ".png";

				DebugUtils.LogWarning("This texture image was already moved to 2DPlayers :" + itemImageName);
			}

			// This branch sets the title and marks the reward as a won-match reward.
			if(rewardType == RewardType.None)
			{
				// Any count of one or more matches, so conditionCount 3 with WON_MATCHES still
				// gives WonMatchOne, and the CLEARED check below is then skipped.
				if(status.rewardCondition.conditionCount >= 1
				   && status.rewardCondition.conditionType == FOX3api.ChallengeEndRewardConditionType.WON_MATCHES) {
					uiLabelTitle.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.StoryReward.WonMatchOne");
					rewardType = RewardType.WonMatchOne;
 				}
			}

			// StoryClear：ストーリークリア
			if(rewardType == RewardType.None)
			{
				if(status.rewardCondition.conditionCount >= 1 && 
				   status.rewardCondition.conditionType == FOX3api.ChallengeEndRewardConditionType.CLEARED)
				{
					uiLabelTitle.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.StoryReward.StoryClear");
					rewardType = RewardType.StoryClear;
				}
			}

			// An unreceived reward shows Star02 with no effect. A received one plays the effect
			// only when it is new and shown in Result mode; otherwise it shows Star01.
			if(!status.received)
			{
				rewardStarSprite.spriteName = "Common_RewardStar02";
				effMode = EffMode.Normal;
			}else{ 
				bool bNewReward = status.newReward;
				switch(initParam.procMode) {
				case ProcMode.Ready:
					bNewReward = false;
					break;
				case ProcMode.Result:
					break;
				}

				if(bNewReward) {
					rewardStarSprite.spriteName = "Common_RewardStar02";	
					effMode = EffMode.StarEffectPlay;
				}else{
					rewardStarSprite.spriteName = "Common_RewardStar01";	
					effMode = EffMode.Normal;
				}
			}
			mode = Mode.Wait;
		}

		// Unmatched conditions hide every widget and end in Normal, so Play does nothing.
		if(rewardType == RewardType.None)
		{
			uiLabelItemAmount.gameObject.SetActive(false);
			rewardStarSprite.gameObject.SetActive(false);
			uiLabelTitle.gameObject.SetActive(false);
			uiItemTexture.gameObject.SetActive(false);
			mode = Mode.Normal;
		}

		// Returns the rewardType worked out above.
		return rewardType;
	}

	/// <summary>
	/// Play acts only in Wait, so a repeated call, or a call after SkipPlay, is ignored.
	/// </summary>
	public void Play(float _delay = 0f)
	{
		if(mode == Mode.Wait)
		{
			counter = 0;
			delay = _delay;
			mode = Mode.DelayWait;
		}
	}

	void StarEff1End()
	{
		// iTween calls this when the grow tween ends; it shrinks the star back to scale 1, then
		// chains to StarEff2End.
		iTween.ScaleTo(rewardStarObj, iTween.Hash("x", 1.0f, "y", 1.0f, "time", EFFECT2_STAR_SEC, "oncomplete", "StarEff2End","oncompletetarget",this.gameObject));
	}
	
	void StarEff2End()
	{
		effMode = EffMode.Normal;
	}

	public void SkipPlay()
	{
		// During the delay, SkipPlay shows Star01, the sprite the effect ends on. Once the effect
		// is running, it is left to finish.
		if(mode == Mode.DelayWait)
		{
			switch(effMode)
			{
			case EffMode.StarEffectPlay:
				rewardStarSprite.spriteName = "Common_RewardStar01";	
				mode = Mode.Normal;
				break;
			case EffMode.Normal:
			default:
				mode = Mode.Normal;
				break;
			}
		}
		else if(mode == Mode.Wait)
		{
			mode = Mode.Normal;
		}
	}

	public bool IsNormal()
	{
		if(mode == Mode.Normal) {
			return true;
		}
		return false;
	}

	void Update () {
		switch(mode)
		{
		case Mode.None:
			break;
		case Mode.Wait:
			break;
		case Mode.DelayWait:
			counter += Time.deltaTime;
			// With a delay of 0.5 at 60 fps, this holds after about 30 frames.
			if(counter >= delay)
			{
				switch(effMode)
				{
				case EffMode.StarEffectPlay:
					// The star grows from zero to 3x with an overshooting ease, then StarEff1End
					// settles it back to 1x.
					rewardStarObj.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
                    iTween.ScaleTo(rewardStarObj, iTween.Hash("x", 3.0f, "y", 3.0f, "time", EFFECT1_STAR_SEC, "easetype", iTween.EaseType.easeInOutBack, "oncomplete", "StarEff1End", "oncompletetarget", this.gameObject));
					rewardStarSprite.spriteName = "Common_RewardStar01";	
					mode = Mode.EffectPlay;
					break;
				case EffMode.Normal:
				default:
					mode = Mode.Normal;
					break;
				}
			}
			break;
		case Mode.EffectPlay:
			if(effMode == EffMode.Normal) {
				mode = Mode.Normal;
			}
			break;
		case Mode.Normal:
			break;
		}
	}
}
