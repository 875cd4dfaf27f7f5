/*
 * Plays one of three outcome states, UnLock, Achieve or Fail, from the start. It also exposes
 * whether OnShowTapButton has run since that start, and sets the player image.
 */
using UnityEngine;

/// <summary>
/// UIアニメーション：筋書のない魔法
/// 次の道へのアンロック演出
/// </summary>
public class UIAnimDivergenceUnlock : MonoBehaviour
{
    public Animator animator; // アニメーション

    public UILabel nowRouteLabel;      // 現在の道名
    public UILabel resultLabel;        // 結果
    public UILabel[] unlockRouteLabels; // 現在解放されている道名
    public UITexture playerImage; // プレイヤー画像
    public GameObject buttonObj;  // ボタン

    private bool _isShowTapButton = false;
    public bool IsShowTapButton
    {
        get { return _isShowTapButton; }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnShowTapButton()
    {
        // Each Play method clears this flag before starting its state, so a poll reflects only the
        // current run.
        _isShowTapButton = true;

    }

    /// <summary>
    /// 道解放アニメ
    /// </summary>
    public void PlayUnlock()
    {
        _isShowTapButton = false;

        // Layer 0 from time 0 restarts the state even if it is already playing.
        animator.Play("UnLock", 0, 0);
    }

    /// <summary>
    /// クリアアニメ
    /// </summary>
    public void PlayClear()
    {
        _isShowTapButton = false;

        animator.Play("Achieve", 0, 0);
    }

    /// <summary>
    /// 失敗アニメ
    /// </summary>
    public void PlayFailed()
    {
        _isShowTapButton = false;

        animator.Play("Fail", 0, 0);
    }

    /// <summary>
    /// プレイヤーイメージをセットする
    /// </summary>
    /// <param name="texture"></param>
    public void SetPlayerImage(Texture2D texture)
    {
        // A missing playerImage makes this call do nothing.
        if (playerImage != null)
        {
            playerImage.mainTexture = texture;
        }
    }
}
