/*
 * Runs the league ranking screen: a scroll list that switches between global and league ranking
 * and between the top list and the list around the viewer, plus the viewer's plate, an info web
 * view and footer navigation. InitScene caches the proxy's ranking as the top list and builds the
 * widgets. Both toggles flip a selection flag and call ModifyScrollView, which rebuilds the list
 * from the selected cached DTO; the around list is fetched on first use. When the ranking season
 * differs from the current one, fade-in also plays the previous season's rank change, a navi and
 * rewards.
 */
using System;
using UnityEngine;
using Menu;
using Header;
using PvpLeague;
using Torravan;

/// <summary>
/// PvPリーグランキング画面のシーンです。
/// </summary>
public class ScenePvpLeagueRanking : SceneTop<ScenePvpLeagueRanking>
{
	/// <summary>WebView。</summary>
    private InfoWebViewDialog m_InfoWebViewDialog;

    // 取得済みのランキング情報。
    // 遷移してくるたびに毎回取得し直す必要がないため、キャッシュして保持しておく。
    // また自身リーグランキングは初期表示にいるので取得しておく。
    private FOX3api.PvpRankingOutDto m_TopRankingCachedDto;

    /// <summary>
    /// Stays null until the first switch to the around list. InitRankToggle treats that null as the
    /// signal to request it.
    /// </summary>
    private FOX3api.PvpRankingOutDto m_AroundRankingCachedDto;

    // グローバル/リーグランキングUIの設定は同じなので共通でいい
    private Transform m_ScrollViewParent;

    /// <summary>
    /// Remains null until a non-empty list has been built once, and ModifyScrollView checks it to
    /// skip clearing on the first pass.
    /// </summary>
    private WidgetCommonScrollView m_ScrollView;

    /// <summary>
    /// This "None" placeholder is shown when the selected ranking has no entries.
    /// </summary>
    private Transform m_RankingNone;

    /// <summary>グローバルランキングが選択されているか。</summary>
    private bool m_IsSelectedGlobalRanking = true;

    /// <summary>トップランキングが選択されているか。</summary>
    private bool m_IsSelectedTopRank = true;

    #region モデル定義とショートカット

    /// <summary> 現在選ばれているランキング情報 </summary>
    private FOX3api.PvpRankingOutDto CurrentPvpRankingOutDto()
        => m_IsSelectedTopRank ? m_TopRankingCachedDto : m_AroundRankingCachedDto;

    /// <summary> 現在選ばれているグローバル or リーグランキング </summary>
    private FOX3api.PvpRanking CurrentPvpRanking(FOX3api.PvpRankingOutDto dto)
        => m_IsSelectedGlobalRanking ? dto.globalRanking : dto.leagueRanking;

    #endregion

    /// <summary>
    /// 画面を初期化します。
    /// </summary>
    protected override void InitScene()
    {
        var proxy = SingletonMono<PvpLeagueProxy>.instance;

        var dto = proxy.RankingDto;
        // The proxy's RankingDto becomes the top list, and InitUserPlate reads its two userRank
        // entries. It must therefore be loaded and non-null when the scene starts.
        m_TopRankingCachedDto = dto;

        var ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

        SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", false);
        InitHeader(ui.transform);

        InitWebView(ui.transform);

        InitRankToggle(ui.transform);
        InitUserPlate(ui.transform, dto);

        var list = ui.transform.FindChild("List");
        m_ScrollViewParent = list.FindChild("Panel");
        m_RankingNone = list.FindChild("None");
        // Builds the first list from the default selection, which is the global ranking's top
        // list.
        ModifyScrollView();

        InitFooter(ui.transform);
    }

    /// <summary>ヘッダーを初期化する</summary>
    private void InitHeader(Transform ui)
    {
        MenuHeader.ShowInGameObject(ui.gameObject, false);
        WidgetCommonTitleBar.Create(ui.gameObject,
            "Icons_PVP", SingletonMono<LocalizationProxy>.instance.GetKey("PvP.Ranking"));
    }

    /// <summary>WevViewボタンを初期化する</summary>
    private void InitWebView(Transform ui)
    {
        // Picks the previous-season page when this screen shows a season other than the current
        // one.
        var urlType = IsPreviousRankingScene()
            ? FOX3api.PvpWebViewType.PVP_RANKING_PREVIOUS
            : FOX3api.PvpWebViewType.PVP_RANKING;

        var webViewButton = ui.FindChild("WebviewButton");
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(webViewButton.gameObject,
            delegate(object param)
            {
                // Each tap creates a new dialog and stores it in m_InfoWebViewDialog, so
                // OnInfoWebViewButton closes the latest one.
                var setting = InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize,
                    SingletonMono<LocalizationProxy>.instance.GetKey("PvP.WebView.Reward.Title"),
                    SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
                    this.OnInfoWebViewButton,
                    SingletonMono<PvpLeagueProxy>.instance.GetWebViewUrl(urlType),
                    true,
                    "Normal");
                m_InfoWebViewDialog = InfoWebViewDialog.Create(
                    SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), setting);
            },
            null);
    }

    /// <summary>グローバル/リーグランキングタブを初期化する</summary>
    private void InitRankToggle(Transform ui)
    {
        var rankToggle = ui.FindChild("RankToggleButton");
        var label = rankToggle.FindChild("Label").GetComponent<UILabel>();
        // The label names the list the button switches to: the MyRank key while the top list is
        // shown, the TopRank key otherwise.
        label.text = GetTopRankMyRankButtonString();
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(rankToggle.gameObject,
            delegate(object param)
            {
                // The flag is flipped before the fetch check, so the label and
                // CurrentPvpRankingOutDto both follow the new selection.
                m_IsSelectedTopRank = !m_IsSelectedTopRank;
                label.text = GetTopRankMyRankButtonString();
                var proxy = SingletonMono<PvpLeagueProxy>.instance;
                // Only the first switch to the near-own list fetches; other switches use the
                // cache and redraw here.
                if ((!m_IsSelectedTopRank) && (m_AroundRankingCachedDto == null))
                {
                    // The communication mark stays up until either callback hides it.
                    SingletonMono<CommMarkPanel>.instance.SetDisp(true);
                    // The request uses the proxy's ranking season and league ids, not the current
                    // ones.
                    var seasonId = proxy.RankingSeasonId;
                    var leagueId = proxy.RankingLeagueId;
                    proxy.GetRanking(
                        seasonId, leagueId, FOX3api.RankingType.AROUND_RANKING,
                        delegate(FOX3api.PvpRankingOutDto dto)
                        {
                            SingletonMono<CommMarkPanel>.instance.SetDisp(false);
                            // Once the cache is filled, later toggles skip the request. If the
                            // request fails, the cache stays null and a later switch to this list
                            // requests it again.
                            m_AroundRankingCachedDto = proxy.RankingDto;
                            ModifyScrollView();
                        }, () => SingletonMono<CommMarkPanel>.instance.SetDisp(false));
                }
                else
                {
                    // Redraws from the cache: the top list is always cached, and the around list
                    // is cached after its first successful fetch.
                    ModifyScrollView();
                }
            }, null);
    }

    /// <summary>自身リーグランキングを初期化する</summary>
    private void InitUserPlate(Transform ui, FOX3api.PvpRankingOutDto dto)
    {
        var userPlate = ui.FindChild("User");
        var user = userPlate.GetComponent<PvpLeagueRankingUser>();
        // グローバル/リーグランキングは分けてユーザはトップレベルになってるがUI上は両ランキングで共通
        var worldRankingData = dto.globalRanking.userRank;
        // Name, division, captain, league rank and points come from the league entry; only the
        // second rank argument comes from the global entry.
        var leagueRankingData = dto.leagueRanking.userRank;
        user.SetUser(leagueRankingData.name, leagueRankingData.pvpDivisionId,
            leagueRankingData.captain, leagueRankingData.rank,
            worldRankingData.rank, leagueRankingData.points,
            delegate()
            {
                // Tapping the plate requests the current league's history first. The season
                // history scene opens only in the success callback, and no failure handler is
                // passed.
                SingletonMono<PvpLeagueProxy>.instance.GetHistory(SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId,
                    delegate(FOX3api.PvpHistoryOutputDto historyDto)
                    {
                        GoToNextScene(SceneManager.SceneName.PvpLeagueSeasonHistory);
                    }, null);
            });
    }

    /// <summary>フッター上部ボタンとフッターを初期化する</summary>
    private void InitFooter(Transform ui)
    {
        #region ボタン

        var switchButton = ui.FindChild("SwitchButtonParent");
        // The left button is the global ranking and the right button the league ranking;
        // ToggleCallback receives isRight.
        var option = new WidgetCommonSwitchButton.Options
        {
            LeftButtonSpriteName = "Icons_PvpGlobal",
            LeftButtonText = SingletonMono<LocalizationProxy>.instance.GetKey("PvP.GlobalRank"),
            RightButtonSpriteName = "Icons_PvpLeague",
            RightButtonText = SingletonMono<LocalizationProxy>.instance.GetKey("PvP.LeagueRank"),
            ToggleCallback = delegate(bool isRight)
            {
                // isRight true means the league ranking is selected, so the global flag becomes
                // false.
                m_IsSelectedGlobalRanking = !isRight;
                // ランキングの件数が変わるのでScrollViewを消して作りなおす
                ModifyScrollView();
            }
        };
        WidgetCommonSwitchButton.Create(switchButton.gameObject, option);

        #endregion

        #region フッター

        var footerOption = new WidgetCommonFooter.Options
        {
            backType = WidgetCommonFooter.BackType.Big,
        };
        // In previous-season mode the footer offers a Home back button and a next button.
        // Otherwise it has only a back button to the league top.
        if (IsPreviousRankingScene())
        {
            // 前シーズンリザルトからの遷移では常に表示する
            footerOption.backButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Home.Footer.Home");
            footerOption.backButtonPressed =
                delegate(object param)
                {
                    GoToNextScene(SceneManager.SceneName.Home);
                };
            footerOption.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("GlobalMenu.1.2");
            footerOption.nextButtonPressed =
                delegate(object param)
                {
                    // The league top scene is entered only after the status request succeeds; a
                    // failure leaves the screen as it is.
                    SingletonMono<PvpLeagueProxy>.instance.GetStatus(
                        delegate(FOX3api.PvpGetStatusOutDto dto)
                        {
                            GoToNextScene(SceneManager.SceneName.PvpLeagueTop);
                        }, null);
                };
        }
        else
        {
            footerOption.backButtonPressed =
                delegate(object param)
                {
                    GoToNextScene(SceneManager.SceneName.PvpLeagueTop);
                };
        }

        WidgetCommonFooter.Create(ui.gameObject, footerOption);

        #endregion
    }

    /// <summary>前シーズンリザルトからの遷移か</summary>
    private bool IsPreviousRankingScene()
        => SingletonMono<PvpLeagueProxy>.instance.CurrentSeasonId !=
           SingletonMono<PvpLeagueProxy>.instance.RankingSeasonId;

    /// <summary>自身/トップランキングのトグルを変更したときのテキストを返す</summary>
    private string GetTopRankMyRankButtonString() => SingletonMono<LocalizationProxy>.instance.GetKey(
        m_IsSelectedTopRank ? "PvP.MyRank" : "PvP.TopRank");

    /// <summary>ランキングスクロールビューを変更する。</summary>
    private void ModifyScrollView()
    {
        // 一度スクロールビューを破棄する
        if (m_ScrollView != null)
        {
            // Clearing is skipped only before the first list exists. Afterwards m_ScrollView keeps
            // its last value, so every rebuild clears the parent's children.
            GameObjectHelper.DestroyAllChildren(m_ScrollViewParent);
        }

        // 表示するランキング
        var dto = CurrentPvpRankingOutDto();
        var selectedRanking = CurrentPvpRanking(dto);
        // A null or empty rankList shows the None placeholder and builds no list.
        var isExistPvpLeague = (selectedRanking.rankList != null) && (selectedRanking.rankList.Count > 0);
        m_RankingNone.gameObject.SetActive(!isExistPvpLeague);

        if (isExistPvpLeague)
        {
            // 自分をSelectする
            var selectIndex = 0;
            for (int i = 0, length = selectedRanking.rankList.Count; i < length; i++)
            {
                // The viewer's row is found by clientId; if the viewer is not listed, selectIndex
                // stays 0.
                if (selectedRanking.rankList[i].clientId == SingletonMono<UserData>.instance.clientId)
                {
                    selectIndex = i;
                    break;
                }
            }

            // ひとつ繰り上げる
            var aboveIndex = (0 < selectIndex) ? (selectIndex - 1) : 0;

            // スクロールビュー作成
            var option = new WidgetCommonScrollView.Options();
            option.WidgetPrefabPath = "Prefabs/SceneUI/ScenePvpLeagueRanking/WidgetPvpLeagueRankingUser.prefab";
            option.OnLoadItem =
                (go, itemIndex) =>
                {
                    // The item callback reads from selectedRanking as captured when this view was
                    // built, so a later toggle builds a new view rather than changing this one.
                    var originalLeagueRankingData = selectedRanking.rankList[itemIndex];
                    var loadLeagueRankingData = selectedRanking.rankList[itemIndex];

                    // isUser marks the viewer's row, which gets the highlight plate and the
                    // season-history link.
                    var isUser = loadLeagueRankingData.clientId == SingletonMono<UserData>.instance.clientId;

                    OnLoadItem(go,
                        originalLeagueRankingData,
                        loadLeagueRankingData.rank, isUser);
                };
            option.NumItems = selectedRanking.rankList.Count;
            // The list starts one row above the viewer. A viewer at index 5 starts at 4; a viewer
            // at index 0, or not listed, starts at 0.
            option.inStartIndex = aboveIndex;
            m_ScrollView = WidgetCommonScrollView.Create(m_ScrollViewParent.GetComponent<WidgetCommonScrollViewHelper>(), option);
        }
    }

    /// <summary>スクロールビューのアイテムを初期化する。</summary>
    private void OnLoadItem(GameObject go, FOX3api.DetailedRankingData leagueRankingData, int rank, bool isUser)
    {
        var widget = go.GetComponent<PvpLeague.WidgetPvpLeagueRankingUser>();
        widget.SetUser(isUser, leagueRankingData.name, leagueRankingData.pvpDivisionId,
            leagueRankingData.captain, rank, leagueRankingData.points,
            delegate(bool isUserPlate)
            {
                // The own row opens season history directly. Other rows request that player's
                // public profile and go to the deck scene only when the request succeeds.
                if (isUserPlate)
                {
                    GoToNextScene(SceneManager.SceneName.PvpLeagueSeasonHistory);
                }
                else
                {
                    SingletonMono<PvpLeagueProxy>.instance.GetPublicProfile(
                        leagueRankingData.clientId,
                        delegate(FOX3api.GetPublicProfileOutDto dto)
                        {
                            GoToNextScene(SceneManager.SceneName.PvpLeagueOtherUserDeck);
                        }, null);
                }
            });
    }

    /// <summary>遷移アニメーションが終了した。</summary>
    protected override void FinishedFadeInScene()
    {
        // The rank-change sequence plays only in previous-season mode, and it takes its data from
        // the proxy's StatusDto.
        if (IsPreviousRankingScene())
        {
            var dto = SingletonMono<PvpLeagueProxy>.instance.StatusDto;
            // 基本的にNULLは無いけどcreate,updateのタイミングによって念のため
            if (dto.previousSeasonResult != null)
            {
                // ランクが変動したアニメーションを再生 => メニューナビ開始
                PlayRankingAnimation(dto.previousSeasonResult, dto.userData);
            }
        }
    }

    /// <summary>ランクが変動したアニメーションを再生 => メニューナビ開始</summary>
    private void PlayRankingAnimation(FOX3api.PvpPreviousSeasonResult previousSeasonResult,
        FOX3api.PvpSeasonData seasonData)
    {
        // The league, season and division names for the animation text are looked up from the
        // proxy for the current league.
        var leagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
        var leagueDefinition = SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDefinition(leagueId);
        var leagueName = leagueDefinition.leagueName;
        var seasonNumber = PvpLeagueProxy.ToSeasonName(seasonData.seasonNumber);
        var divisionType = seasonData.leaguesData[leagueId].division;
        var division = SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDivision(divisionType);
        var divisionName = division.leagueName;
        var beforeDivisionRankingTotalNumber = UnityEngine.Random.Range(1, 5);
        var afterDivisionRankingTotalNumber = beforeDivisionRankingTotalNumber + 1;
        // The final rank comes from this league's entry in the previous-season result.
        var afterDivisionMyRank = previousSeasonResult.resultPerLeague[leagueId].finalRank.rank;

        var ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
        var rankChangeAnimation = PvpLeagueRankChangeAnimation.Create(ui);
        // The sequence runs in order: the animation finishes, then the navi opens, and when the
        // navi finishes the animation is hidden and a reward dialog may follow.
        rankChangeAnimation.PlayAnimation(previousSeasonResult.resultPerLeague[leagueId].result,
            leagueName, seasonNumber, divisionName,
            beforeDivisionRankingTotalNumber, afterDivisionRankingTotalNumber, afterDivisionMyRank,
            delegate()
            {
                ShowNavi(delegate()
                {
                    rankChangeAnimation.Hide();
                    var rewards = previousSeasonResult.resultPerLeague[leagueId].rewards;
                    if (HasReward(rewards))
                    {
                        // HasReward is true only when both the item list and the player-id list
                        // are present and non-empty.
                        ShowRewardDialog(rewards);
                    }
                });
            });
    }

    /// <summary>メニューナビを表示する</summary>
    private void ShowNavi(System.Action callback)
    {
        var ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
        var naviOption = new MenuNavi.Options();
        naviOption.useCollisionMask = true;
        naviOption.tapProgress = true;
        var naviBase = MenuNavi.Create(ui, naviOption, MenuNavi.Mode.Common);
        // The finish callback closes the navi and hides its character before running the callback,
        // so the reward dialog opens after the navi is gone.
        naviBase.SetFinishCallback(delegate()
        {
            naviBase.Close();
            naviBase.SetCharaVisible(false);

            if (callback != null)
            {
                callback();
            }
        });
        naviBase.UpdateFromPvP(FOX3api.ConfigScreenType.PVP_RESULT_PREVIOUS_SEASON, true);
        naviBase.SetCharaVisible(true);
        naviBase.Open();
    }

    /// <summary>報酬が有るか</summary>
    private bool HasReward(FOX3api.PlayersAndItemsReward rewards) => (rewards != null)
                                                                     && (rewards.items != null) &&
                                                                     (0 < rewards.items.Count)
                                                                     && (rewards.configPlayerIds != null) &&
                                                                     (0 < rewards.configPlayerIds.Count);

    /// <summary>報酬ダイアログを表示する</summary>
    private void ShowRewardDialog(FOX3api.PlayersAndItemsReward reward)
    {
        var ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
        var dialog = PvpLeagueRewardDialog.Create(ui);
        dialog.Show(reward, null);
    }

    /// <summary>WebViewダイアログを閉じる。</summary>
    private void OnInfoWebViewButton(object param)
    {
        // The guard covers taps on the close button when no dialog has been created yet.
        if (m_InfoWebViewDialog != null)
        {
            m_InfoWebViewDialog.Close();
        }
    }

    #region 他のシーンに遷移する場合

    /// <summary>他のシーンに遷移する。</summary>
    private void GoToNextScene(SceneManager.SceneName sceneName)
    {
        // This only records the target. The transition happens once UpdateScene returns isFinish
        // and FinishScene passes nextSceneName to ChangeScene. A second call before then
        // overwrites the target.
        isFinish = true;
        nextSceneName = sceneName;
    }

    /// <summary>シーンの遷移準備が完了したか。</summary>
    protected override bool UpdateScene()
    {
        return isFinish;
    }

    /// <summary>シーンを完了する。</summary>
    protected override void FinishScene()
    {
        SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
    }

    #endregion
}
