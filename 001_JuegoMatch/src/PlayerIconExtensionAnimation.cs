/*
 * Shows a level-up badge and a kadai badge on a player icon. Create configures the component
 * already on the object and hides it. PlayAnimation shows the object only if there is something to
 * play. A coroutine then plays each intro state to its end, level-up first, and afterwards
 * alternates the loop states forever, holding each for m_AnimationWaitTime. Only one of the two
 * child animators is active at a time.
 */
using System.Collections;
using UnityEngine;

public class PlayerIconExtensionAnimation : MonoBehaviour
{
    [SerializeField] private Animator m_LevelUp = null;
    [SerializeField] private Animator m_Kadai = null;
    [SerializeField] private float m_AnimationWaitTime = 0f;

    private bool m_IsLevelUp = false;
    private KadaiProgressType m_KadaiType = KadaiProgressType.None;

    private Animator m_PlayingAnimator = null;
    private string m_PlayingStateName = string.Empty;

    private const string IdleAnimation = "Idle";
    private const string LevelUpAnimation = "LevelUp";
    private const string LevelUpLoopAnimation = "LevelUpLoop";
    private const string KadaiNewAnimation = "KadaiNew";
    private const string KadaiNewLoopAnimation = "KadaiNewLoop";
    private const string KadaiUpAnimation = "KadaiUp";
    private const string KadaiUpLoopAnimation = "KadaiUpLoop";
    private const string KadaiMasterAnimation = "KadaiMaster";
    private const string KadaiMasterLoopAnimation = "KadaiMasterLoop";

    /// <summary>
    /// The component must already be on go, since it is fetched, not added.
    /// </summary>
    public static PlayerIconExtensionAnimation Create(GameObject go, bool isLevelUp, KadaiProgressType kadaiType)
    {
        var component = go.GetComponent<PlayerIconExtensionAnimation>();
        component.Init(isLevelUp, kadaiType);
        return component;
    }

    private void Init(bool isLevelUp, KadaiProgressType kadaiType)
    {
        m_IsLevelUp = isLevelUp;
        m_KadaiType = kadaiType;

        // Hidden until PlayAnimation.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Editor reset that looks up children named LevelUp and Kadai and sets a two-second hold.
    /// </summary>
    void Reset()
    {
        var trans = transform;
        var levelUp = trans.FindChild(LevelUpAnimation);
        m_LevelUp = levelUp.GetComponent<Animator>();

        var kadai = trans.FindChild("Kadai");
        m_Kadai = kadai.GetComponent<Animator>();

        m_AnimationWaitTime = 2f;
    }

    public void PlayAnimation()
    {
        // With no level-up and a kadai type of None, nothing is shown and no coroutine starts.
        if (m_IsLevelUp || m_KadaiType != KadaiProgressType.None)
        {
            gameObject.SetActive(true);
            StartCoroutine(PlayAnimationCoroutine());
        }
    }

    private IEnumerator PlayAnimationCoroutine()
    {
        if (m_IsLevelUp)
        {
            PlayLevelUpAnimation(false);
            // Waits on m_PlayingStateName, which the call above has just set.
            yield return StartCoroutine(WaitForAnimation(m_LevelUp, m_PlayingStateName));
        }

        if (m_KadaiType != KadaiProgressType.None)
        {
            PlayKadaiAnimation(false);
            yield return StartCoroutine(WaitForAnimation(m_Kadai, m_PlayingStateName));
        }

        // Runs until the object is disabled or destroyed, either of which stops its coroutines.
        // With both badges, each loop state holds in turn, for example 2 s of level-up and then 2
        // s of kadai.
        while (true)
        {
            if (m_IsLevelUp)
            {
                PlayLevelUpAnimation(true);
                yield return new WaitForSeconds(m_AnimationWaitTime);
            }
            if (m_KadaiType != KadaiProgressType.None)
            {
                PlayKadaiAnimation(true);
                yield return new WaitForSeconds(m_AnimationWaitTime);
            }
        }
    }

    /// <summary>
    /// Activating one animator's object deactivates the other.
    /// </summary>
    private void SetActiveAnimation(bool isLevelUp)
    {
        m_LevelUp.gameObject.SetActive(isLevelUp);
        m_Kadai.gameObject.SetActive(!isLevelUp);
    }

    private void PlayLevelUpAnimation(bool isLoop)
    {
        SetActiveAnimation(true);
        var stateName = !isLoop ? LevelUpAnimation : LevelUpLoopAnimation;
        m_PlayingStateName = stateName;
        // Layer 0 from time 0 restarts the state even if it is already playing.
        m_LevelUp.Play(stateName, 0, 0f);
    }

    private void PlayKadaiAnimation(bool isLoop)
    {
        SetActiveAnimation(false);
        string stateName = null;
        switch (m_KadaiType)
        {
            case KadaiProgressType.New:
                stateName = !isLoop ? KadaiNewAnimation : KadaiNewLoopAnimation;
                break;
            case KadaiProgressType.Learning:
                stateName = !isLoop ? KadaiUpAnimation : KadaiUpLoopAnimation;
                break;
            case KadaiProgressType.Master:
                stateName = !isLoop ? KadaiMasterAnimation : KadaiMasterLoopAnimation;
                break;
            default:
                break;
        }
        // A type other than New, Learning or Master plays nothing and leaves m_PlayingStateName as
        // it was.
        if (stateName != null)
        {
            m_PlayingStateName = stateName;
            m_Kadai.Play(stateName, 0, 0f);
        }
    }

    private IEnumerator WaitForAnimation(Animator animator, string stateName)
    {
        while (!IsFinishedAnimation(animator, stateName))
        {
            yield return null;
        }
    }

    private bool IsFinishedAnimation(Animator animator, string stateName)
    {
        var animatorState = animator.GetCurrentAnimatorStateInfo(0);
        // The IsName check keeps a finished previous state from counting before the animator has
        // switched to the requested one.
        return 1f <= animatorState.normalizedTime && animatorState.IsName(stateName);
    }
}
