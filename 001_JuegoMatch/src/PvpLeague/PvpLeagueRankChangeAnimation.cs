/*
 * Shows the end-of-season result of a PvP league as one of three Animator states (promotion, stay
 * or demotion), chosen from a FOX3api.SeasonResult. Each result has its own label group under
 * UpText, StayText or DownText. PlayAnimation maps the result to a state name, writes the league,
 * season and division names only into that result's group, sets the before and after division
 * icons, and then starts the state. The navi callback is stored as the state starts, and
 * NaviEventTrigger runs it if it is set. Hide destroys the whole instantiated object.
 */
using System;
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague {
  public class PvpLeagueRankChangeAnimation : MonoBehaviour {
    /// <summary>
    /// State names on layer 0 of the prefab's Animator; ToStateName maps each handled SeasonResult
    /// to one of them.
    /// </summary>
    private const string PromotionAnimation = "PvpLeagueRank_Up";
    private const string StayAnimation = "PvpLeagueRank_Stay";
    private const string DemotionAnimation = "PvpLeagueRank_Down";

    [SerializeField]
    private Animator m_Animator = null;

    [SerializeField]
    [HeaderAttribute( "昇格" )]
    private UILabel m_PromotionLeagueName = null;

    [SerializeField]
    private UILabel m_PromotionSeasonName = null;

    /// <summary>
    /// Promotion shows the division name in three labels, while stay and demotion use two each;
    /// SetDivision fills exactly these.
    /// </summary>
    [SerializeField]
    private UILabel m_PromotionDivisionName1 = null;

    [SerializeField]
    private UILabel m_PromotionDivisionName2 = null;

    [SerializeField]
    private UILabel m_PromotionDivisionName3 = null;

    [SerializeField]
    [HeaderAttribute( "残留" )]
    private UILabel m_StayLeagueName = null;

    [SerializeField]
    private UILabel m_StaySeasonName = null;

    [SerializeField]
    private UILabel m_StayDivisionName1 = null;

    [SerializeField]
    private UILabel m_StayDivisionName2 = null;

    [HeaderAttribute( "降格" )]
    [SerializeField]
    private UILabel m_DemotionLeagueName = null;

    [SerializeField]
    private UILabel m_DemotionSeasonName = null;

    [SerializeField]
    private UILabel m_DemotionDivisionName1 = null;

    [SerializeField]
    private UILabel m_DemotionDivisionName2 = null;

    [SerializeField]
    [HeaderAttribute( "ディビジョンアイコン" )]
    private UITexture m_BeforeDivisionIcon = null;

    [SerializeField]
    private UITexture m_AfterDivisionIcon = null;

    [SerializeField]
    private UITexture m_AfterEffectDivisionIcon = null;

    private Action m_OnNaviEventTriggerCallback = null;

    public static PvpLeagueRankChangeAnimation Create(GameObject parent) {
      GameObject prefab = BundleResource.Load<GameObject>("AnimationData/PvpLeague/PvpLeagueRank.prefab");
      // AddChild resets the child's local transform, so the next lines restore the prefab's own
      // local position.
      GameObject animationGo = NGUITools.AddChild(parent, prefab);

      // インスタンス生成
      PvpLeagueRankChangeAnimation rankChangeAnimation = animationGo.GetComponent<PvpLeagueRankChangeAnimation>();

      // 座標の設定
      rankChangeAnimation.transform.localPosition = prefab.transform.localPosition;

      // 初期化
      rankChangeAnimation.Init();

      return rankChangeAnimation;
    }

    /// <summary>
    /// Editor-time Reset that fills the serialized fields from fixed child paths. Each result group
    /// repeats the same Label_Season with LeagueName and SeasonName under its own root. Its
    /// division labels sit under Label_Result plus one or two extra result children.
    /// </summary>
    private void Reset() {
      Transform baseTransform = this.transform;

      this.m_Animator = baseTransform.GetComponent<Animator>();

      // 昇格
      Transform upText = baseTransform.FindChild("UpText");

      Transform upSeason = upText.FindChild("Label_Season");
      this.m_PromotionLeagueName = upSeason.FindChild("LeagueName").GetComponent<UILabel>();
      this.m_PromotionSeasonName = upSeason.FindChild("SeasonName").GetComponent<UILabel>();

      Transform upResult = upText.FindChild("Label_Result");
      this.m_PromotionDivisionName1 = upResult.FindChild("DivisionName").GetComponent<UILabel>();

      Transform upResultAdd = upText.FindChild("Label_ResultAdd");
      this.m_PromotionDivisionName2 = upResultAdd.FindChild("DivisionName").GetComponent<UILabel>();

      Transform upResultAdd2 = upText.FindChild("Label_ResultAdd2");
      this.m_PromotionDivisionName3 = upResultAdd2.FindChild("DivisionName").GetComponent<UILabel>();

      // 残留
      Transform stayText = baseTransform.FindChild("StayText");

      Transform staySeason = stayText.FindChild("Label_Season");
      this.m_StayLeagueName = staySeason.FindChild("LeagueName").GetComponent<UILabel>();
      this.m_StaySeasonName = staySeason.FindChild("SeasonName").GetComponent<UILabel>();

      Transform stayResult = stayText.FindChild("Label_Result");
      this.m_StayDivisionName1 = stayResult.FindChild("DivisionName").GetComponent<UILabel>();

      Transform stayResultAdd = stayText.FindChild("Label_ResultAdd");
      this.m_StayDivisionName2 = stayResultAdd.FindChild("DivisionName").GetComponent<UILabel>();

      // 降格
      Transform downText = baseTransform.FindChild("DownText");

      Transform downSeason = downText.FindChild("Label_Season");
      this.m_DemotionLeagueName = downSeason.FindChild("LeagueName").GetComponent<UILabel>();
      this.m_DemotionSeasonName = downSeason.FindChild("SeasonName").GetComponent<UILabel>();

      Transform downResult = downText.FindChild("Label_Result");
      this.m_DemotionDivisionName1 = downResult.FindChild("DivisionName").GetComponent<UILabel>();

      // The demotion group uses Label_ResultAdd2, where the stay group uses Label_ResultAdd.
      Transform downResultAdd2 = downText.FindChild("Label_ResultAdd2");
      this.m_DemotionDivisionName2 = downResultAdd2.FindChild("DivisionName").GetComponent<UILabel>();

      // ディビジョンアイコン
      this.m_BeforeDivisionIcon = baseTransform.FindChild("Before").GetComponent<UITexture>();
      this.m_AfterDivisionIcon = baseTransform.FindChild("After").GetComponent<UITexture>();
      this.m_AfterEffectDivisionIcon = baseTransform.FindChild("AfterEffect").GetComponent<UITexture>();
    }

    private void Init() {
    }

    /// <summary>
    /// Labels and icons are all filled before the Animator state starts. For example, STAY writes
    /// leagueName to m_StayLeagueName, writes divisionName to both Stay division labels and plays
    /// PvpLeagueRank_Stay, leaving the promotion and demotion labels untouched.
    /// </summary>
    public void PlayAnimation(FOX3api.SeasonResult result, string leagueName, string seasonName, string divisionName, int beforeDivisionId, int afterDivisionId, int rank, Action naviEventTriggerCallback) {
      string stateName = ToStateName(result);
      SetLeagueName(result, leagueName);
      SetSeasonName(result, seasonName);
      SetDivision(result, divisionName, beforeDivisionId, afterDivisionId);
      SetRank(rank);
      PlayAnimation(stateName, naviEventTriggerCallback);
    }

    private string ToStateName(FOX3api.SeasonResult result) {
      switch (result) {
      case FOX3api.SeasonResult.PROMOTION:  return PromotionAnimation;
      case FOX3api.SeasonResult.STAY:       return StayAnimation;
      case FOX3api.SeasonResult.DEMOTION:   return DemotionAnimation;
      }
      // Any SeasonResult other than the three handled ones yields null, and the Set methods below
      // write nothing for it either.
      return null;
    }

    private void SetLeagueName(FOX3api.SeasonResult result, string leagueName) {
      switch (result) {
      case FOX3api.SeasonResult.PROMOTION: {
        this.m_PromotionLeagueName.text = leagueName;
        break;
      }
      case FOX3api.SeasonResult.STAY: {
        this.m_StayLeagueName.text = leagueName;
        break;
      }
      case FOX3api.SeasonResult.DEMOTION: {
        this.m_DemotionLeagueName.text = leagueName;
        break;
      }
      }
    }

    private void SetSeasonName(FOX3api.SeasonResult result, string seasonName) {
      switch (result) {
      case FOX3api.SeasonResult.PROMOTION: {
        this.m_PromotionSeasonName.text = seasonName;
        break;
      }
      case FOX3api.SeasonResult.STAY: {
        this.m_StaySeasonName.text = seasonName;
        break;
      }
      case FOX3api.SeasonResult.DEMOTION: {
        this.m_DemotionSeasonName.text = seasonName;
        break;
      }
      }
    }

    private void SetDivision(FOX3api.SeasonResult result, string divisionName, int beforeDivisionId, int afterDivisionId) {
      // Both lookups go through the shared PlayerItemTextureLoader. The after texture is fetched
      // once and assigned to both After and AfterEffect, so those two always show the same
      // division.
      this.m_BeforeDivisionIcon.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance.GetPvpLeagueDivisionIconTexture(beforeDivisionId);
      Texture2D divisionTexture = SingletonMono<PlayerItemTextureLoader>.instance.GetPvpLeagueDivisionIconTexture(afterDivisionId);
      this.m_AfterDivisionIcon.mainTexture = divisionTexture;
      this.m_AfterEffectDivisionIcon.mainTexture = divisionTexture;

      switch (result) {
      case FOX3api.SeasonResult.PROMOTION: {
        // 昇格
        this.m_PromotionDivisionName1.text = divisionName;
        this.m_PromotionDivisionName2.text = divisionName;
        this.m_PromotionDivisionName3.text = divisionName;
        break;
      }
      case FOX3api.SeasonResult.STAY: {
        // 残留
        this.m_StayDivisionName1.text = divisionName;
        this.m_StayDivisionName2.text = divisionName;
        break;
      }
      case FOX3api.SeasonResult.DEMOTION: {
        // 降格
        this.m_DemotionDivisionName1.text = divisionName;
        this.m_DemotionDivisionName2.text = divisionName;
        break;
      }
      }
    }

    private void SetRank(int rank) {

    }


    private void PlayAnimation(string stateName, Action naviEventTriggerCallback) {
      // Replaces any earlier callback, and is set before the state starts playing.
      this.m_OnNaviEventTriggerCallback = naviEventTriggerCallback;
      this.m_Animator.Play(stateName, 0, 0.0f);
    }

    public void Hide() {
      // Destroys the whole instantiated prefab root, not just this component, so the reference
      // returned by Create must not be used afterwards.
      Destroy(this.gameObject);
    }

    /// <summary>
    /// ナビゲーターイベントでナビを表示する
    /// </summary>
    private void NaviEventTrigger() {
      // Null until PlayAnimation runs, so a trigger before that does nothing.
      if (this.m_OnNaviEventTriggerCallback != null) {
        this.m_OnNaviEventTriggerCallback();
      }
    }
  }
}
