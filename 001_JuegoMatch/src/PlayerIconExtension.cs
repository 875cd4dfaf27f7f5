/*
 * Plays a level-up badge and a kadai badge in turn on a player icon. StartAnimation stores the two
 * choices and Start reads them, so StartAnimation must run before Unity calls Start.
 * WaitForAnimation waits for each clip to finish and holds it, then PlayNextAnimation switches
 * animators. When both apply, the kadai clip and the level-up Idle state take turns until
 * StopAnimation is called.
 */
using UnityEngine;
using System.Collections;

public class PlayerIconExtension : MonoBehaviour
{
    // アニメーション表示時間
    private const float ANIMATION_VIEW_TIME = 2.0f;

    public Animator LevelUp;
    public Animator Kadai;

    // レベルアップするかどうか
    private bool isLevelUp;

    // 課題アニメーション
    private KadaiAnimationType kadaiAnimation;

    // 現在のアニメーション
    private Animator currentAnimator;

    public enum KadaiAnimationType
    {
        None,
        New,
        Up,
        Master,
    }
    public void StartAnimation(bool isLevelUp, KadaiAnimationType kadaiAnimation)
    {
        this.isLevelUp = isLevelUp;
        this.kadaiAnimation = kadaiAnimation;
    }

    /// <summary>
    /// Level-up plays first when it applies; otherwise the kadai clip plays once, because the
    /// level-up step that would follow returns early.
    /// </summary>
    public void Start()
    {
        if (isLevelUp)
        {
            PlayLevelUpAnimation("LevelUp");
        }
        else
        {
            PlayKadaiAnimation();
        }
    }

    /// <summary>
    /// Returning here when there is no level-up is what ends the chain after a kadai clip.
    /// </summary>
    private void PlayLevelUpAnimation(string animationName)
    {
        if (!isLevelUp)
        {
            return;
        }

        Kadai.gameObject.SetActive(false);
        LevelUp.gameObject.SetActive(true);

        LevelUp.Play(animationName);
        currentAnimator = LevelUp;

        StartCoroutine(WaitForAnimation());
    }

    /// <summary>
    /// None ends the chain here, so after a level-up clip with no kadai the level-up badge stays on
    /// its last state.
    /// </summary>
    private void PlayKadaiAnimation()
    {
        if (kadaiAnimation == KadaiAnimationType.None)
        {
            return;
        }

        LevelUp.gameObject.SetActive(false);
        Kadai.gameObject.SetActive(true);

        currentAnimator = Kadai;

        switch (kadaiAnimation)
        {
            case KadaiAnimationType.New:
                Kadai.Play("KadaiNew");
                break;
            case KadaiAnimationType.Up:
                Kadai.Play("KadaiUp");
                break;
            case KadaiAnimationType.Master:
                Kadai.Play("KadaiMaster");
                break;
            default:
                break;
        }

        StartCoroutine(WaitForAnimation());
    }

    /// <summary>
    /// Alternates between the two animators; each play method starts its own WaitForAnimation,
    /// which keeps the cycle going.
    /// </summary>
    private void PlayNextAnimation()
    {
        if (currentAnimator == LevelUp)
        {
            PlayKadaiAnimation();
        }
        else if (currentAnimator == Kadai)
        {
            PlayLevelUpAnimation("Idle");
        }
    }

    private IEnumerator WaitForAnimation()
    {
        // Waits on layer 0 until normalizedTime reaches 1 (one full play of the clip), then holds the
        // badge for ANIMATION_VIEW_TIME seconds before switching.
        while (currentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }

        yield return new WaitForSeconds(ANIMATION_VIEW_TIME);

        PlayNextAnimation();
    }

    /// <summary>
    /// 静止画状態に戻す
    /// </summary>
    public void StopAnimation()
    {
        // Stopping coroutines first keeps a pending WaitForAnimation from switching badges after
        // both animators are put back to Idle; which badge is active stays unchanged.
        StopAllCoroutines();
        LevelUp.Play("Idle");
        Kadai.Play("Idle");
    }
}
