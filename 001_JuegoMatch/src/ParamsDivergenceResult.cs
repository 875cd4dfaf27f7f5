/*
 * Shows the result of a divergence match and then routes the player onward. InitScene reads the
 * current league config, the unlock list from the user's history and the end-of-match output from
 * MatchProxy, then picks a ClearType and fills in the result label and player image.
 * FinishedFadeInScene plays the matching animation. UpdateScene hooks the tap button once the
 * animation controller reports it visible. A tap may open a web view first, then the unlocked
 * head-coach dialog, or finish straight away. Callbacks communicate only through the inherited
 * isFinish and nextSceneName, which UpdateScene and FinishScene read, and through the deferred
 * showKadaiManager flag.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Menu;
using Torravan;
using UnityEngine;

/// <summary>
/// Component on the scene UI root that InitScene fetches with GetComponent, so the UI must carry it
/// or every paramsTop access fails.
/// </summary>
public class ParamsDivergenceResult : MonoBehaviour {
    public UIAnimDivergenceUnlock  animCtrl;
}

//-------------------------------------------------------------------
//
// リザルトシーン(SceneTop継承)
//
//-------------------------------------------------------------------
public class SceneDivergenceResult : SceneTop<SceneDivergenceResult> {
    public enum ClearType {
        UnlockClear = 0,
        Clear,
        Failed,
    }

    private GameObject                                          ui;
    private ParamsDivergenceResult                              paramsTop;
    /// <summary>
    /// Stays null when the user has no divergence history. Only null counts as "nothing unlocked";
    /// the list's count is never checked.
    /// </summary>
    private List<DivergenceHistory.UnlockDifficultyAndLeague>   unlockList;
    /// <summary>
    /// Starts at UnlockClear, the enum's value 0. When the end-of-match output is missing, nothing
    /// assigns this field, so it keeps that value.
    /// </summary>
    private ClearType                                           clearType;
    /// <summary>
    /// Keeps UpdateScene from registering the tap callback more than once.
    /// </summary>
    private Boolean                                             bSetTapCallback;
    private String                                              webViewUrl;
    private Boolean                                             showWebView;
    private Boolean                                             showKadaiManager;
    /// <summary>
    /// Never reset, so only the first tap in this scene instance acts.
    /// </summary>
    private Boolean                                             bNextButtonPressed;
    /// <summary>
    /// Chosen in InitScene from unlockList and used as the web view dialog title.
    /// </summary>
    private String                                              webViewTitleText = String.Empty;

    // シーン初期化
    protected override void InitScene() {
        // UIコンポーネント参照セット
        ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
        paramsTop = ui.GetComponent<ParamsDivergenceResult>();
        bSetTapCallback = false;

        // 背景
        SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_DivergenceResult.png", true);

        // 現在のルート
        DivergenceMatchLeagueConfig matchConfig = DivergenceProxy.instance.GetDivergenceMatchLeagueConfig();
        // Without a league config, the route label is hidden instead of showing stale text.
        if(matchConfig != null) {
            paramsTop.animCtrl.nowRouteLabel.gameObject.SetActive( true );
            paramsTop.animCtrl.nowRouteLabel.text = matchConfig.league.titleText;
        } else {
            paramsTop.animCtrl.nowRouteLabel.gameObject.SetActive( false );
        }

        // 開けた情報
        DivergenceHistory history = SingletonMono<UserData>.instance.divergenceHistory;
        if(history != null) {
            // The result both selects UnlockClear over Clear below and picks the web view title.
            unlockList = history.CheckUnlockDifficultyAndLeague();
        }

        // Webviewの情報
        EndDivergenceMatchOuput webViewDto = SingletonMono<MatchProxy>.instance.EndMatchOutDto as EndDivergenceMatchOuput;
        // The web view is shown only when the output is the divergence type and carries a
        // non-empty URL.
        if(webViewDto != null && !String.IsNullOrEmpty( webViewDto.webview )) {
            showWebView = true;
            webViewUrl = webViewDto.webview;
        }

        if(unlockList != null) {
            webViewTitleText = LocalizationProxy.instance.GetKey( "Divergence.Webview.TitleOnUnlockResult" );
        } else {
            webViewTitleText = LocalizationProxy.instance.GetKey( "Divergence.Webview.TitleOnResult" );
        }

        EndDivergenceMatchOuput battleResult = SingletonMono<MatchProxy>.instance.EndMatchOutDto as EndDivergenceMatchOuput;
        if(battleResult != null) {   // 情報取得成功時
            // Any cleared type other than WIN is treated as Failed.
            if(battleResult.clearedType == ClearedType.WIN) {
                // クリア
                if(unlockList == null) {
                    clearType = ClearType.Clear;
                } else {
                    clearType = ClearType.UnlockClear;
                }
            } else {
                // 失敗
                clearType = ClearType.Failed;
            }
        } else {
            // 情報取得失敗
        }

        // UnlockClear and Clear share the same text and image.
        switch(clearType) {
            case ClearType.UnlockClear:
            case ClearType.Clear:
                paramsTop.animCtrl.resultLabel.text = LocalizationProxy.instance.GetKey("Divergence.Result.RouteClearSuccess");
                paramsTop.animCtrl.SetPlayerImage( BundleResource.Load<Texture2D>("Init/SingleFiles/DivergenceResultImage/860x692/win_1.png") );
                break;
            case ClearType.Failed:
                paramsTop.animCtrl.resultLabel.text = LocalizationProxy.instance.GetKey("Divergence.Result.RouteClearFailed");
                paramsTop.animCtrl.SetPlayerImage( BundleResource.Load<Texture2D>("Init/SingleFiles/DivergenceResultImage/860x692/lose_1.png") );
                break;
            default:
                paramsTop.animCtrl.resultLabel.text = String.Empty;
                break;
        }
    }

    // シーンフェードイン
    protected override void FinishedFadeInScene() {
        // 結果表示アニメーション開始
        this.PlayUnlockAnimation( clearType );
    }

    // 結果表示アニメーション
    private void PlayUnlockAnimation( ClearType _clearType ) {
        // Each case activates the animation controller before playing. A value outside the three
        // cases leaves the controller inactive.
        switch(_clearType) {
            case ClearType.UnlockClear:
                paramsTop.animCtrl.gameObject.SetActive( true );
                paramsTop.animCtrl.PlayClear();
                break;
            case ClearType.Clear:
                paramsTop.animCtrl.gameObject.SetActive( true );
                paramsTop.animCtrl.PlayClear();
                break;
            case ClearType.Failed:
                paramsTop.animCtrl.gameObject.SetActive( true );
                paramsTop.animCtrl.PlayFailed();
                break;
        }
    }

    // 次に進むボタン押下
    private void OnNextButtonPressed(System.Object param) {
        if (this.bNextButtonPressed)
        {
            return;
        }
        this.bNextButtonPressed = true;

        // Captured by the web view close callback below, so it is read once, at tap time.
        EndDivergenceMatchOuput battleResult = SingletonMono<MatchProxy>.instance.EndMatchOutDto as EndDivergenceMatchOuput;
        // Webviewがある時Webview表示
        if(showWebView) {
            // Webview表示

            InfoWebViewDialog.InitParam dialogParam = InfoWebViewDialog.InitParam.Create(
                     InfoWebViewDialog.InitParam.defaultSize,
                     this.webViewTitleText,
                     LocalizationProxy.instance.GetKey("Common.Close"),
                     (webViewparam)=>{
                        // Dialog閉じる
                        DialogBase.currentDialog.Close((webViewparam2)=>{
                            // 開放制情報があればシーン移動
                            if(battleResult != null && battleResult.unlockedKadaiManagers != null && battleResult.unlockedKadaiManagers.Count > 0) {
                                // 開放制情報あり
                                showKadaiManager = true;
                            } else {
                                // Unlocked coaches are not shown from inside the close callback.
                                // The flag makes UpdateScene open the coach dialog on its next
                                // frame.
                                isFinish = true;
                            }
                            // チャレンジプロジェクトへ
                            DivergenceProxy.instance.listMode = DivergenceProxy.ListMode.Difficulty;
                            nextSceneName = SceneManager.SceneName.DivergenceList;
                        });
                     }
                     , webViewUrl
                     , true
                     , "Normal"
                     );

            // The dialog is parented to the current scene object. The scene keeps running until
            // the close callback sets isFinish or showKadaiManager.
            InfoWebViewDialog.Create( SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), dialogParam, 0 );
        } else {
            // Webview表示無し
            if(battleResult != null && battleResult.unlockedKadaiManagers != null && battleResult.unlockedKadaiManagers.Count > 0) {
                // 開放制情報あり
                // 開放監督ダイアログ
                startUnlockKadaiManager();
            } else {
                // isFinish and nextSceneName are set in the same call, so FinishScene always sees
                // the destination.
                isFinish = true;
            }
            // チャレンジプロジェクトへ
            DivergenceProxy.instance.listMode = DivergenceProxy.ListMode.Difficulty;
            // This becomes the destination whenever the coach dialog's Next button is chosen. Only
            // its Left button overrides it with HeadCoachList.
            nextSceneName = SceneManager.SceneName.DivergenceList;
        }
    }

    // 開放監督
    private void startUnlockKadaiManager() {
        // ダイアログ表示
        ListDialog.InitParam param = 
            ListDialog.InitParam.Create(DialogBase.ButtonType.Two
                     , new Vector2(720f, ListDialog.InitParam.defaultSize.y)
                     , LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachTitle")
                     , null
                     , LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachChange")
                     , LocalizationProxy.instance.GetKey("Common.Ok") , LocalizationProxy.instance.GetKey("Common.Next")
                     , OnUnlockKadaiManagerDialogPressed 
                     , null
                     , "Normal"
                     , null
                     );

        // Read again and passed to the dialog before the proxy's output is set to null just below,
        // so this must stay ahead of that clear.
        EndDivergenceMatchOuput battleResult = SingletonMono<MatchProxy>.instance.EndMatchOutDto as EndDivergenceMatchOuput;
        // 開放監督ダイアログ
        CoachListDialog.Create( base.gameObject, param, battleResult.unlockedKadaiManagers );

        // 一応クリア
        SingletonMono<MatchProxy>.instance.EndMatchOutDto = null;

    }

    // 開放監督ダイアログボタン押下
    private void OnUnlockKadaiManagerDialogPressed(System.Object param ) {
        // The dialog passes its button position boxed as an int, hence the double cast.
        DialogBase.ButtonPosition buttonPos = (DialogBase.ButtonPosition)(int)param;
        switch(buttonPos) {
            // 中央・右
            case DialogBase.ButtonPosition.Center:
            case DialogBase.ButtonPosition.Right:
            // Center, Right and any unlisted value all take the Next path; only Left leads to the
            // coach list.
            default:
                // Dialog閉じる
                DialogBase.currentDialog.Close( OnFinishUnlockKadaiDialogNext );
                break;
            // 左
            case DialogBase.ButtonPosition.Left:
                // Dialog閉じる
                DialogBase.currentDialog.Close( OnFinishUnlockKadaiDialogCoaches );
                break;
        }
    }

    // 開放監督ダイアログ [見る?] で戻る場合
    private void OnFinishUnlockKadaiDialogCoaches(System.Object param) {
        // 監督一覧へ
        nextSceneName = SceneManager.SceneName.HeadCoachList;
        // シーン終了
        isFinish = true;
    }
    // 開放監督ダイアログ [次へ] で戻る場合
    private void OnFinishUnlockKadaiDialogNext(System.Object param) {
        // シーン終了
        isFinish = true;
    }

    // 更新
    protected override Boolean UpdateScene ()
    {
        // タップボタン表示時にコールバック設定
        if (this.paramsTop.animCtrl.IsShowTapButton && !this.bSetTapCallback)
        {
            // Deferred until the animation shows the tap button, so a tap cannot skip the result
            // animation.
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.paramsTop.animCtrl.buttonObj, this.OnNextButtonPressed);
            bSetTapCallback = true;
        }
        // 開放監督ダイアログ表示
        if( showKadaiManager ) {
            // Cleared before the call so the coach dialog opens only once.
            showKadaiManager = false;
            startUnlockKadaiManager();
        }
        // Returning true hands control to FinishScene.
        return this.isFinish;
    }

    // シーン終了
    protected override void FinishScene ()
    {
        // nextSceneName has been set by whichever callback set isFinish.
        SingletonMono<SceneManager>.instance.ChangeScene( nextSceneName, true );
    }
}
