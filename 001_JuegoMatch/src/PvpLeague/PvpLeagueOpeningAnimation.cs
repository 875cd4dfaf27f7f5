/*
 * Loads the league-start animation prefab under a parent, wires its two buttons, fills the league
 * and season labels, and plays a single Animator state. Create must run first because it calls
 * Init, which registers the tap handlers. PlayOpeningAnimation then stores the three caller
 * callbacks that those handlers and NaviEventTrigger forward to. Until then every callback field
 * is null, so taps and navi triggers do nothing.
 */
using System;
using UnityEngine;
using Torravan;

namespace PvpLeague {
  public class PvpLeagueOpeningAnimation : MonoBehaviour {
    /// <summary>
    /// Animator state started by PlayOpeningAnimation; it must match a state on layer 0 of the
    /// prefab's controller.
    /// </summary>
    private const string LeagueStartAnimation = "LeagueStart";

    [SerializeField]
    private Animator m_Animator = null;

    [HeaderAttribute( "ラベル" )]
    [SerializeField]
    private UILabel m_LeagueName = null;

    [SerializeField]
    private UILabel m_SeasonName1 = null;

    [SerializeField]
    private UILabel m_SeasonName2 = null;

    [SerializeField]
    private UILabel m_SeasonName3 = null;

    [HeaderAttribute( "ボタン" )]
    [SerializeField]
    private Transform m_LeftButton = null;

    [SerializeField]
    private Transform m_RightButton = null;

    /// <summary>
    /// Set only by PlayOpeningAnimation. A later call replaces all three, so only the most recent
    /// caller's actions run.
    /// </summary>
    private Action m_OnNaviEventTriggerCallback = null;
    private Action m_OnTapLeftButtonCallback = null;
    private Action m_OnTapRightButtonCallback = null;

    public static PvpLeagueOpeningAnimation Create(GameObject parent) {
      GameObject prefab = BundleResource.Load<GameObject>("AnimationData/PvpLeague/LeagueStart.prefab");
      // NGUITools.AddChild instantiates the prefab as a child of parent and resets the copy's
      // local transform, which is why the prefab's local position is copied back afterwards.
      GameObject animationGo = NGUITools.AddChild(parent, prefab);

      // インスタンス生成
      PvpLeagueOpeningAnimation openingAnimation = animationGo.GetComponent<PvpLeagueOpeningAnimation>();

      // 座標の設定
      openingAnimation.transform.localPosition = prefab.transform.localPosition;

      // 初期化
      openingAnimation.Init();
      return openingAnimation;
    }

    /// <summary>
    /// Unity editor hook that runs when the component is added or reset in the Inspector. It fills
    /// the serialized fields by child name; if a child is missing, FindChild returns null and the
    /// following GetComponent throws.
    /// </summary>
    private void Reset() {
      Transform baseTransform = this.transform;

      this.m_Animator = baseTransform.GetComponent<Animator>();

      this.m_LeagueName = baseTransform.FindChild("Label_LeagueName").GetComponent<UILabel>();

      // シーズン名
      Transform seasonLight = baseTransform.FindChild("Label_StartLight");
      // Each of the three children Label_StartLight, Label_Session and Label_SessionShock has its
      // own Label_SeasonName, and SetSeasonName writes the same text into all three.
      this.m_SeasonName1 = seasonLight.FindChild("Label_SeasonName").GetComponent<UILabel>();
      Transform seasonLine = baseTransform.FindChild("Label_Session");
      this.m_SeasonName2 = seasonLine.FindChild("Label_SeasonName").GetComponent<UILabel>();
      Transform seasonShock = baseTransform.FindChild("Label_SessionShock");
      this.m_SeasonName3 = seasonShock.FindChild("Label_SeasonName").GetComponent<UILabel>();

      // ボタン
      Transform buttonPanel = baseTransform.FindChild("ButtonPanel");
      this.m_LeftButton = buttonPanel.FindChild("ButtonLeft");
      this.m_RightButton = buttonPanel.FindChild("ButtonRight");
    }

    private void Init() {
      // The private handlers ignore the button's object parameter and only forward to the Action
      // stored by PlayOpeningAnimation.
      SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(m_LeftButton.gameObject, OnTapLeftButtonCallback);
      SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(m_RightButton.gameObject, OnTapRightButtonCallback);
    }

    public void PlayOpeningAnimation(string leagueName, string seasonName, Action naviEventTriggerCallback, Action leftButtonCallback, Action rightButtonCallback) {
      this.m_OnNaviEventTriggerCallback = naviEventTriggerCallback;
      this.m_OnTapLeftButtonCallback = leftButtonCallback;
      this.m_OnTapRightButtonCallback = rightButtonCallback;
      SetLeagueName(leagueName);
      SetSeasonName(seasonName);

      PlayAnimation(LeagueStartAnimation);
    }

    private void SetLeagueName(string leagueName) {
      this.m_LeagueName.text = leagueName;
    }

    private void SetSeasonName(string seasonName) {
      this.m_SeasonName1.text = seasonName;
      this.m_SeasonName2.text = seasonName;
      this.m_SeasonName3.text = seasonName;
    }

    private void PlayAnimation(string stateName) {
      // Layer 0 with normalized time 0 restarts the state from its first frame, even when the
      // Animator is already in it.
      this.m_Animator.Play(stateName, 0, 0.0f);
    }

    private void OnTapLeftButtonCallback(object param) {
      if (this.m_OnTapLeftButtonCallback != null) {
        this.m_OnTapLeftButtonCallback();
      }
    }

    private void OnTapRightButtonCallback(object param) {
      if (this.m_OnTapRightButtonCallback != null) {
        this.m_OnTapRightButtonCallback();
      }
    }

    /// <summary>
    /// ナビゲーターイベントでナビを表示する
    /// </summary>
    private void NaviEventTrigger() {
      if (this.m_OnNaviEventTriggerCallback != null) {
        this.m_OnNaviEventTriggerCallback();
      }
    }
  }
}
