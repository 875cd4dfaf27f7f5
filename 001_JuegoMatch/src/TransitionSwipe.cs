/*
 * Slides scene UI sideways between scenes. StartTransition takes the current scene's UI from
 * SceneManager and slides it 1100 units out at 9400 units per second (about 0.12 s); at the end it
 * hides the UI, restores its position and reports TransitionLoop. SwitchScene records the new UI's
 * rest position and parks it off to the side. FinishInitScene starts sliding the new UI in, and
 * Update snaps it to rest and reports TransitionFinish. Going back reverses the direction.
 */
using UnityEngine;
using Torravan;

/*
 * UIのスワイプ遷移
 */
public class TransitionSwipe : TransitionBase
{
    //--------------------------------------------------------------//
    // スワイプ方向
    private enum SwipeDirection
    {
        ToLeft		= 0,	// 左方向へスワイプ
        ToRight				// 右方向へスワイプ
    }

    // スワイプタイプ
    private enum SwipeMode
    {
        None = 0,		// しない
        SwipeOut = 1,	// 出力のみ
        SwipeIn = 2	// 入力のみ
    }

    //--------------------------------------------------------------//

    const float SWIPE_AMOUNT = 1100.0f;				// NGUI上・スワイプ距離
    const float SWIPE_SPEED = 9400.0f;	// NGUI上・1秒あたりのスワイプ距離
    //

    SwipeMode swipeMode;					// スワイプするか
    SwipeDirection swipeDirection;			// スワイプ方向

    GameObject nowSceneUI = null;			// 現在のシーンのパネル
    GameObject prevUI = null;				// 過去のシーンの登録パネル

    Vector3 prevSceneUIPosition;	// 過去のシーンUIのポジション退避用
    Vector3 nowSceneUIPosition;	// 現在のシーンUIのポジション退避用

    //
    //==============================================================//
    /*
     * メソッド
     */

    public static TransitionSwipe Create(GameObject go)
    {
        TransitionSwipe ts = go.AddComponent<TransitionSwipe>();
        return ts;
    }


    /// <summary>
    /// With no current UI there is nothing to slide out, so this goes straight to the loop, and
    /// swipeDirection keeps its value from the previous transition.
    /// </summary>
    public override void StartTransition(bool isBackToPrevScene)
    {
        // 現在のシーンに登録されているUIを取得
        if (SceneManager.instance != null)
        {
            prevUI = SceneManager.instance.GetNowSceneUI();
        }

        // 画面消去スワイプ準備
        if (prevUI != null)
        {
            prevSceneUIPosition = prevUI.transform.localPosition;
            status = TransitionBase.Status.TransitionOut;
            swipeMode = SwipeMode.SwipeOut;

            // Going back uses ToRight: the old UI leaves to the right, and SwitchScene parks the
            // new one at x = -1100 so it enters from the left.
            swipeDirection = isBackToPrevScene ? SwipeDirection.ToRight : SwipeDirection.ToLeft;
        }
        else
        {
            status = TransitionBase.Status.TransitionLoop;
            swipeMode = SwipeMode.None;
        }

    }
    //
    //==============================================================//
    /*
     * プロセス
     */
    public override void Update()
    {
        // At 60 fps the step is 9400/60 ≈ 156.7 units per frame, made negative when moving left.
        float delta = Time.deltaTime * SWIPE_SPEED;
        if (swipeDirection == SwipeDirection.ToLeft)
        {
            delta *= -1.0f;
        }

        switch (swipeMode)
        {
            case SwipeMode.SwipeOut:
                {
                    float pos = prevUI.transform.localPosition.x + delta;

                    // The end is measured from the saved start position. At 156.7 per frame, 7
                    // frames reach -1096.7 (not yet past -1100) and the 8th reaches -1253.3, which
                    // ends the slide.
                    if (((swipeDirection == SwipeDirection.ToLeft) && pos <= prevSceneUIPosition.x - SWIPE_AMOUNT)
                        || ((swipeDirection == SwipeDirection.ToRight) && pos >= prevSceneUIPosition.x + SWIPE_AMOUNT))
                    {
                        // 破棄せずに非表示
                        prevUI.SetActive(false);
                        // The position is restored after hiding, so the UI is back in place if it
                        // is shown again.
                        prevUI.transform.localPosition = prevSceneUIPosition;

                        swipeMode = SwipeMode.None;
                        status = TransitionBase.Status.TransitionLoop;
                    }
                    else
                    {
                        prevUI.transform.localPosition = new Vector3(pos, prevSceneUIPosition.y, prevSceneUIPosition.z);
                    }
                }
                break;

            case SwipeMode.SwipeIn:
                {
                    // Until SwitchScene supplies the new UI, this mode waits with the status still
                    // at TransitionIn.
                    if (nowSceneUI != null)
                    {
                        float pos = nowSceneUI.transform.localPosition.x + delta;

                        // An overshoot past the rest position snaps the UI exactly to rest.
                        if (((swipeDirection == SwipeDirection.ToLeft) && (pos <= nowSceneUIPosition.x))
                            || ((swipeDirection == SwipeDirection.ToRight) && (pos >= nowSceneUIPosition.x)))
                        {
                            nowSceneUI.transform.localPosition = nowSceneUIPosition;
                            status = TransitionBase.Status.TransitionFinish;

                            swipeMode = SwipeMode.None;
                            nowSceneUI = null;
                        }
                        else
                        {
                            nowSceneUI.transform.localPosition = new Vector3(pos, nowSceneUIPosition.y, nowSceneUIPosition.z);
                        }
                    }
                }
                break;

            case SwipeMode.None:
                break;
        }
    }

    // 遷移先のシーン初期化完了
    public override void FinishInitScene()
    {
        // Without a new UI there is nothing to slide in, so the transition finishes at once.
        if (nowSceneUI != null)
        {
            status = TransitionBase.Status.TransitionIn;
            swipeMode = SwipeMode.SwipeIn;
        }
        else
        {
            status = TransitionBase.Status.TransitionFinish;
            swipeMode = SwipeMode.None;
        }
    }

    // スワイプ開始位置を合わせる
    public override void SwitchScene(GameObject nowSceneUI)
    {
        this.nowSceneUI = nowSceneUI;
        nowSceneUIPosition = nowSceneUI.transform.localPosition;

        // The parking spot is an absolute x of ±1100, not an offset from the rest position, so the
        // slide-in distance equals 1100 only when rest x is 0.
        float pos = TransitionSwipe.SWIPE_AMOUNT;
        if (swipeDirection == SwipeDirection.ToRight)
        {
            pos *= -1.0f;
        }
        nowSceneUI.transform.localPosition = new Vector3(pos, nowSceneUI.transform.localPosition.y, nowSceneUI.transform.localPosition.z);

        // The mode is set to None so the new UI stays parked off-screen until FinishInitScene
        // starts the slide-in.
        swipeMode = SwipeMode.None;
    }
}
