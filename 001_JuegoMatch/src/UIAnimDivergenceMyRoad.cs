/*
 * Shows the road map point either at the start or at the end of RoadMapPoint, and flags when
 * OnEndAnimation runs.
 */
using UnityEngine;

/// <summary>
/// 筋書のない魔法（ダイバージェンス演出
/// 冒険ポイント獲得後のアニメーション演出
/// </summary>
public class UIAnimDivergenceMyRoad : MonoBehaviour
{
    public Animator animator;

    public GameObject pointObj;

    private bool _isEndAnimation = false;
    public bool IsEndAnimation
    {
        get
        {
            return _isEndAnimation;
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
    public void OnEndAnimation()
    {
        _isEndAnimation = true;
    }

    /// <summary>
    /// 進行できる状態へアニメーション再生
    /// </summary>
    public void PlayGo()
    {
        _isEndAnimation = false;

        animator.Play("RoadMapPoint", 0, 0);
        // Update(0) applies the new state's pose in this frame without advancing time.
        animator.Update(0);
    }

    /// <summary>
    /// 進行できない状態へアニメーション再生
    /// </summary>
    public void PlayEnd()
    {
        _isEndAnimation = false;

        // Normalized time 1 jumps to the end of the same state and shows its final pose.
        animator.Play("RoadMapPoint", 0, 1);
        animator.Update(0);

    }
}
