/*
 * Plays the league ranking result animation. Create instantiates the prefab under a parent.
 * PlayAnimation fills the league, season and rank labels and starts either the promotion state or
 * the stay-and-down state, and Update watches for that state to finish. The trigger callback fires
 * whenever NaviEventTrigger is invoked, apart from the step tracking.
 */
using System;
using UnityEngine;
using Torravan;

public class LeagueRankRankingResultAnimation : MonoBehaviour {

    private const string UpAnimation = "PvpRankingFixReward_Up";
    private const string StayAndDownAnimation = "PvpRankingFixReward";
    [SerializeField] private Animator m_Animator;
    [SerializeField] private UILabel m_LeagueName;
    [SerializeField] private UILabel m_SeasonName;
    [SerializeField] private UILabel[] m_Ranks;
    private Action m_TriggerCallback;
    /// <summary>
    /// Moves from Init to Animation when a state starts and to Finish once it ends; only Animation
    /// does work in Update.
    /// </summary>
    private Step m_Step;
    private string m_PlayingStateName;

    private enum Step {
        Init,
        Animation,
        Finish,
    }

    public static LeagueRankRankingResultAnimation Create(GameObject parent) {
        GameObject prefab = BundleResource.Load<GameObject>("Assets/AssetBundles/Init/AnimationData/PvpLeague/PvpRankingFixRewards.prefab");

        GameObject animationObject = NGUITools.AddChild(parent, prefab);
        LeagueRankRankingResultAnimation animation = animationObject.GetComponent<LeagueRankRankingResultAnimation>();
        animation.Init();
        return animation;
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; it fills the
    /// serialized references from the Division and Ranking children.
    /// </summary>
    private void Reset() {
        Transform self = transform;

        m_Animator = GetComponent<Animator>();

        Transform division = self.FindChild("Division");
        m_LeagueName = division.FindChild("DivName").GetComponent<UILabel>();
        m_SeasonName = division.FindChild("DivSeason").GetComponent<UILabel>();

        Transform ranking = self.FindChild("Ranking");
        m_Ranks = new UILabel[] {
                ranking.FindChild("RankingNum01").GetComponent<UILabel>(),
                ranking.FindChild("RankingNum02").GetComponent<UILabel>(),
            };
    }

    private void Init() {
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void PlayAnimation(string leagueName, string seasonName, int rank, bool isPromotion, Action triggerCallback) {
        m_TriggerCallback = triggerCallback;
        SetLeagueName(leagueName);
        SetSeasonName(seasonName);
        SetRank(rank);
        PlayAnimation(ToStateName(isPromotion));
    }

    private string ToStateName(bool isPromotion) {
        return isPromotion ? UpAnimation : StayAndDownAnimation;
    }

    private void SetLeagueName(string leagueName) {
        m_LeagueName.text = leagueName;
    }

    private void SetSeasonName(string seasonName) {
        m_SeasonName.text = seasonName;
    }

    private void SetRank(int rank) {
        // Both rank labels get the same number.
        foreach (UILabel label in m_Ranks) {
            label.text = rank.ToString();
        }
    }

    private void PlayAnimation(string stateName) {
        m_Step = Step.Animation;

        m_PlayingStateName = stateName;
        // Plays on layer 0 from normalized time 0, so replaying the same state restarts it.
        m_Animator.Play(m_PlayingStateName, 0, 0);
    }

    private void Update() {
        switch (m_Step) {
            case Step.Init:
                break;

            case Step.Animation:
                // Checked every frame; Finish is entered once, so OnFinishAnimation runs once per
                // play.
                if (IsFinishedAnimation(m_Animator, m_PlayingStateName)) {
                    m_Step = Step.Finish;
                    OnFinishAnimation();
                }
                break;

            case Step.Finish:
                break;
        }
    }
    private bool IsFinishedAnimation(Animator animator, string stateName) {
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        // Both tests are needed: normalizedTime reaches 1 at the end of a play, and the name check
        // stops a previous state that is already at or past 1 from counting as the new one
        // finishing.
        return (1 <= info.normalizedTime) && info.IsName(stateName);

    }
    // アニメーションから呼び出される
    private void NaviEventTrigger() {
        if (m_TriggerCallback != null) {
            m_TriggerCallback();
        }
    }

    private void OnFinishAnimation() {
    }
}
