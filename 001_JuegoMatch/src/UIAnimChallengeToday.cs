/*
 * Plays TodayAnimation and exposes a flag that OnAnimationEnd sets.
 */
using UnityEngine;

/// <summary>
/// UIアニメーション：チャレンジ 今日の運勢
/// </summary>
public class UIAnimChallengeToday : MonoBehaviour
{
    public Animator animationController; // アニメーションコントローラー
    public UILabel uiLabel;

    private bool _isAnimationEnd = false;
    public bool IsAnimationEnd
    {
        get
        {
            return _isAnimationEnd;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// アニメーション終了
    /// </summary>
    public void OnAnimationEnd()
    {
        // Never reset in this class, so it stays true after the first end.
        _isAnimationEnd = true;
    }

    public void Play()
    {
        // Nothing plays when no controller is assigned.
        if (animationController != null)
        {
            animationController.Play("TodayAnimation");
        }
    }
}
