/*
 * Plays the item-open animation for either a ball or a ticket by showing one of the two objects
 * and playing ItemOpen on topAnim. PlayIdle returns topAnim to Idle, and Init removes any test
 * objects.
 */
using UnityEngine;

/// <summary>
/// UIアニメーション：チャレンジ画面アイテムオープン
/// </summary>
public class UIAnimChallengeItemOpen : UIAnimationScript
{
    public GameObject AfterObj;
    public GameObject ballObj;
    public GameObject ticketObj;
    public Animator topAnim;

    public GameObject[] testObjs;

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
    /// テスト用Objを全部破棄する
    /// </summary>
    private void DeleteTestObjs()
    {
        if (testObjs != null)
        {
            for (int i = 0; i < testObjs.Length; ++i)
            {
                // Entries are set to null after Destroy, so repeated Init calls skip them.
                if (testObjs[i] != null)
                {
                    Destroy(testObjs[i]);
                    testObjs[i] = null;
                }
            }
        }
    }

    public void PlayTicket()
    {
        ballObj.SetActive(false);
        ticketObj.SetActive(true);

        // The same ItemOpen state serves both items; only the visible object differs.
        topAnim.Play("ItemOpen");

    }

    public void PlayBall()
    {
        ballObj.SetActive(true);
        ticketObj.SetActive(false);

        topAnim.Play("ItemOpen");

    }

    public void PlayIdle()
    {
        topAnim.Play("Idle");
    }

    /// <summary>
    /// 各種情報の初期化処理とアニメ開始
    /// </summary>
    public void Init()
    {
        // テストオブジェクトがあったら全削除
        DeleteTestObjs();
    }

    /// <summary>
    /// アニメーション終了
    /// </summary>
    public void OnAnimationEnd()
    {
        // The flag is never reset in this class, so it stays true after the first end.
        _isAnimationEnd = true;
    }


}
