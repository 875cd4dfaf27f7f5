/*
 * Plays the division gauge icon effect from its first frame and stores a callback for
 * OnEndAnimation to invoke. Update(0) applies the new state in the same frame rather than on the
 * next Animator update.
 */
using System;
using UnityEngine;

public class UIAdventureDivisionBox : MonoBehaviour
{
    public Animator animator;
    public Action endAnimCallback;

    /// <summary>
    /// アニメーション終了時コールバック.
    /// </summary>
    public void OnEndAnimation()
    {
        if (this.endAnimCallback != null)
        {
            this.endAnimCallback();
        }
    }

    /// <summary>
    /// アニメーション再生.
    /// </summary>
    /// <param name="callback">再生後コールバック</param>
    public void Play(Action callback)
    {
        this.endAnimCallback = callback;
        this.animator.Play("DivisionGaugeIconEffect", 0, 0);
        this.animator.Update(0);
    }
}
