/*
 * Renders one entry of the divergence list as a difficulty plate or a league plate, depending on
 * DivergenceProxy.listMode at Setup time. Setup fills the texts, shows up to two unlock
 * conditions, fetches a time window, decides whether the plate is open, closed or exhausted, and
 * loads the banner. Update then does two jobs. It plays the unlock animation once FinishedFadeIn
 * requests it, and while a time window exists it opens or closes the plate as the window changes.
 * The fields unlocked, timeDuration, waitUnlockAnim and setuped carry state from Setup into
 * Update.
 */
using FOX3api;
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class WidgetDivergenceListPlate : MonoBehaviour {
    /// <summary>
    /// Caps the displayed conditions at two, even if the config or the conditionObjs array holds
    /// more.
    /// </summary>
    private const Int32 MAX_COND_NUM = 2;

    [SerializeField] private UILabel      titleLabel;
    [SerializeField] private UILabel      subTitleLabel;
    [SerializeField] private UILabel      descriptionLabel;
    [SerializeField] private UILabel[]    conditionLabels;
    [SerializeField] private GameObject[] conditionObjs;
    [SerializeField] private GameObject   buttonObj;
    [SerializeField] private GameObject   noneOpenObj;
    [SerializeField] private GameObject   overObj;
    [SerializeField] private GameObject   difficultyPanelObj;
    [SerializeField] private GameObject   leaguePanelObj;
    [SerializeField] private UITexture    difficultyTexture;
    [SerializeField] private UITexture    leagueTexture;
    [SerializeField] private GameObject   conditionTopObj;
    [SerializeField] private GameObject   newObj;
    [SerializeField] private UILabel      remainCountLabel;
    [SerializeField] private UILabel      roadRankLabel;
    [SerializeField] private UnityEngine.GameObject subTextObj;

    private Options                      options;
    private ConfigDivergenceDifficulty   difficultyConfig;
    private ConfigDivergenceLeague       leagueConfig;

    /// <summary>
    /// Set by FinishedFadeIn and consumed in a single Update frame.
    /// </summary>
    private Boolean requestUnlocked = false;
    /// <summary>
    /// Keeps Update's time-window check off until Setup has run.
    /// </summary>
    private Boolean setuped         = false;
    /// <summary>
    /// Holds the open state the plate last displayed, so Update reacts only to changes.
    /// SetupLeagues keeps its state in a local and leaves this field as it was.
    /// </summary>
    private Boolean unlocked        = false;
    private Int32   remainNum       = 0;

    private SimpleSpriteButton               button;
    private DivergenceProxy.TimeDuration     timeDuration;
    /// <summary>
    /// While true, the time-window check in Update is suspended so it cannot open the plate before
    /// the unlock animation plays.
    /// </summary>
    private Boolean                          waitUnlockAnim          = false;

    public class Options {
        public Int32                          id;
        public DivergenceMatchLeagueConfig    leagueMatchConfig;
        public DivergenceMatchDifficultyConfig difficultyMatchConfig;
        public SimpleButtonBase.buttonCallBack   callbackFunc;
        public System.Object                   callbackParam;
        public Boolean                        nowUnlocked;
    }

    // 初期化
    public void Setup(Options options ) {
        this.options = options;

        // アンロック演出中フラグ
        waitUnlockAnim = false;

        // Any other list mode fills nothing, yet setuped is still set.
        switch ( DivergenceProxy.instance.listMode ) {
        // 苦手ランク別
        case DivergenceProxy.ListMode.Difficulty:
            this.SetupDifficulty();
            break;
        // リーグ別
        case DivergenceProxy.ListMode.Leagues:
            this.SetupLeagues();
            break;
        }

        // 初期化完了
        setuped = true;
    }

    // 初期化 苦手ランク別
    private void SetupDifficulty() {
        difficultyConfig = options.difficultyMatchConfig.difficulty;

        // プレート出しわけ
        leaguePanelObj.SetActive( false );
        difficultyPanelObj.SetActive( true );
        difficultyTexture.mainTexture = BundleResource.Load<Texture2D>("Init/SingleFiles/DivergenceDifficultyPanel/640x132/0.png");

        // テキスト類
        SetTitleText( titleLabel   , difficultyConfig.titleText  , difficultyConfig.titleFontSize   );

        // For widget type 1, the subtitle text goes into roadRankLabel and subTextObj is hidden.
        // Every other type shows the subtitle and hides roadRankLabel.
        switch(difficultyConfig.widgetType) {
            default:
                SetTitleText( subTitleLabel, difficultyConfig.subtitleText, difficultyConfig.subtitleFontSize );
				roadRankLabel.gameObject.SetActive( false );
                break;
            // サブテキストが幹タゴナルの時
            case 1:
                // 残り挑戦回数を隠す
                subTextObj.SetActive( false );
                // サブテキストの項目に入ってる文章をロードタイトルとして表示（仕様変更のため）
                roadRankLabel.text = difficultyConfig.subtitleText;
                break;
        }

        SetTitleText( descriptionLabel, difficultyConfig.detailsText, difficultyConfig.detailsFontSize );

        // 残り挑戦回数
        remainNum = 0;
        // A negative count hides the label. For example, 3 shows the localized text with "3",
        // while -1 shows nothing.
        remainNum = DivergenceProxy.instance.GetRemainCountFromDifficultyId( options.id );
        
            if(remainNum >= 0) {
                remainCountLabel.text = LocalizationProxy.instance.GetKey("Divergence.List.Difficulty.RemainCount", new string[]{ remainNum.ToString() });
                remainCountLabel.gameObject.SetActive( true );
            } else {
                remainCountLabel.gameObject.SetActive( false );
            }

        this.ProcCondition(options.difficultyMatchConfig.unlockConditions
                            , options.difficultyMatchConfig.utcTimeConditions );

        // アンロック状況
        unlocked = DivergenceProxy.instance.IsUnlockedDifficulty( options.id );

        // Zero remaining attempts forces the plate closed even when the difficulty is unlocked.
        if(remainNum == 0) unlocked = false;

        if( unlocked ) {
            // A fresh unlock starts closed so Update can play the unlock animation after
            // FinishedFadeIn.
            if(options.nowUnlocked) {
                // アンロック演出前
                noneOpenObj.SetActive(true);
                conditionTopObj.SetActive(true);
            } else {
                if( options.callbackFunc != null ) {
                    // 開放済み
                    button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( buttonObj, OnClickButton );
                }
                noneOpenObj.SetActive(false);
                conditionTopObj.SetActive(false);
            }
        } else if(remainNum == 0) {
            // Exhausted plates show the over overlay and leave noneOpenObj untouched.
            overObj.SetActive(true);
            // Exhausted plates stay closed regardless of the time window.
            timeDuration = null;
        } else {
            noneOpenObj.SetActive(true);
            conditionTopObj.SetActive(true);
        }

        SetupBanner(options.difficultyMatchConfig.banner, difficultyPanelObj);
    }

    /// <summary>
    /// Puts a pooled texture on the panel's own UITexture, so the panel object must carry that
    /// component.
    /// </summary>
    void SetupBanner( string banner, GameObject go) {
        DebugUtils.Log( "SetupBanner:" + banner, DebugUtils.Hockey.SEND_NEVER );
        Texture2D tex = ImagePool.instance.GetTexture( banner, true );
        UITexture uiTexture = go.GetComponent<UITexture>();
        uiTexture.mainTexture = tex;
    }

    // 初期化 リーグ別
    private void SetupLeagues() {
        leagueConfig = options.leagueMatchConfig.league;

        // 残り挑戦回数
        remainCountLabel.gameObject.SetActive( false );

        // プレート出しわけ
        difficultyPanelObj.SetActive(false);
        leaguePanelObj.SetActive(true);
        leagueTexture.mainTexture = BundleResource.Load<Texture2D>("Init/SingleFiles/DivergenceLeaguesPanel/640x132/0.png");

        // テキストs
        this.SetTitleText( titleLabel   , leagueConfig.titleText  , leagueConfig.titleFontSize   );

        switch(leagueConfig.widgetType) {
            default:
                this.SetTitleText( subTitleLabel, leagueConfig.subtitleText, leagueConfig.subtitleFontSize );
                roadRankLabel.gameObject.SetActive( false );
                break;
            // サブテキストが幹タゴナルの時
            case 1:
                // 残り挑戦回数を隠す
                subTextObj.SetActive( false );
                // サブテキストの項目に入ってる文章をロードタイトルとして表示（仕様変更のため）
                roadRankLabel.text = leagueConfig.subtitleText;
                break;
        }
        this.SetTitleText( descriptionLabel, leagueConfig.detailsText, leagueConfig.detailsFontSize );

        this.ProcCondition(options.leagueMatchConfig.unlockConditions
                            , options.leagueMatchConfig.utcTimeConditions );

        // アンロック状況
        Boolean opened = DivergenceProxy.instance.IsUnlockedLeague( options.id );
        if( opened ) {
            if(options.nowUnlocked) {
                // Holds off the time-window check until the unlock animation has run.
                waitUnlockAnim = true;
                // アンロック演出前
                noneOpenObj.SetActive(true);
                conditionTopObj.SetActive(true);
            } else {
                if( options.callbackFunc != null ) {
                    // 開放済み
                    button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( buttonObj, OnClickButton );
                }
                noneOpenObj.SetActive(false);
                conditionTopObj.SetActive(false);
            }
        } else {
            // 未開放
            noneOpenObj.SetActive(true);
            conditionTopObj.SetActive(true);
        }

        SetupBanner(options.leagueMatchConfig.banner, leaguePanelObj);
    }

    /// <summary>
    /// Wraps the text, then applies the size string. If the helper reports a size below 5 (for
    /// example 0 for an unreadable string), the label's previous size is restored.
    /// </summary>
    private void SetTitleText( UILabel uiLabel, String text, String size ) {
        uiLabel.SetLineEndWrapText( text );
        Int32 baseFontSize = uiLabel.fontSize;
        Int32 fontSize = CommonUtils.SetUILabelFontSizeFromString( uiLabel, size );
        if(fontSize < 5) uiLabel.fontSize = baseFontSize;
    }

    // 解放条件を調査
    private void ProcCondition( List<ConfigDivergenceCondition>     unlockConditions
                              , Dictionary<ConfigDivergenceConditionType, String> utcTimeConditions ) {

        // Fetched before the empty-list early return, so time-based toggling in Update depends
        // only on what GetTimeData returns.
        timeDuration = DivergenceProxy.instance.GetTimeData( unlockConditions, utcTimeConditions );

        // 条件なし
        if( unlockConditions == null || unlockConditions.Count <= 0 ) {
            for(Int32 i = 0; i < conditionObjs.Length; ++i) {
                conditionObjs[i].SetActive(false);
            }
            conditionTopObj.SetActive(false);
            return;
        }

        conditionTopObj.SetActive(true);
        // 有効条件表示
        for(Int32 index = 0; index < MAX_COND_NUM; ++index) {
            // Stops at the end of conditionObjs, so a shorter array simply shows fewer conditions.
            if( index >= conditionObjs.Length ) {
                return;
            }
            // Slots beyond the config's condition count are hidden. For example, one condition
            // shows slot 0 and hides slot 1.
            if(index >= unlockConditions.Count) {
                conditionObjs[index].SetActive(false);
                continue;
            }
            conditionObjs[index].SetActive(true);
            conditionLabels[index].text = unlockConditions[index].description;
        }
    }

    // 詳細ボタン押下
    private void OnClickButton( System.Object param ) {
        // A plate built without a callback never creates a button, so nothing happens here.
        if( options.callbackFunc != null ) {
            options.callbackFunc( options.callbackParam );
        }
    }

    // 開閉アニメ完了
    public void FinishedFadeIn( Boolean nowUnlocked ) {
        // Only records the request; Update plays the animation on the next frame.
        requestUnlocked = nowUnlocked;
    }

    // 毎フレーム
    void Update() {
        // Acts only while the closed overlay is active. It plays RootUnLock from the start, and it
        // creates the button and the New marker only when a callback exists.
        if( requestUnlocked == true && noneOpenObj.activeSelf == true ) {
            Animator anim = noneOpenObj.GetComponent<Animator>();
            if(anim != null) {
                anim.Play("RootUnLock", 0, 0.0f);
            }
            if( options.callbackFunc != null ) {
                button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( buttonObj, OnClickButton );
                newObj.SetActive(true);
            }
            conditionTopObj.SetActive(false);
            requestUnlocked = false;
            waitUnlockAnim = false;
        }
        // 解放条件がある場合、日時で制御
        if(waitUnlockAnim == false && setuped == true 
            && timeDuration != null) {
            Boolean nowOpen = timeDuration.CheckNow();
            // Acting only on a change means each open or close happens once per transition instead
            // of every frame.
            if(nowOpen != unlocked) {
                if( nowOpen == true ) {
                    // The button may not exist yet if the plate started closed, so it is created
                    // here instead of re-enabled.
                    if(button == null) {
                        if( options.callbackFunc != null ) {
                            button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( buttonObj, OnClickButton );
                        }
                    } else button.enabled = true;
                    noneOpenObj.SetActive(false);
                    conditionTopObj.SetActive(false);
                }else {
                    if(button != null) button.enabled = false;
                    noneOpenObj.SetActive(true);
                    conditionTopObj.SetActive(true);
                }
                unlocked = nowOpen;
            }
        }
    }
}
