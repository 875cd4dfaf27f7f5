/*
 * Plays one of three Animator states (promotion, stay or demotion) for a season result, after
 * writing the league, season and division names into that state's own label group and requesting
 * the before and after division icons. Create instantiates the prefab under a parent and returns
 * the component. PlayAnimation fills the labels and icons, stores the callback and the state name,
 * then starts the state and sets the step to Animation. From then on, Update polls layer 0 each
 * frame until that named state has played through once, then sets the step to Finish.
 */
using UnityEngine;
using Torravan;
using System;
using FOX3api;

public class LeagueRankDivisionChangeAnimation : MonoBehaviour {

	/// <summary>
	/// These must match the Animator's state names exactly, because each one is used to start the
	/// state and again, through IsName, to decide when it has finished.
	/// </summary>
	private const string PromotionAnimation = "PvpLeagueRank_Up";
	private const string StayAnimation = "PvpLeagueRank_Stay";
	private const string DemotionAnimation = "PvpLeagueRank_Down";

	/// <summary>
	/// Only layer 0 of this Animator is played and polled.
	/// </summary>
	[SerializeField] private Animator m_Animator;

	#region 昇格
	[Header("昇格")]
	[SerializeField] private UILabel m_PromotionLeagueName;
	[SerializeField] private UILabel m_PromotionSeasonName;
	[SerializeField] private UILabel m_PromotionDivisionName1;
	[SerializeField] private UILabel m_PromotionDivisionName2;
	[SerializeField] private UILabel m_PromotionDivisionName3;
	#endregion

	#region 残留
	[Header("残留")]
	[SerializeField] private UILabel m_StayLeagueName;
	[SerializeField] private UILabel m_StaySeasonName;
	[SerializeField] private UILabel m_StayDivisionName1;
	[SerializeField] private UILabel m_StayDivisionName2;
	#endregion

	#region 降格
	[Header("降格")]
	[SerializeField] private UILabel m_DemotionLeagueName;
	[SerializeField] private UILabel m_DemotionSeasonName;
	[SerializeField] private UILabel m_DemotionDivisionName1;
	[SerializeField] private UILabel m_DemotionDivisionName2;
	#endregion

	#region ディビジョンアイコン
	[Header("ディビジョンアイコン")]
	[SerializeField] private UITexture m_BeforeDivisionIcon;
	[SerializeField] private UITexture m_AfterDivisionIcon;
	[SerializeField] private UITexture m_AfterEffectDivisionIcon;
	#endregion

	/// <summary>
	/// Set by PlayAnimation and invoked, when not null, by NaviEventTrigger.
	/// </summary>
	private Action m_TriggerCallback;
	private Step m_Step;
	/// <summary>
	/// Kept so Update can check that the finishing state is the one that was started.
	/// </summary>
	private string m_PlayingStateName;

	/// <summary>
	/// Loads the prefab, adds it under parent and reapplies the prefab's own local position over
	/// the one AddChild gives the child.
	/// </summary>
	public static LeagueRankDivisionChangeAnimation Create(GameObject parent)
	{
		var resource = BundleResource.Load<GameObject>("Init/AnimationData/PvpLeague/PvpLeagueRank.prefab");
		var go = NGUITools.AddChild(parent, resource);
		var content = go.GetComponent<LeagueRankDivisionChangeAnimation>();
		content.transform.localPosition = resource.transform.localPosition;
		content.Init();

		return content;
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor; it fills every
	/// serialized reference from fixed child names, and any missing child makes the chain throw.
	/// Promotion takes three division labels (Label_Result, Label_ResultAdd, Label_ResultAdd2),
	/// stay takes the first two and demotion takes Label_Result and Label_ResultAdd2.
	/// </summary>
	private void Reset()
	{
		var tt = base.transform;
		this.m_Animator = tt.GetComponent<Animator>();

		var ptt = tt.FindChild("UpText");
		var pss = ptt.FindChild("Label_Season");
		this.m_PromotionLeagueName = pss.FindChild("LeagueName").GetComponent<UILabel>();
		this.m_PromotionSeasonName = pss.FindChild("SeasonName").GetComponent<UILabel>();

		var pss2 = ptt.FindChild("Label_Result");
		this.m_PromotionDivisionName1 = pss2.FindChild("DivisionName").GetComponent<UILabel>();

		var pss3 = ptt.FindChild("Label_ResultAdd");
		this.m_PromotionDivisionName2 = pss3.FindChild("DivisionName").GetComponent<UILabel>();

		var pss4 = ptt.FindChild("Label_ResultAdd2");
		this.m_PromotionDivisionName3 = pss4.FindChild("DivisionName").GetComponent<UILabel>();

		var ntt = tt.FindChild("StayText");
		var nss1 = ntt.FindChild("Label_Season");
		this.m_StayLeagueName = nss1.FindChild("LeagueName").GetComponent<UILabel>();
		this.m_StaySeasonName = nss1.FindChild("SeasonName").GetComponent<UILabel>();

		var nss2 = ntt.FindChild("Label_Result");
		this.m_StayDivisionName1 = nss2.FindChild("DivisionName").GetComponent<UILabel>();

		var nss3 = ntt.FindChild("Label_ResultAdd");
		this.m_StayDivisionName2 = nss3.FindChild("DivisionName").GetComponent<UILabel>();

		var dtt = tt.FindChild("DownText");
		var dss = dtt.FindChild("Label_Season");
		this.m_DemotionLeagueName = dss.FindChild("LeagueName").GetComponent<UILabel>();
		this.m_DemotionSeasonName = dss.FindChild("SeasonName").GetComponent<UILabel>();

		var dss2 = dtt.FindChild("Label_Result");
		this.m_DemotionDivisionName1 = dss2.FindChild("DivisionName").GetComponent<UILabel>();

		var dss3 = dtt.FindChild("Label_ResultAdd2");
		this.m_DemotionDivisionName2 = dss3.FindChild("DivisionName").GetComponent<UILabel>();

		this.m_BeforeDivisionIcon = tt.FindChild("Before").GetComponent<UITexture>();
		this.m_AfterDivisionIcon = tt.FindChild("After").GetComponent<UITexture>();
		this.m_AfterEffectDivisionIcon = tt.FindChild("AfterEffect").GetComponent<UITexture>();
	}

	private void Init()
	{

	}

	/// <summary>
	/// Only the label group that belongs to result is written; the other two groups keep whatever
	/// text they had before.
	/// </summary>
	public void PlayAnimation(FOX3api.SeasonResult result, string leagueName, string seasonName, string divisionName, int beforeDivisionId, int afterDivisionId, Action triggerCallback)
	{
		var stateName = ToStateName(result);
		SetLeagueName(result, leagueName);
		SetSeasonName(result, seasonName);
		SetDivision(result, divisionName, beforeDivisionId, afterDivisionId);
		// The private overload uses only stateName and triggerCallback; the other arguments are
		// passed through unused.
		PlayAnimation(result, leagueName, seasonName, beforeDivisionId, afterDivisionId, stateName, triggerCallback);
	}

	/// <summary>
	/// Returns null for any result other than the three handled cases.
	/// </summary>
	private string ToStateName(SeasonResult result)
	{
		switch (result)
		{
		case SeasonResult.PROMOTION:
			return PromotionAnimation;

		case SeasonResult.STAY:
			return StayAnimation;

		case SeasonResult.DEMOTION:
			return DemotionAnimation;
		}
		return null;
	}
	private void SetLeagueName(SeasonResult result, string leagueName)
	{
		switch (result)
		{
		case SeasonResult.PROMOTION:
			this.m_PromotionLeagueName.text = leagueName;
			break;

		case SeasonResult.STAY:
			this.m_StayLeagueName.text = leagueName;
			break;

		case SeasonResult.DEMOTION:
			this.m_DemotionLeagueName.text = leagueName;
			break;
		}
	}

	private void SetSeasonName(SeasonResult result, string seasonName)
	{
		switch(result)
		{
		case SeasonResult.PROMOTION:
			this.m_PromotionSeasonName.text = seasonName;
			break;

		case SeasonResult.STAY:
			this.m_StaySeasonName.text = seasonName;
			break;

		case SeasonResult.DEMOTION:
			this.m_DemotionSeasonName.text = seasonName;
			break;
		}
	}

	private void SetDivision(SeasonResult result, string divisionName, int beforeDivisionId, int afterDivisionId)
	{	
		// The icons arrive through callbacks, so the textures may be assigned after the animation
		// has already started.
		SingletonMono<PlayerItemTextureLoader>.instance.GetPvpLeagueDivisionIconTexture(beforeDivisionId, delegate(Texture2D texture) {
			this.m_BeforeDivisionIcon.mainTexture = texture;
		});
		// The after icon is used twice, once for the plain image and once for the effect layer.
		SingletonMono<PlayerItemTextureLoader>.instance.GetPvpLeagueDivisionIconTexture(afterDivisionId, delegate(Texture2D texture) {
			this.m_AfterDivisionIcon.mainTexture = texture;
			this.m_AfterEffectDivisionIcon.mainTexture = texture;
		});
		
		// Every division label in the chosen group gets the same divisionName.
		switch(result)
		{
		case SeasonResult.PROMOTION:
			this.m_PromotionDivisionName1.text = divisionName;
			this.m_PromotionDivisionName2.text = divisionName;
			this.m_PromotionDivisionName3.text = divisionName;
			break;

		case SeasonResult.STAY:
			this.m_StayDivisionName1.text = divisionName;
			this.m_StayDivisionName2.text = divisionName;
			break;

		case SeasonResult.DEMOTION:
			this.m_DemotionDivisionName1.text = divisionName;
			this.m_DemotionDivisionName2.text = divisionName;
			break;
		}
	}

	/// <summary>
	/// Play with normalized time 0 restarts layer 0 from the beginning, even if the same state is
	/// already playing. Setting the step to Animation is what makes Update start polling.
	/// </summary>
	private void PlayAnimation(SeasonResult result, string leagueName, string seasonName, int beforeDivisionId, int afterDivisionId, string stateName, Action triggerCallback)
	{
		this.m_PlayingStateName = stateName;
		this.m_TriggerCallback = triggerCallback;
		this.m_Step = Step.Animation;
		this.m_Animator.Play(stateName, 0, 0.0f);
	}


	#region 
	private void Update()
	{
		switch (this.m_Step) 
		{
		case Step.Init:
			break;
		case Step.Animation:
			// アニメーションが終わったかの判定
			if (IsFinishedAnimation(this.m_Animator, this.m_PlayingStateName))
			{
				// The step moves to Finish before OnFinishAnimation runs, so the finish check
				// fires only once per play.
				this.m_Step = Step.Finish;
				OnFinishAnimation();
			}
			break;
			
		case Step.Finish:
			break;
		}
	}
	#endregion
	
	private void NaviEventTrigger()
	{
		if (this.m_TriggerCallback != null)
		{
			this.m_TriggerCallback();
		}
	}
	
	/// <summary>
	/// normalizedTime counts completed passes of the state, so a 2-second state read at 2.1 seconds
	/// gives 1.05 and counts as finished. The IsName check keeps a different current state, such as
	/// the one still playing before the switch, from reporting as finished.
	/// </summary>
	private bool IsFinishedAnimation(Animator animator, string stateName)
	{
		var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		return 1.0f <= animatorStateInfo.normalizedTime && animatorStateInfo.IsName(stateName);
	}
	
	private void OnFinishAnimation()
	{
		
	}

	#region
	
	/// <summary>
	/// Init is the default value, so Update does nothing until PlayAnimation has been called.
	/// </summary>
	private enum Step
	{
		Init,
		Animation,
		Finish
	}
	#endregion
}
