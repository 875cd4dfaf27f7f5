/*
 * Plays the TrainingEffect state, sets a polled flag when OnAnimationChangeParam runs, and
 * deactivates the object when OnAnimationEndToDisable runs.
 */
using UnityEngine;

/// <summary>
/// アニメーション：チャレンジ トレーニングでパラメータ上昇の演出
/// </summary>
public class UIAnimChallengeTrainingParam : MonoBehaviour
{
    public Animator animCtrl;

    // アニメーション：ゲージが溜まったタイミング（切り替え可能タイミング）
    private bool _isAnimationChangeParam = false;
    /// <summary>
    /// アニメーション：ゲージが溜まったタイミング（切り替え可能タイミング）
    /// </summary>
    public bool IsAnimationChangeParam
    {
        get
        {
            return _isAnimationChangeParam;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// アニメーション：ゲージが溜まったタイミング（切り替え可能タイミング）
    /// </summary>
    public void OnAnimationChangeParam()
    {
        _isAnimationChangeParam = true;
    }

    /// <summary>
    /// アニメーションイベント：終了時
    /// </summary>
    public void OnAnimationEndToDisable()
    {
        // Deactivates the whole object, not only the animator.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開始
    /// </summary>
    public void PlayOpen()
    {
        // Cleared before restarting from time 0, so a poll reflects only this run.
        _isAnimationChangeParam = false;
        animCtrl.Play("TrainingEffect", 0, 0);
    }
}
