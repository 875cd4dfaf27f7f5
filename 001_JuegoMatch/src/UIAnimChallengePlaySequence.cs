/*
 * Drives a multi-step result animation through animator bools and states. PlayAnim1 or PlayAnim
 * picks one of four result bools before playing StartSequence. PlayAnim2 shows points, PlayAnim3
 * opens the kadai gauge, and PlayAnimClose closes either the gauge or the window. The On methods
 * set public flags that callers can poll to follow progress.
 */
using UnityEngine;

/// <summary>
/// UIアニメーション：チャレンジ画面プレイシーケンス
/// </summary>
public class UIAnimChallengePlaySequence : UIAnimationScript
{
    /// <summary>
    /// Each value maps to exactly one animator bool: isNice, isGood, isGreat or isExcellent.
    /// </summary>
    public enum PlayResult
    {
        Nice = 0, // ナイス
        Good,     // グッド
        Great,    // グレイト 
        Excellent,  // エクセレント
    }

    public Animator animationController; // アニメーションコントローラー
    public UISlider uiSliderKadaiGauge;  // 課題ゲージ
    public GameObject kadaiIconObj;      // 課題アイコン
    public UILabel uiLabelKadaiXp;       // 課題：練習点
    public UILabel uiLabelKadaiName;     // 課題名
    public GameObject playerIconObj;     // プレイヤーアイコン
    public UILabel uiLabelKadaiDiscription; // 課題説明
    public UILabel uiLabelXp;            // 練習点

    public GameObject[] testObjs;        // テスト用
    public UISprite abilityIconSpr;      // ステータスタイトルのアイコン
    public UILabel levelUpLabel;         // レベルアップ！！のラベル

    /// <summary>
    /// These flags only ever go from false to true in this class; none is reset, so each stays true
    /// after it is first set.
    /// </summary>
    private bool _isXpPointAnimationStart = false;
    public bool IsXpPointAnimationStart
    {
        get
        {
            return _isXpPointAnimationStart;
        }
    }
    private bool _isGaugeAnimationPlay = false;
    public bool IsGaugeAnimationPlay
    {
        get
        {
            return _isGaugeAnimationPlay;
        }
    }
    private bool _isAchievedKadai = false;
    public bool IsAchievedKadai
    {
        get
        {
            return _isAchievedKadai;
        }
    }
    private bool _isGaugeAnimationStart = false;
    public bool IsGaugeAnimationStart
    {
        get
        {
            return _isGaugeAnimationStart;
        }
    }
    private bool _isAnimationKadaiEnd = false;
    public bool IsAnimationKadaiEnd
    {
        get
        {
            return _isAnimationKadaiEnd;
        }
    }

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
    /// Animation：終了
    /// </summary>
    public void OnAnimationEnd()
    {
        _isAnimationEnd = true;
    }
    /// <summary>
    /// Animation：終了（事案なし
    /// </summary>
    public void OnAnimationFinish()
    {
        // Sets the same flag as OnAnimationEnd, so either one marks the end.
        _isAnimationEnd = true;
    }
    /// <summary>
    /// Animation：課題終了時
    /// </summary>
    public void OnAnimationKadaiFinish()
    {
        _isAnimationKadaiEnd = true;
    }
    /// <summary>
    /// Animation：課題ゲージ開始時
    /// </summary>
    public void OnGaugeAnimationStart()
    {
        _isGaugeAnimationStart = true;
    }
    /// <summary>
    /// Animation：課題ゲージ終了時
    /// </summary>
    public void OnGaugeAnimationEnd()
    {
    }
    /// <summary>
    /// Animation：練習点開始時
    /// </summary>
    public void OnXpPointAnimationStart()
    {
        _isXpPointAnimationStart = true;
    }
    /// <summary>
    /// Animation：課題ゲージ更新中
    /// </summary>
    public void OnGaugeAnimationPlay()
    {
        _isGaugeAnimationPlay = true;
    }
    /// <summary>
    /// Animation：課題達成
    /// </summary>
    public void OnAchievedKadai()
    {
        _isAchievedKadai = true;
    }
    /// <summary>
    /// 課題チェンジフラグをセット
    /// </summary>
    /// <param name="isMaster"></param>
    private void SetKadaiMaster(bool isMaster)
    {
        // isMaster and closeWindow always take the same value.
        animationController.SetBool("isMaster", isMaster);
        animationController.SetBool("closeWindow", isMaster);
    }
    /// <summary>
    /// 判定フラグ初期化
    /// </summary>
    private void InitAnimationFlag()
    {
        // Clearing all four first means at most one is true after PlayAnim1 or PlayAnim.
        animationController.SetBool("isNice", false);
        animationController.SetBool("isGood", false);
        animationController.SetBool("isGreat", false);
        animationController.SetBool("isExcellent", false);
    }

    /// <summary>
    /// Idleアニメーション：初期状態
    /// </summary>
    public void PlayIdle()
    {
        // 各フラグを初期化
        InitAnimationFlag();

        // Only the result bools are cleared; the master bools keep their last values.
        animationController.Play("Idle");
    }
    /// <summary>
    /// Animation1：判定と演出
    /// </summary>
    /// <param name="result"></param>
    public void PlayAnim1(UIAnimChallengePlaySequence.PlayResult result)
    {
        // 各フラグを初期化
        InitAnimationFlag();

        // An undefined value, such as a cast 4, returns at default: the flags stay cleared and
        // StartSequence does not play.
        switch (result)
        {
            case UIAnimChallengePlaySequence.PlayResult.Nice:
                animationController.SetBool("isNice", true);
                break;
            case UIAnimChallengePlaySequence.PlayResult.Good:
                animationController.SetBool("isGood", true);
                break;
            case UIAnimChallengePlaySequence.PlayResult.Great:
                animationController.SetBool("isGreat", true);
                break;
            case UIAnimChallengePlaySequence.PlayResult.Excellent:
                animationController.SetBool("isExcellent", true);
                break;
            default:
                return;
        }

        animationController.Play("StartSequence");
    }
    /// <summary>
    /// Animation2：練習点ポイント演出
    /// </summary>
    public void PlayAnim2()
    {
        animationController.Play("ShowPoint");
    }
    /// <summary>
    /// Animation3：課題の演出
    /// </summary>
    public void PlayAnim3(bool isMaster)
    {
        // The master bools are set before the gauge state starts, so they already hold this call's
        // value when it plays.
        SetKadaiMaster(isMaster);
        animationController.Play("KadaiGaugeOpen");
    }
    /// <summary>
    /// AnimationClose：課題達成演出
    /// </summary>
    public void PlayAnimClose(bool isMaster)
    {
        // The names must match the animator's state names exactly; true plays the window close,
        // false the gauge close.
        string playAnim = isMaster ? "KadaiWindownClose" : "KadaiGaugeClose";
        animationController.Play(playAnim);
    }

    /// <summary>
    /// 良し悪し演出：
    /// StartSequence（結果＋開始
    /// </summary>
    /// <param name="result"></param>
    /// <param name="isMaster"></param>
    public void PlayAnim(UIAnimChallengePlaySequence.PlayResult result, bool isMaster)
    {
        // 各フラグを初期化
        InitAnimationFlag();
        // Same as PlayAnim1 plus the master bools; PlayAnim1 leaves isMaster and closeWindow at
        // their previous values.
        SetKadaiMaster(isMaster);

        switch (result)
        {
            case UIAnimChallengePlaySequence.PlayResult.Nice:
                animationController.SetBool("isNice", true);
                break;
            case UIAnimChallengePlaySequence.PlayResult.Good:
                animationController.SetBool("isGood", true);
                break;
            case UIAnimChallengePlaySequence.PlayResult.Great:
                animationController.SetBool("isGreat", true);
                break;
            case UIAnimChallengePlaySequence.PlayResult.Excellent:
                animationController.SetBool("isExcellent", true);
                break;
            default:
                return;
        }

        animationController.Play("StartSequence");
    }

    /// <summary>
    /// 各種初期化＋アニメ開始
    /// </summary>
    public void Init()
    {
        // テストオブジェクトがあったら全削除
        DeleteTestObjs();
    }
    /// <summary>
    /// テストオブジェクトの削除
    /// </summary>
    private void DeleteTestObjs()
    {
        if (testObjs != null)
        {
            for (int i = 0; i < testObjs.Length; ++i)
            {
                // Entries are set to null after Destroy, so a second Init skips them.
                if (testObjs[i] != null)
                {
                    Destroy(testObjs[i]);
                    testObjs[i] = null;
                }
            }
        }
    }
}
