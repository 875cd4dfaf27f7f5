/*
 * Runs the adventure-mode opponent selection screen. It requests the league status, and only when
 * that succeeds builds the footer, emblem, progress labels, division gauge and a lazily filled
 * scrolling list of stage plates. After the fade-in it steps through a chain of post-match effects
 * (division clear, newly unlocked head coaches, new kadai) one at a time. UpdateScene drives that
 * chain while mode is EffectPlay, and it advances whenever a completion callback raises
 * bEffectPlayeEnd. Button handlers share one bButtonPressed latch and leave the scene by setting
 * nextSceneName and isFinish, which UpdateScene returns and FinishScene acts on. A plate's match
 * button stores the chosen stage, may first show a head coach change dialog, then requests the
 * opponent status before moving to match setting.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class SceneAdventureTeamSelect : Torravan.SceneTop<SceneAdventureTeamSelect>
{
    /// <summary>
    /// Added to the list scroll offset in SetupList whenever the target plate index is above zero;
    /// see the worked example there.
    /// </summary>
    const float preScrollWidgetPos = -30f;
    const float PLAYER_ITEM_X        = 0f;
    const float PLAYER_ITEM_Y        = 0f;
    /// <summary>
    /// Local offset of the amount label placed on player-type item icons in the reward dialog.
    /// </summary>
    const float PLAYER_ITEM_AMOUNT_X = 55f;
    const float PLAYER_ITEM_AMOUNT_Y = -54f;
    const int   REWARD_LINE_MAX      = 5; // 1行あたりの報酬数
    /// <summary>
    /// Cap on icons per division group in the reward dialog: two lines of REWARD_LINE_MAX, so 10.
    /// Further rewards in that group are not shown.
    /// </summary>
    const int   REWARD_MAX           = REWARD_LINE_MAX * 2;
    /// <summary>
    /// Prefix for the header and line object names built in OnRewardDialogListInit.
    /// </summary>
    const string REWARD_OBJ_NAME     = "Item";
    /// <summary>
    /// Upper bound, about one thirtieth of a second, on the frame time fed into the division gauge
    /// animation. A long frame advances the gauge by at most this much instead of jumping.
    /// </summary>
    const float DIVGAUGE_LIMIT_TIME  = 0.033333335f;

    /// <summary>
    /// Screen states. Only EffectPlay does per-frame work in UpdateScene. Init is set by the league
    /// status callback and turns into Wait on the next update; the other states only mark where the
    /// flow stands.
    /// </summary>
    enum Mode
    {
        Nop,
        Init,
        Wait,
        EffectPlay,
        Normal,
        WaitOpponentProfile,
        End,
    }

    /// <summary>
    /// The scene's UI root; the params component and the footer are attached from it.
    /// </summary>
    private GameObject ui = null;
    private ParamsAdventureTeamSelect paramsTop;

    /// <summary>
    /// Highlight areas taken from the first uncleared plate loaded into the list, handed to the
    /// tutorial helper after fade-in.
    /// </summary>
    UIWidget tutorialRewardHighlightArea = null;
    UIWidget tutorialMatchHighlightArea = null;

    /// <summary>
    /// Raised once the league status request has succeeded and the visuals are built;
    /// IsFinishInitScene reports it.
    /// </summary>
    private bool bPrepEnd = false;
    /// <summary>
    /// One latch shared by every button handler, so a second press is ignored while an action is
    /// under way. It is reset only by the close callbacks of the league info, achievement and
    /// reward dialogs, and by the reward dialog's empty-data guard. Handlers that leave the scene
    /// keep it set.
    /// </summary>
    private bool bButtonPressed = false;
    private Mode mode = Mode.Nop;

    /// <summary>
    /// Current step of the post-match effect chain; CalcNextEffect advances it and PlayEffect runs
    /// it.
    /// </summary>
    private AdventureProxy.EffectType nowEffectType = AdventureProxy.EffectType.None;
    /// <summary>
    /// Set by each effect's completion callback; UpdateEffect then moves on to the next effect.
    /// </summary>
    private bool                      bEffectPlayeEnd = false;

    /// <summary>
    /// Decided once in InitScene. When set, a match press outside the match league tutorial shows
    /// the head coach change dialog instead of requesting the opponent straight away.
    /// </summary>
    bool showNoKadaiHeadCoachChangeDialog = false;

    /// <summary>
    /// Stages shown in the list for the current division, in display order. List item indices map
    /// directly into it, and the index equal to its Count is the stopper.
    /// </summary>
    private List<FOX3api.AdventureStage> dispStageList;
    private GameObject           teamPlatePrf;  // 各Widgetのプレハブ

    // 段位範囲
    private Dictionary<FOX3api.RewardsGroup, AdventureProxy.DivRange> divNumRange;

    // 段位ゲージ演出関連
    private AdventureDivisionBox effectDivBox;
    /// <summary>
    /// Duration of the gauge animation in seconds. With the value 1 the rate grows by deltaTime per
    /// frame, so the fill takes about a second, or longer when frame times are capped.
    /// </summary>
    private float                division_gauge_sec = 1;
    /// <summary>
    /// Start and end widths of the gauge animation, set in MakeDivisionInfo when a division was
    /// cleared in the previous match.
    /// </summary>
    private int                  effectDivGaugeStart;
    private int                  effectDivGaugeEnd;
    /// <summary>
    /// Progress of the gauge animation from 0 to 1; the drawn width is interpolated between start
    /// and end by it.
    /// </summary>
    private float                effectDivGaugeRate;
    /// <summary>
    /// True while the gauge animation runs; set by PlayDivisionGaugeEffect and cleared when the
    /// rate reaches 1.
    /// </summary>
    private bool                 bDivisionGaugeEffect = false;
    /// <summary>
    /// Runs after the gauge reaches its end, and after the box opening animation when a box was
    /// prepared.
    /// </summary>
    private System.Action        divisionEffectCallback;

    /// <summary>
    /// Both lists are filled by CalcNextEffect while it looks for the next effect, and PlayEffect
    /// reads them later. PlayEffect must therefore follow the CalcNextEffect call that chose the
    /// effect.
    /// </summary>
    private List<int>                    unlockHeadCoachList;
    private List<KadaiProxy.PlayerKadai> newPlayerKadaiList;

    /// <summary>
    /// Sets up everything that needs no server data right away, then asks for the league status.
    /// All that is built from that status (SetupVisual) waits for the success callback, and a
    /// failure shows an error dialog that leaves for the event list.
    /// </summary>
    protected override void InitScene()
    {
        mode = Mode.Nop;
        ui = SceneManager.instance.GetNowSceneUI();
        paramsTop = ui.GetComponent<ParamsAdventureTeamSelect>();

        Header.MenuHeader.ShowInGameObject(ui, false);

        Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common05.png", true);

        paramsTop.widgetCommonTitleBar.Init(paramsTop.titleSpriteName, LocalizationProxy.instance.GetKey("Adventure.TeamSelect.TitleName"));
        int kadaiRemainNum = KadaiProxy.instance.GetRemainKadaiNumFromCurrentKadaiManager();
        paramsTop.kadaiRemainLabel.text = kadaiRemainNum.ToString();

        // The head coach change prompt is armed only when three things hold: no kadai remain for
        // the current manager, the prompt has not been shown before, and more than one manager is
        // available. The shown flag lives on MatchProxy, so it outlasts this scene.
        if (kadaiRemainNum == 0 && !MatchProxy.instance.ShowedNoKadaiHeadCoachChangeDialog)
        {
            List<ConfigKadaiManager> availableKadaiManagers = KadaiProxy.instance.GetAvailableKadaiManagers(true);
            if (availableKadaiManagers != null && availableKadaiManagers.Count > 1)
            {
                showNoKadaiHeadCoachChangeDialog = true;
            }
        }

        KadaiManagerItem.Options kadaiManagerOption = new KadaiManagerItem.Options();
        kadaiManagerOption.configKadaiManager       = KadaiProxy.instance.GetConfigKadaiManagerById(KadaiProxy.instance.currentKadaiManagerId);
        kadaiManagerOption.faceType                 = KadaiManagerItem.FaceType.Normal;
        kadaiManagerOption.scale                    = Vector2.one;

        // The coach icon takes the depth of the placeholder widget when there is one, so it draws
        // on the same layer; otherwise the option's default depth stays.
        UIWidget baseCoachIconWidget = paramsTop.headCoachObj.GetComponent<UIWidget>();
        if (baseCoachIconWidget != null)
        {
            kadaiManagerOption.depth = baseCoachIconWidget.depth;
        }

        KadaiManagerItem.Create(paramsTop.headCoachObj, kadaiManagerOption);

        // 段位情報パネル
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(paramsTop.divisionPanelObj, OnPressDivisionPanel);
        // The division panel leads to the present box scene, while this info button opens the
        // per-division reward list dialog.
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(paramsTop.infoButtonObj, OnPressInformationButton);

        // The success callback builds the visuals before setting mode and bPrepEnd, so by the time
        // initialisation counts as finished the list and gauge already exist.
        AdventureProxy.instance.RequestGetAdventureLeagueStatus((commond, baseDto) =>
        {
            SetupVisual();
            this.mode = Mode.Init;
            bPrepEnd = true;
        }, (param) => FailedCallbackForPrep(param));
    }

    /// <summary>
    /// Becomes true only after the league status arrives. On failure it never does, and the error
    /// dialog ends the scene instead.
    /// </summary>
    protected override bool IsFinishInitScene()
    {
        if (bPrepEnd) return true;
        return false;
    }

    /// <summary>
    /// Blocks input with the collision mask, then starts the first post-match effect. When there is
    /// none it runs EffectEndProc at once, which releases the mask.
    /// </summary>
    protected override void FinishedFadeInScene()
    {
        Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();

        // エフェクトの演出タイプを計算する
        nowEffectType = CalcNextEffect(nowEffectType);

        if (nowEffectType != AdventureProxy.EffectType.None)
        {
            bEffectPlayeEnd = false;
            PlayEffect(nowEffectType);
            mode = Mode.EffectPlay;
        }
        else
        {
            EffectEndProc();
            mode = Mode.Normal;
        }

        // Tutorial steps get the highlight areas of the first uncleared plate captured in
        // OnLoadItemPlate.
        TutorialHelper.instance.ProgressTutorialIfTutorialMode(tutorialRewardHighlightArea);
        TutorialHelper.instance.ProgressMatchLeagueTutorialIfInTutorialMode(tutorialMatchHighlightArea);

        SocialProxy.instance.CheckRateMyApp();
    }

    /// <summary>
    /// Only EffectPlay does per-frame work. Returning isFinish lets the scene end as soon as any
    /// handler or callback has set it.
    /// </summary>
    protected override bool UpdateScene()
    {
        switch (mode)
        {
            case Mode.Nop:
                break;
            case Mode.Init:
                mode = Mode.Wait;
                break;
            case Mode.Wait:
                break;
            case Mode.EffectPlay:
                UpdateEffect();
                break;
            case Mode.Normal:
                break;
            case Mode.WaitOpponentProfile:
                break;
            case Mode.End:
                break;
        }
        return isFinish;
    }

    /// <summary>
    /// Leaves for whichever scene the last handler or callback stored in nextSceneName.
    /// </summary>
    protected override void FinishScene()
    {
        SceneManager.instance.ChangeScene(nextSceneName);
    }

    /// <summary>
    /// プレップ関連の通信失敗時のコールバック
    /// </summary>
    /// <param name="param">Failed callback data</param>
    public void FailedCallbackForPrep(object param)
    {
        // The failure payload is cast straight to HttpResponseError, and its message becomes the
        // dialog body. Both the league status and the opponent status requests use this path.
        var error = (HttpResponseError)param;

        var initParam = DialogOk.InitParam.Create(
            DialogBase.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("Common.ErrorTitle"),
            error.message,
            (_param2) =>
            {
                // Any failure here ends the screen: closing the dialog sends the player to the
                // event list.
                nextSceneName = SceneManager.SceneName.EventList;
                isFinish      = true;
                DialogOk.currentDialog.Close();
            });

        DialogOk.Create(this.gameObject, initParam);
    }

    /// <summary>
    /// Reads NowGetAdventureLeagueStatus throughout, so it may run only after the league status
    /// request has succeeded.
    /// </summary>
    private void SetupVisual()
    {
        WidgetCommonFooter.Options footerOptions   = new WidgetCommonFooter.Options();
        footerOptions.backButtonPressed            = OnBackButtonPressed;
        footerOptions.middleButtonPressed          = OnMiddleButtonPressed;
        footerOptions.middleButtonLabel            = LocalizationProxy.instance.GetKey("Match.Challenge.CategorySelect.KadaiManager");
        WidgetCommonFooter footer                  = WidgetCommonFooter.Create(ui, footerOptions);

        if (TutorialProxy.IsManagerLocked())
        {
            //監督管理ボタンロック
            footer.DisableMiddleButton();
        }

        //歩の紋章、及び情報ボタン
        paramsTop.leagueEmblemTexture.mainTexture = AdventureProxy.instance.GetEmblemTexture(AdventureProxy.instance.NowLeagueEmblemId);
        paramsTop.leagueEmblemBaseWidget.color    = AdventureProxy.instance.GetNowDifficultyColor();
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(paramsTop.leagueInfoObj,  OnPressLeagueInfoButton);

        // 次歩まで
        AdventureProgress advProg = AdventureProxy.instance.NowGetAdventureLeagueStatus.league.wins;
        // Remaining wins are max minus current; e.g. max 5 and current 3 give 2, shown through the
        // RemainTeamNum key. Zero or less uses the completion text.
        int remainWinNum          = advProg.max - advProg.current;
        if (remainWinNum <= 0)
        {
            // 理論上有り得ない
            paramsTop.teamRemainLabel.text = LocalizationProxy.instance.GetKey("Adventure.LeaugeWidget.RemainTeamComplete");
        }
        else
        {
            paramsTop.teamRemainLabel.text = LocalizationProxy.instance.GetKey("Adventure.LeaugeWidget.RemainTeamNum", remainWinNum.ToString());
        }

        // 監督まで
        AdventureProgress        advProgress     = AdventureProxy.instance.NowGetAdventureLeagueStatus.league.achievements;
        // While current is below max, both numbers are passed to the key, e.g. 2 and 5; at or
        // above max the completion key is used.
        if (advProgress.current >= advProgress.max)
        {
            paramsTop.achievementRemainLabel.text = LocalizationProxy.instance.GetKey("Adventure.LeaugeWidget.AchievementComplete");
        }
        else
        {
            paramsTop.achievementRemainLabel.text = LocalizationProxy.instance.GetKey("Adventure.LeaugeWidget.AchievementNum", advProgress.current.ToString(), advProgress.max.ToString());
        }

        // MakeDivisionInfo also records the gauge animation range that PlayEffect uses later, so
        // it must run before the effect chain starts after fade-in.
        MakeDivisionInfo();
        SetupList();
    }

    /// <summary>
    /// フッターの戻るボタンが押された時
    /// </summary>
    /// <param name="param"></param>
    private void OnBackButtonPressed(object param)
    {
        // Ignored once the scene is ending or another press is being handled; otherwise it latches
        // and leaves for league selection.
        if (isFinish) return;
        if (bButtonPressed) return;
        bButtonPressed = true;
        nextSceneName  = SceneManager.SceneName.AdventureLeagueSelect;
        isFinish       = true;
    }

    /// <summary>
    /// フッターの「監督」ボタンが押された時
    /// </summary>
    /// <param name="param"></param>
    private void OnMiddleButtonPressed(object param)
    {
        if (isFinish) return;
        if (bButtonPressed) return;
        bButtonPressed = true;
        nextSceneName  = SceneManager.SceneName.KadaiHeadCoach;
        isFinish       = true;
    }

    /// <summary>
    /// 段位パネルが押された時
    /// </summary>
    /// <param name="param"></param>
    private void OnPressDivisionPanel(object param)
    {
        // The division panel goes to the present box scene rather than showing division details
        // here.
        if (isFinish) return;
        if (bButtonPressed) return;
        bButtonPressed = true;
        nextSceneName  = SceneManager.SceneName.PresentBox;
        isFinish       = true;
    }

    /// <summary>
    /// Latches, then opens the reward dialog. The latch is released by the dialog's button, or by
    /// MakeDivisionRewardDialog's early return when there is no reward data.
    /// </summary>
    private void OnPressInformationButton(object param)
    {
        if (isFinish) return;
        if (bButtonPressed) return;
        bButtonPressed = true;
        MakeDivisionRewardDialog();
    }

    /// <summary>
    /// Opens a web view whose address is the league status's adventureLeagueUrl with the current
    /// emblem id inserted through string.Format. Closing the view releases the latch.
    /// </summary>
    private void OnPressLeagueInfoButton(object param)
    {
        if (isFinish) return;
        if (bButtonPressed) return;
        bButtonPressed = true;

        InfoWebViewDialog.InitParam initParam = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("InfoWebView.LeagueInfo.Title"),
            LocalizationProxy.instance.GetKey("Common.Close"),
            (_param) =>
            {
                // Closes the current dialog only if one is still registered, then releases the
                // latch either way.
                if (DialogBase.currentDialog != null)
                {
                    DialogBase.currentDialog.Close();
                }
                bButtonPressed = false;
            },
            string.Format(AdventureProxy.instance.NowGetAdventureLeagueStatus.adventureLeagueUrl, AdventureProxy.instance.NowLeagueEmblemId));

        InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), initParam);
    }

    /// <summary>
    /// リスト情報の構築
    /// </summary>
    private void SetupList()
    {
        // 段位の対戦相手リストを取得
        dispStageList = AdventureProxy.instance.GetDispAdventureStageList(AdventureProxy.instance.NowDivision);

        // One extra list item is reserved for the stopper plate in every division except Star.
        // E.g. 12 stages give 13 items, and OnLoadItemPlate turns item 12 into the stopper.
        var scrollViewOptions = new WidgetCommonScrollView.Options();
        // 天神の段位はストッパーがいらない
        if (AdventureProxy.instance.NowDivision == FOX3api.RewardsGroup.Star)
        {
            scrollViewOptions.NumItems = dispStageList.Count;
        }
        else
        {
            scrollViewOptions.NumItems = dispStageList.Count + 1;
        }
        scrollViewOptions.OnLoadItem = OnLoadItemPlate;
        scrollViewOptions.viewArea = 100000;
        WidgetCommonScrollView widget = WidgetCommonScrollView.Create(paramsTop.scrollViewHelper, scrollViewOptions);
        
        // Chooses which plate to scroll to. Outside the tutorial it is the top of the current
        // division if the last match cleared a division, else the stage picked earlier. If that
        // gives nothing, or during the tutorial, it is the first uncleared stage. A negative
        // result keeps the default position.
        Vector3 optimizedPosY = widget.GetInfinitScrollView().GetCurrentScrollPosition();
        int optimizedIndex = -1;

        if (!TutorialProxy.instance.IsInTutorial)
        {
            if (AdventureProxy.instance.IsClearDivisionForPrevMatch())
            {
                optimizedIndex =
                    AdventureProxy.instance.GetDivisionTopIndexFromDispStageList(AdventureProxy.instance.NowDivision,
                                                                                 dispStageList);
            }
            else if (AdventureProxy.instance.SelectAdventureStage != null)
            {
                optimizedIndex = AdventureProxy.instance.SearchAdventureStageIndexById(
                    AdventureProxy.instance.SelectAdventureStage.id, dispStageList);
            }
        }
        if (optimizedIndex < 0)
        {
            optimizedIndex = AdventureProxy.instance.SearchNotClearAdventureStageIndex(dispStageList);
        }

        if (optimizedIndex >= 0)
        {
            // Each plate is widgetHeight tall, so the offset is height times index, with the
            // preScrollWidgetPos shift added past the first plate. E.g. height 120 and index 3 add
            // 360 - 30 = 330 to y.
            optimizedPosY.y += paramsTop.scrollViewHelper.widgetHeight * optimizedIndex;
            if (optimizedIndex > 0)
            {
                optimizedPosY.y += preScrollWidgetPos;
            }

            widget.GetInfinitScrollView().SetCurrentScrollPosition(optimizedPosY);
        }

        if (TutorialProxy.instance.IsInTutorial)
        {
            // During the tutorial, dragging is switched off on every UIDragScrollView in the list,
            // inactive ones included, so the list stays where it was placed.
            UIDragScrollView[] dragScrollViews = widget.GetComponentsInChildren<UIDragScrollView>(true);
            foreach (var dragScrollView in dragScrollViews)
            {
                dragScrollView.enabled = false;
            }
        }
    }

    /// <summary>
    /// リスト生成用のコールバック
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="itemNumber"></param>
    private void OnLoadItemPlate(GameObject parent, int itemNumber)
    {
        // The scroll view calls this with an item index. The index equal to dispStageList.Count,
        // which exists only when SetupList reserved it, becomes the stopper; every other index
        // becomes a stage plate.
        if (itemNumber == dispStageList.Count)
        {
            // 最後のストッパー
            GameObject stopperPrf    = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneAdventureTeamSelect/WidgetAdventureStopper.prefab");
            GameObject stopperObj    = NGUITools.AddChild(parent, stopperPrf);
            stopperObj.AddComponent<InfiniteItemData>().index = itemNumber;
            WidgetAdventureStopper w = stopperObj.GetComponent<WidgetAdventureStopper>();
            var stopperOptions       = new WidgetAdventureStopper.Options();
            stopperOptions.index     = itemNumber;
            // Stopper text depends on the current division; any division other than AllStar and
            // Coach gets an empty message.
            switch (AdventureProxy.instance.NowDivision)
            {
                case RewardsGroup.AllStar:
                    stopperOptions.message = LocalizationProxy.instance.GetKey("Adventure.StageWidget.Stopper1");
                    break;
                case RewardsGroup.Coach:
                    stopperOptions.message = LocalizationProxy.instance.GetKey("Adventure.StageWidget.Stopper2");
                    break;
                default:
                    // の場合は空文字
                    stopperOptions.message = string.Empty;
                    break;
            }
            w.Setup(stopperOptions);
        }
        else
        {
            // The plate prefab is loaded on first use and reused for later plates, while the
            // stopper prefab is loaded each time a stopper is built.
            if (teamPlatePrf == null)
            {
                teamPlatePrf = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneAdventureTeamSelect/WidgetAdventureTeamSelect.prefab");
            }
            GameObject plateObj       = NGUITools.AddChild(parent, teamPlatePrf);
            plateObj.AddComponent<InfiniteItemData>().index = itemNumber;
            WidgetAdventureTeamSelectPlate plateWidget      = plateObj.GetComponent<WidgetAdventureTeamSelectPlate>();

            FOX3api.AdventureStage advStage       = dispStageList[itemNumber];
            var plateOptions       = new WidgetAdventureTeamSelectPlate.Options();
            plateOptions.index     = itemNumber;
            // Division ranges are fetched once and cached in the field, then used to find each
            // plate's division from its index.
            if (divNumRange == null)
            {
                divNumRange = AdventureProxy.instance.GetDivNumRange();
            }
            plateOptions.division  = AdventureProxy.instance.GetDivisionFromIndex(divNumRange, plateOptions.index);

            plateOptions.stage     = advStage;

            plateWidget.Setup(plateOptions);

            // Both buttons pass the plate widget as their parameter, and OnPressMatch and
            // OnPressAchievement cast it back to read the stage. The click action is set to None
            // on each.
            SimpleButtonBase matchButton = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(plateWidget.matchButtonObj, OnPressMatch, plateWidget);
            matchButton.clickAction      = SimpleButtonBase.ClickAction.None;

            SimpleButtonBase button      = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(plateWidget.achievementButtonObj, OnPressAchievement, plateWidget);
            button.clickAction           = SimpleButtonBase.ClickAction.None;

            // チュートリアルで必要になるので、最初のステージ or 最後まで勝っているステージを処理
            if (tutorialRewardHighlightArea == null && advStage.cleared == false)
            {
                // Only the first uncleared plate to be loaded is recorded, because later plates
                // find the field already set.
                tutorialRewardHighlightArea =  plateWidget.tutorialRewardHighlightArea;
                tutorialMatchHighlightArea  =  plateWidget.tutorialMatchHighlightArea;
            }
        }
    }

    /// <summary>
    /// During the tutorial this reacts only at the reward popup step. It advances the tutorial
    /// before showing the stage's win conditions. On close it advances the tutorial again, now
    /// pointing at the same plate's match button area, and then releases the latch.
    /// </summary>
    private void OnPressAchievement(object param)
    {
        if (isFinish) return;
        if (bButtonPressed) return;
        if (TutorialProxy.instance.IsInTutorial && TutorialProxy.instance.CurrentStep != TutorialProxy.TUTORIAL_STEP.MATCH_TEAM_REWARD_POPUP_1) return;

        bButtonPressed = true;

        WidgetAdventureTeamSelectPlate widget = (WidgetAdventureTeamSelectPlate)param;

        AdventureWinConditionDialog.InitParam initParam = AdventureWinConditionDialog.InitParam.Create(
            widget.options.stage.achievements,
            LocalizationProxy.instance.GetKey("Adventure.Dialog.MiniAchievement.Title"),
            LocalizationProxy.instance.GetKey("Common.Ok"),
            (_ok_param) =>
            {
                DialogBase.currentDialog.Close(_dlg_close =>
                {
                    bButtonPressed = false;

                    TutorialHelper.instance.ProgressTutorialIfTutorialMode(widget.tutorialMatchHighlightArea);
                });
            },
            (_init_param) => { },
            (_start_param) => { });

        TutorialHelper.instance.ProgressTutorialIfTutorialMode();

        AdventureWinConditionDialog.Create(this.gameObject, initParam);
    }

    /// <summary>
    /// Allowed once the tutorial is finished, or during it only at the match setting step. The
    /// chosen stage is stored on AdventureProxy, and SetupList reads it when picking its scroll
    /// target.
    /// </summary>
    private void OnPressMatch(object param)
    {
        if (isFinish) return;
        if (bButtonPressed) return;
        if (!TutorialProxy.instance.IsTutorialFinished && TutorialProxy.instance.CurrentStep != TutorialProxy.TUTORIAL_STEP.MATCH_SETTING_1) return;

        bButtonPressed = true;

        WidgetAdventureTeamSelectPlate widget = (WidgetAdventureTeamSelectPlate)param;

        AdventureProxy.instance.SelectAdventureStage = widget.options.stage;

        // Without the prompt, the opponent is requested right away. From the dialog it is
        // requested only if the player picks the second button.
        if (showNoKadaiHeadCoachChangeDialog && !TutorialProxy.instance.IsInMatchLeagueTutorial)
        {
            MakeDialogNoKadaiHeadCoachChange();
        }
        else
        {
            RequestOppent();
        }
    }

    /// <summary>
    /// Fetches the chosen opponent's status; success leads to GotoMatch and mode End, failure to
    /// the shared error dialog. Mode becomes WaitOpponentProfile as soon as the request is sent.
    /// </summary>
    private void RequestOppent()
    {
        AdventureProxy.instance.RequestGetAdventureOpponentStatus((commond, baseDto) =>
        {
            GotoMatch();
            this.mode = Mode.End;
        }, (_param) => FailedCallbackForPrep(_param));
        mode = Mode.WaitOpponentProfile;
    }

    /// <summary>
    /// The first button closes the dialog and leaves for head coach management; the second closes
    /// it and requests the opponent. The shown flag is set on MatchProxy when the dialog opens, so
    /// InitScene will not arm the prompt again.
    /// </summary>
    private void MakeDialogNoKadaiHeadCoachChange()
    {
        NoKadaiHeadCoachChangeDialog.InitParam initParam = NoKadaiHeadCoachChangeDialog.InitParam.Create(
            LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeTitle"),
            LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeMessage"),
            (_param1) =>
            {
                DialogBase.currentDialog.Close(_param11 => {
                    nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
                    this.isFinish = true;
                    
                });
            },
            (_param2) =>
            {
                DialogBase.currentDialog.Close(_param12 => RequestOppent());
            },
            LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeOK"),
            LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeMatch"));

        NoKadaiHeadCoachChangeDialog.Create(this.gameObject, initParam);
        MatchProxy.instance.ShowedNoKadaiHeadCoachChangeDialog = true;
    }

    /// <summary>
    /// Sets the match type to Adventure, then ends the scene toward match setting.
    /// </summary>
    void GotoMatch()
    {
        // マッチ種別 (挑戦)
        MatchProxy.instance.matchType = MatchProxy.MatchTypes.Adventure;
        nextSceneName = SceneManager.SceneName.MatchSetting;
        this.isFinish = true;
    }

    /// <summary>
    /// 段位ごとの報酬ダイアログを作る
    /// </summary>
    private void MakeDivisionRewardDialog()
    {
        // With no rewards there is nothing to list. The latch is released here because no dialog
        // will release it.
        if (AdventureProxy.instance.NowGetAdventureLeagueStatus.rewardsByDivision == null || AdventureProxy.instance.NowGetAdventureLeagueStatus.rewardsByDivision.Count <= 0)
        {
            // 報酬がないのでイベントは発生しないが念のためガード
            bButtonPressed = false;
            return;
        }

        ListDialog.InitParam initParam = ListDialog.InitParam.Create(
            DialogBase.ButtonType.One,
            ListDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("Adventure.Dialog.Reward.Title"),
            string.Empty,
            LocalizationProxy.instance.GetKey("Common.No"),
            LocalizationProxy.instance.GetKey("Common.Ok"),
            LocalizationProxy.instance.GetKey("Common.Yes"),
            (press_param) => {
                // Closing releases the latch; OnRewardDialogListInit fills the list when the
                // dialog initialises.
                DialogBase.CurrentClose();
                bButtonPressed = false;
            },
            (init_param) => OnRewardDialogListInit(init_param),
            "Normal");
        ListDialog.Create(this.gameObject, initParam);
    }

    /// <summary>
    /// 段位報酬の報酬数取得
    /// </summary>
    /// <param name="rewards">報酬</param>
    /// <param name="withPresents">プレゼントへの報酬も含めるか</param>
    /// <returns></returns>
    private int GetRewardNum(FOX3api.PlayersAndItemsReward rewards, bool withPresents)
    {
        // Counts reward entries, not amounts. A null list adds nothing, and presents count only
        // when withPresents is set. E.g. 2 players, 3 items and 1 present give 5, or 6 with
        // presents.
        if (rewards == null)
        {
            return 0;
        }

        int rewardNum = 0;

        // プレイヤー
        if (rewards.configPlayerIds != null)
        {
            rewardNum += rewards.configPlayerIds.Count;
        }

        // アイテム
        if (rewards.items != null)
        {
            rewardNum += rewards.items.Count;
        }

        // プレゼント
        if (withPresents && rewards.presents != null)
        {
            rewardNum += rewards.presents.Count;
        }
        return rewardNum;
    }

    /// <summary>
    /// ダイアログリストの中身を作る
    /// </summary>
    /// <param name="param"></param>
    private void OnRewardDialogListInit(object param)
    {
        // Receives the dialog's root object and finds the table through the
        // Dialog/Scroll/ScrollView/Table path. Each division with rewards gets a header row
        // followed by icon lines of five.
        GameObject ui = (GameObject)param;

        var rewardsByDivision = AdventureProxy.instance.NowGetAdventureLeagueStatus.rewardsByDivision;
        Transform scroll = ui.transform.FindChild("Dialog/Scroll");
        Transform scrollView = scroll.FindChild("ScrollView");
        Transform table = scrollView.FindChild("Table");

        GameObject tableObj = table.gameObject;
        UITable tableComp = tableObj.GetComponent<UITable>();

        // The group array and titleKeys are paired by index. Groups absent from the rewards map,
        // or with no player or item rewards, are skipped; presents are not counted.
        var rewardsGroup = new FOX3api.RewardsGroup[]
            {
                FOX3api.RewardsGroup.AllStar,
                FOX3api.RewardsGroup.Coach,
                FOX3api.RewardsGroup.Star,
                FOX3api.RewardsGroup.Product,
            };
        var titleKeys = new string[]
            {
                "Adventure.Dialog.Division1.Title",
                "Adventure.Dialog.Division2.Title",
                "Adventure.Dialog.Division3.Title",
                "Adventure.Dialog.League.Title",
            };

        GameObject headerPrf = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneAdventureTeamSelect/AdventureDivisionRewardsHeader.prefab");
        GameObject linePrf   = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneAdventureTeamSelect/AdventureDivisionRewardsLine.prefab");

        // Running number written into each header and line name with two digits, e.g. "Item 01 …"
        // then "Item 02 …". It continues across groups, so the names follow creation order.
        int rewardCount = 1;

        // Fetched fresh here rather than taken from the field cached by the list.
        var divNumRange = AdventureProxy.instance.GetDivNumRange();

        for (int i = 0; i < rewardsGroup.Length; i++)
        {
            var group = rewardsGroup[i];

            if (!rewardsByDivision.ContainsKey(group))
            {
                continue;
            }

            var rewardInfo = rewardsByDivision[group];

            // 1段あたりの報酬数
            int onePhaseRewardNum = GetRewardNum(rewardInfo, false);
            if (onePhaseRewardNum <= 0)
            {
                continue;
            }

            // ヘッダー生成
            GameObject headerObj = NGUITools.AddChild(tableObj, headerPrf);
            headerObj.name = string.Format("{0} {1:00} {2}", REWARD_OBJ_NAME, rewardCount, headerObj.name);
            rewardCount++;

            AdventureDivisionRewardsHeader headerComp = headerObj.GetComponent<AdventureDivisionRewardsHeader>();

            // Division headers get the range start and end as key arguments; Product is looked up
            // with no range arguments.
            if (group != RewardsGroup.Product)
            {
                var ran    = divNumRange[group];
                int start  = ran.start;
                int end    = ran.end;

                headerComp.titleNameLabel.text = LocalizationProxy.instance.GetKey(titleKeys[i], start.ToString(), end.ToString());
            
            }
            else
            {
                headerComp.titleNameLabel.text = LocalizationProxy.instance.GetKey(titleKeys[i]);
            }

            // iconCount counts the icons placed so far across this group's players and items.
            // iconIndex is that icon's slot within its line, and lineComp is the line being
            // filled.
            int iconIndex = 0;
            int iconCount = 0;
            AdventureDivisionRewardsLine lineComp = null;

            // プレイヤー生成
            if (rewardInfo.configPlayerIds != null)
            {
                for (int j = 0; j < rewardInfo.configPlayerIds.Count; j++)
                {
                    // Once REWARD_MAX icons are placed, the remaining players and all items of the
                    // group are dropped.
                    if (iconCount >= REWARD_MAX)
                    {
                        break;
                    }

                    var playerreturnType = rewardInfo.configPlayerIds[j];

                    // 不正な値
                    var configPlayer = PlayerProxy.instance.GetPlayerByConfigId(playerreturnType.player.playerId);
                    // A player id with no config is logged and skipped without using a slot.
                    if (configPlayer == null)
                    {
                        DebugUtils.LogError("Not found configPlayer. id=" + playerreturnType.player.playerId, DebugUtils.Hockey.SEND_ALWAYS);
                        continue;
                    }

                    // Every fifth icon opens a new line: counts 0 to 4 fill the first line, 5 to 9
                    // the second.
                    iconIndex = iconCount % REWARD_LINE_MAX;

                    // 段位クリア報酬ダイアログ用プレイヤーアイコン
                    if (iconIndex == 0)
                    {
                        GameObject lineObj = NGUITools.AddChild(tableObj, linePrf);
                        lineObj.name = string.Format("{0} {1:00} {2}", REWARD_OBJ_NAME, rewardCount, lineObj.name);
                        rewardCount++;
                        lineComp = lineObj.GetComponent<AdventureDivisionRewardsLine>();
                    }

                    var player = PlayerAPIUtility.ConvertPlayerRewardToPlayer(playerreturnType.player);
                    // The player icon takes the slot, so the slot's own sprite is hidden.
                    var playerItem = PlayerItem.Create(lineComp.iconItemObjs[iconIndex], player);
                    playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
                    UISprite sp = lineComp.iconObjs[iconIndex].GetComponent<UISprite>();
                    if (sp != null)
                    {
                        sp.enabled = false;
                    }

                    iconCount++;
                }
            }

            // アイテム生成
            if (rewardInfo.items != null)
            {
                for (int j = 0; j < rewardInfo.items.Count; j++)
                {
                    if (iconCount >= REWARD_MAX)
                    {
                        break;
                    }
                    int itemId = rewardInfo.items[j];
                    IConfigItem item = ItemProxy.instance.GetConfigItemById(itemId);

                    if (item == null)
                    {
                        continue;
                    }

                    iconIndex = iconCount % REWARD_LINE_MAX;

                    // 段位クリア報酬ダイアログ用アイテムアイコン
                    if (iconIndex == 0)
                    {
                        GameObject lineObj = NGUITools.AddChild(tableObj, linePrf);
                        lineObj.name = string.Format("{0} {1:00} {2}", REWARD_OBJ_NAME, rewardCount, lineObj.name);
                        rewardCount++;
                        lineComp = lineObj.GetComponent<AdventureDivisionRewardsLine>();
                    }

                    GameObject iconItemObj = lineComp.iconItemObjs[iconIndex];
                    GameObject iconObj     = lineComp.iconObjs[iconIndex];

                    // Player-type items are drawn as player icons at the slot origin, with an
                    // amount label added under the slot object at the PLAYER_ITEM_AMOUNT offset.
                    // Other items use the common item widget with collision disabled.
                    if (item is ConfigPlayerItem)
                    {
                        ConfigPlayerItem configPlayerItem = item as ConfigPlayerItem;
                        ConfigPlayer configPlayer = PlayerProxy.instance.PlayersById[configPlayerItem.typeId];
                        Player player = PlayerAPIUtility.ConvertConfigPlayerToPlayer(configPlayer, configPlayerItem.rarity);

                        PlayerItem playerItem = PlayerItem.Create(iconItemObj, player);
                        playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
                        iconItemObj.transform.localPosition = new Vector3(PLAYER_ITEM_X, PLAYER_ITEM_Y, 0f);
                        UISprite sp = lineComp.iconObjs[iconIndex].GetComponent<UISprite>();
                        if (sp != null)
                        {
                            sp.enabled = false;
                        }

                        GameObject labelObj = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetPlayerIconAmountLabel.prefab");
                        GameObject parent   = NGUITools.AddChild(iconObj, labelObj);
                        UILabel label       = parent.GetComponent<UILabel>();
                        parent.transform.localPosition = new Vector3(PLAYER_ITEM_AMOUNT_X, PLAYER_ITEM_AMOUNT_Y, 0f);
                        // The amount text comes from the Common.Amount format filled with the item
                        // amount.
                        label.text = string.Format(LocalizationProxy.instance.GetKey("Common.Amount"), item.amount);
                    }
                    else
                    {
                        var itemOptions = new WidgetCommonItem.Options();
                        itemOptions.itemId = itemId;
                        itemOptions.disableCollision = true;
                        WidgetCommonItem.Create(iconItemObj, itemOptions);
                    }

                    iconCount++;
                }
            }

            // 残りのアイコンは消去
            if (lineComp != null)
            {
                // Hides the unused slots after the last icon on the final line. E.g. 3 players and
                // 4 items fill five slots on line one and two on line two; the last iconIndex is
                // 1, so slots 2 to 4 are hidden.
                iconIndex++;
                for (; iconIndex < REWARD_LINE_MAX; iconIndex++)
                {
                    lineComp.iconObjs[iconIndex].SetActive(false);
                }
            }
        }

        // ドラッグパネルリセット
        tableComp.Reposition();    
    }

    /// <summary>
    /// 段位情報を作る
    /// </summary>
    private void MakeDivisionInfo()
    {
        // プログレスバー開始X座標（プログレスバーのデフォルト左位置を基準にする）
        float basePositionX      = paramsTop.divProgressWidget.transform.localPosition.x;

        // Gauge widths scale divProgressWidth by the number of clears over the end of the Star
        // range, using integer math. When that end is zero or less, 20 is used instead, so the
        // divisor is never zero.
        var divNumRange          = AdventureProxy.instance.GetDivNumRange();
        
        int stageClearNum        = AdventureProxy.instance.GetStageClearNum(AdventureProxy.instance.NowGetAdventureLeagueStatus.stages);
        int divisionEnd          = divNumRange[RewardsGroup.Star].end;
        if (divisionEnd <= 0)
        {
            divisionEnd = 20;
        }

        // E.g. divProgressWidth 600, 7 clears and an end of 20 give 4200 / 20 = 210.
        paramsTop.divProgressWidget.width = paramsTop.divProgressWidth * stageClearNum / divisionEnd;
        
        // 0クリアだったら進捗バー消す
        if (stageClearNum <= 0)
        {
            paramsTop.divProgressWidget.gameObject.SetActive(false);
        }
        else
        {
            paramsTop.divProgressWidget.gameObject.SetActive(true);
        }

        // 年鑑演出を再生すべきかどうか
        bool needPlayEffect      = AdventureProxy.instance.IsClearDivisionForPrevMatch();
        // 今挑戦して負けた段位
        var  nowLosingDivision   = AdventureProxy.instance.NowDivision;

        // １段位のポイント位置決定
        int divisionId           = 0;
        // The three points are handled in turn: rg is the division the box belongs to, and rgNext
        // is the division reached after clearing it. The gauge effect is prepared for the box
        // whose rgNext equals the current division.
        RewardsGroup rg          = RewardsGroup.AllStar;
        RewardsGroup rgNext      = RewardsGroup.Coach;

        AdventureDivisionBox box = paramsTop.divPoints[divisionId].GetComponent<AdventureDivisionBox>();
        // The first point sits at basePositionX plus the width for the AllStar end, e.g. 600 * 5 /
        // 20 = 150.
        float width              = paramsTop.divProgressWidth * divNumRange[rg].end / divisionEnd;
        paramsTop.divPoints[divisionId].transform.localPosition = 
                                   new Vector3(basePositionX + width,
                                               paramsTop.divPoints[divisionId].transform.localPosition.y, 0);
        box.numberLabel.text       = divNumRange[rg].end.ToString();

        // 一段から二段になるので一段のゲージ演出を行う
        if (needPlayEffect && nowLosingDivision == rgNext)
        {
            // Prepares the animation by drawing the gauge one clear short, to grow to full width
            // later. E.g. with 5 clears, 600 and 20 it starts at 120 and ends at 150; the box
            // stays closed until PlayOpen after the fill.
            effectDivBox       = box;
            effectDivGaugeEnd  = paramsTop.divProgressWidth * stageClearNum / divisionEnd;
            paramsTop.divProgressWidget.width = paramsTop.divProgressWidth * (stageClearNum - 1) / divisionEnd;
            effectDivGaugeStart = paramsTop.divProgressWidget.width;
            box.SetBoxStat(false);
        }
        else if (stageClearNum >= divNumRange[rg].end)
        {
            // Without an animation, the box is open when clears reach the division end and closed
            // otherwise.
            box.SetBoxStat(true);
        }
        else
        {
            box.SetBoxStat(false);
        }

        // ２段位のポイント位置決定
        divisionId          = 1;
        rg                  = RewardsGroup.Coach;
        rgNext              = RewardsGroup.Star;

        // The second point is placed the same way at the Coach end.
        AdventureDivisionBox divbox2 = paramsTop.divPoints[divisionId].GetComponent<AdventureDivisionBox>();
        float width2 = paramsTop.divProgressWidth * divNumRange[rg].end / divisionEnd;
        paramsTop.divPoints[divisionId].transform.localPosition = new Vector3(basePositionX + width2, paramsTop.divPoints[divisionId].transform.localPosition.y, 0);
        divbox2.numberLabel.text = divNumRange[rg].end.ToString();

        // ２段から天神になるので二段のゲージ演出を行う
        if (needPlayEffect && nowLosingDivision == rgNext)
        {
            effectDivBox = divbox2;
            effectDivGaugeEnd = paramsTop.divProgressWidth * stageClearNum / divisionEnd;
            paramsTop.divProgressWidget.width = paramsTop.divProgressWidth * (stageClearNum - 1) / divisionEnd;
            effectDivGaugeStart = paramsTop.divProgressWidget.width;
            divbox2.SetBoxStat(false);
        }
        else if (stageClearNum >= divNumRange[rg].end)
        {
            divbox2.SetBoxStat(true);
        }
        else
        {
            divbox2.SetBoxStat(false);
        }

        // 最後は天神の段位のポイント位置決定
        divisionId            = 2;
        rg                    = RewardsGroup.Star;
        rgNext                = RewardsGroup.Product;

        // The Star point is not moved; only its label is set. Its branches also swap the
        // divLeagues children: Item02 is shown when the Star division has been reached or is being
        // animated, Item01 otherwise.
        AdventureDivisionBox divbox3 = paramsTop.divPoints[divisionId].GetComponent<AdventureDivisionBox>();
        divbox3.numberLabel.text = divNumRange[rg].end.ToString();

        if (needPlayEffect && nowLosingDivision == rgNext)
        {
            // 天神に行くので３段のゲージ演出を行う
            effectDivBox        = divbox3;
            effectDivGaugeEnd   = paramsTop.divProgressWidth * stageClearNum / divisionEnd;
            paramsTop.divProgressWidget.width = paramsTop.divProgressWidth * (stageClearNum - 1) / divisionEnd;
            effectDivGaugeStart = paramsTop.divProgressWidget.width;
            divbox3.SetBoxStat(false);

            // 天神リーグ用に切り替え
            paramsTop.divLeagues.transform.FindChild("Item01").gameObject.SetActive(false);  // 通常進行中用の天神
            paramsTop.divLeagues.transform.FindChild("Item02").gameObject.SetActive(true);   // 全クリ用の天神
        }
        else if (stageClearNum >= divNumRange[rg].end)
        {
            divbox3.SetBoxStat(true);

            // 天神リーグ用に切り替え
            paramsTop.divLeagues.transform.FindChild("Item01").gameObject.SetActive(false);  // 通常進行中用の天神
            paramsTop.divLeagues.transform.FindChild("Item02").gameObject.SetActive(true);   // 全クリ用の天神

            // The league box effect objects are turned off only in the already-complete state, not
            // while the clear is being animated.
            if (paramsTop.leagueBoxEffectObjs != null)
            {
                for (int i = 0; i < paramsTop.leagueBoxEffectObjs.Length; i++)
                {
                    paramsTop.leagueBoxEffectObjs[i].SetActive(false);
                }
            }
        }
        else
        {
            divbox3.SetBoxStat(false);

            // 天神リーグ用に切り替え
            paramsTop.divLeagues.transform.FindChild("Item01").gameObject.SetActive(true);  // 通常進行中用の天神
            paramsTop.divLeagues.transform.FindChild("Item02").gameObject.SetActive(false); // 全クリ用の天神
        }
    }

    /// <summary>
    /// 次の年鑑演出を計算して返す。
    /// </summary>
    /// <param name="_effectType">現在の演出状態</param>
    /// <returns></returns>
    AdventureProxy.EffectType CalcNextEffect(AdventureProxy.EffectType _effectType)
    {
        // Walks the chain None, DivisionClear, UnlockedHeadCoach, NewKadai, None, stopping at the
        // first step with something to show: a division cleared in the previous match, newly
        // unlocked head coaches, or new kadai. E.g. from None, with no division clear but two
        // unlocked coaches, it returns UnlockedHeadCoach. Along the way it fills the two lists
        // PlayEffect reads. States outside the chain fall through all six passes and end as None.
        AdventureProxy.EffectType rslt = _effectType;

        for (int i = 0; i < 6; i++)
        {
            switch (rslt)
            {
                case AdventureProxy.EffectType.None:
                    rslt = AdventureProxy.EffectType.DivisionClear;
                    if (AdventureProxy.instance.IsClearDivisionForPrevMatch())
                    {
                        return rslt;
                    }
                    break;
                case AdventureProxy.EffectType.DivisionClear:
                    rslt = AdventureProxy.EffectType.UnlockedHeadCoach;
                    unlockHeadCoachList = AdventureProxy.instance.GetNewUnlockHeadCoachForPrevMatch();
                    if (unlockHeadCoachList != null && unlockHeadCoachList.Count > 0)
                    {
                        return rslt;
                    }
                    break;
                case AdventureProxy.EffectType.UnlockedHeadCoach:
                    rslt = AdventureProxy.EffectType.NewKadai;
                    newPlayerKadaiList = AdventureProxy.instance.GetNewKadaiFromPrevMatch();
                    if (newPlayerKadaiList != null && newPlayerKadaiList.Count > 0)
                    {
                        return rslt;
                    }
                    break;
                case AdventureProxy.EffectType.NewKadai:
                    rslt = AdventureProxy.EffectType.None;
                    return rslt;
            }
        }
        return AdventureProxy.EffectType.None;
    }

    /// <summary>
    /// エフェクトの更新処理
    /// </summary>
    private void UpdateEffect()
    {
        // When the current effect has ended, the next one starts, or EffectEndProc runs and the
        // screen becomes Normal. Until then, the gauge animation is advanced if one is running.
        if (bEffectPlayeEnd)
        {
            nowEffectType = CalcNextEffect(nowEffectType);
            if (nowEffectType != AdventureProxy.EffectType.None)
            {
                bEffectPlayeEnd = false;
                PlayEffect(nowEffectType);
            }
            else
            {
                EffectEndProc();
                mode = Mode.Normal;
            }
        }
        else if (bDivisionGaugeEffect)
        {
            UpdateDivisionGaugeEffect();
        }
    }

    /// <summary>
    /// 演出終了処理
    /// </summary>
    void EffectEndProc()
    {
        // Reads the end-match result before ClearEndMatch discards it. An events-feature unlock
        // shows its navi message instead of the screen's usual navi. The collision mask raised
        // after fade-in is released at the end.
        var res = AdventureProxy.instance.GetEndMatch();

        if (res != null && res.unlockedEventsFeature == true)
        {
            ShowNavi(LocalizationProxy.instance.GetKey("Event.Unlock.Navitext"));
        }
        else
        {
            CheckNavi();
        }

        AdventureProxy.instance.ClearEndMatch();
        Menu.MenuCollisionMask.instance.Off();
    }

    /// <summary>
    /// 年鑑演出再生処理
    /// </summary>
    /// <param name="effectType"></param>
    private void PlayEffect(AdventureProxy.EffectType effectType)
    {
        // Each case ends by setting bEffectPlayeEnd from a completion callback, which UpdateEffect
        // uses to continue. DivisionClear first animates the gauge and only then plays the clear
        // animation with small-tier rewards.
        var proxy = AdventureProxy.instance;
        var endMatchOutDto = proxy.GetEndMatch();

        switch (effectType)
        {
            case AdventureProxy.EffectType.DivisionClear:
            {
                PlayDivisionGaugeEffect(() =>
                {
                    var rewards = proxy.GetClearRewards(Tier.Small);
                    var anim = AdventureCleardAnimationManager.Create(SceneManager.instance.GetNowSceneUI(), AdventureClearedAnimationTypes.Division, endMatchOutDto.difficulty,
                                                proxy.NowLeagueEmblemId, endMatchOutDto.division);
                    anim.Play(rewards.items, rewards.configPlayerIds, () => { bEffectPlayeEnd = true; });
                });
                break;
            }
            // LeagueClear and AllLeagueClear play the same kind of animation, with medium and
            // large reward tiers and the League and Difficulty animation types.
            case AdventureProxy.EffectType.LeagueClear:
            {
                var rewards = proxy.GetClearRewards(Tier.Medium);
                var anim = AdventureCleardAnimationManager.Create(SceneManager.instance.GetNowSceneUI(), AdventureClearedAnimationTypes.League, endMatchOutDto.difficulty,
                                            proxy.NowLeagueEmblemId, endMatchOutDto.division);
                anim.Play(rewards.items, rewards.configPlayerIds, () => { bEffectPlayeEnd = true; });
                break;
            }
            case AdventureProxy.EffectType.AllLeagueClear:
            {
                var rewards = proxy.GetClearRewards(Tier.Large);
                var anim = AdventureCleardAnimationManager.Create(SceneManager.instance.GetNowSceneUI(), AdventureClearedAnimationTypes.Difficulty, endMatchOutDto.difficulty, 
                                                proxy.NowLeagueEmblemId, endMatchOutDto.division);
                anim.Play(rewards.items, rewards.configPlayerIds, () => { bEffectPlayeEnd = true; });
                break;
            }
            case AdventureProxy.EffectType.UnlockedHeadCoach:
            {
                // 年鑑報酬として得た監督
                proxy.MakeUnlockHeadCoach(this.gameObject, unlockHeadCoachList, () =>
                {
                    // 監督
                    bEffectPlayeEnd = true;
                    
                }, () =>
                {
                    // This exit skips EffectEndProc, so it clears the end match and releases the
                    // mask itself before leaving for head coach management.
                    proxy.ClearEndMatch();
                    // 監督管理へ遷移
                    Menu.MenuCollisionMask.instance.Off();
                    mode          = Mode.End;
                    nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
                    this.isFinish = true;
                });
                break;
            }
            case AdventureProxy.EffectType.NewKadai:
            {
                proxy.MakeNewKadaiDialog(this.gameObject, newPlayerKadaiList, () =>
                {
                    bEffectPlayeEnd = true;
                }, () =>
                {
                    // 対局
                    TutorialHelper.instance.ProgressMatchLeagueTutorialIfInTutorialMode();
                    // This exit also skips EffectEndProc. It advances the match league tutorial,
                    // clears the end match and releases the mask before leaving for the challenge
                    // top.
                    MatchProxy.instance.matchType = MatchProxy.MatchTypes.Exhibition; // ロビーの対局画面に遷移するためにエキシビジョンに
                    proxy.ClearEndMatch();
                    //対局するチャレンジトップへ
                    Menu.MenuCollisionMask.instance.Off();
                    mode          = Mode.End;
                    nextSceneName = SceneManager.SceneName.MatchChallengeTop;
                    this.isFinish = true;
                });
                break;
            }
        }
    }

    /// <summary>
    /// 段位ゲージ演出 更新処理
    /// </summary>
    private void UpdateDivisionGaugeEffect()
    {
        // 増幅分
        int divGaugeAmplificationWidth = effectDivGaugeEnd - effectDivGaugeStart;

        // フレーム落ち対策
        float deltaTime = Time.deltaTime;
        // With a 1 second duration and frame time capped near 0.0333, the fill takes at least
        // about 30 frames. At rate 0.5 with start 120 and end 150, the width drawn is 120 +
        // (int)(30 * 0.5) = 135.
        if (deltaTime > DIVGAUGE_LIMIT_TIME)
        {
            deltaTime = DIVGAUGE_LIMIT_TIME;
        }

        // 演出比率加算値
        float rateAddValue = 1f / (float)division_gauge_sec;
        effectDivGaugeRate += (float)deltaTime * rateAddValue;

        if (effectDivGaugeRate >= 1f)
        {
            // 最後に代入しきる
            effectDivGaugeRate = 1f;
            // On the last step the width is set exactly to the end value, since intermediate
            // frames truncate. If a box was prepared, its opening animation runs before the
            // callback; otherwise the callback runs at once.
            paramsTop.divProgressWidget.width = effectDivGaugeEnd;
            bDivisionGaugeEffect              = false;

            if (effectDivBox != null)
            {
                effectDivBox.PlayOpen(() =>
                {
                    if (divisionEffectCallback != null)
                    {
                        divisionEffectCallback();
                    }
                });
            }
            else if (divisionEffectCallback != null)
            {
                divisionEffectCallback();
            }
        }
        else
        {
            paramsTop.divProgressWidget.width = effectDivGaugeStart + (int)(divGaugeAmplificationWidth * effectDivGaugeRate);
        }
    }

    /// <summary>
    /// 段位ゲージ演出再生
    /// </summary>
    private void PlayDivisionGaugeEffect(System.Action callback)
    {
        // Only resets the rate and stores the callback. MakeDivisionInfo must already have set the
        // start and end widths, and the work happens in UpdateDivisionGaugeEffect while mode is
        // EffectPlay.
        effectDivGaugeRate   = 0f;
        bDivisionGaugeEffect = true;
        divisionEffectCallback = callback;
    }

    /// <summary>
    /// Shows a fixed message with the common navi character; tapping the comment closes it and
    /// hides the character.
    /// </summary>
    private void ShowNavi(string message)
    {
        Menu.MenuNavi.Options comOpt        = new Menu.MenuNavi.Options()
        {
            useCollisionMask = true,
            useBG            = true,
        };
        Menu.MenuNavi menuNavi = Menu.MenuNavi.Create(
            SceneManager.instance.GetNowSceneUI(),
            comOpt,
            Menu.MenuNavi.Mode.Common);
        menuNavi.SetOnClickCommentCallback(() =>
        {
            menuNavi.Close();
            menuNavi.SetCharaVisible(false);
        });
        menuNavi.ShowByConditionName("COMMON_NAVI");
        menuNavi.SetCharaVisible(true);
        menuNavi.SetMessage(message);

        menuNavi.Open();
    }

    /// <summary>
    /// Skipped in the tutorial. Otherwise the navi content is chosen from this page's screen type,
    /// and on finish the navi is destroyed through its static instance.
    /// </summary>
    private void CheckNavi()
    {
        if (TutorialProxy.instance.IsInTutorial) return;
        Menu.MenuNavi.Options opt = new Menu.MenuNavi.Options();
        opt.useCollisionMask = true;
        opt.useBG = true;
        opt.tapProgress = true;
        Menu.MenuNavi w = Menu.MenuNavi.Create(this.ui.gameObject, opt, Menu.MenuNavi.Mode.Common);
        w.SetFinishCallback(() =>
        {
            Menu.MenuNavi.instance.Destroy();
        });
        w.UpdateFromScreen(FOX3api.ConfigScreenType.ADVENTURE_TEAM_PAGE);
    }
}
