/*
 * Builds the season history screen: background, title, web-view info button, a list of season
 * entries and a back button. InitScene reads the proxy's HistoryDto, which must be loaded
 * beforehand. It creates one WidgetPvpLeagueSeasonHistory per season under a grid and repositions
 * the grid after all are added. The back button records PeekLastScene's result and sets isFinish;
 * UpdateScene reports the flag and FinishScene hands the target to SceneManager.
 */
using UnityEngine;
using PvpLeague;
using Torravan;

/// <summary>
/// PvPリーグシーズン履歴画面のシーンです。
/// </summary>
public class ScenePvpLeagueSeasonHistory : SceneTop<ScenePvpLeagueSeasonHistory>
{
    /// <summary>WebView。</summary>
    private InfoWebViewDialog m_InfoWebViewDialog;

    /// <summary>
    /// 画面を表示します。
    /// </summary>
    protected override void InitScene()
    {
        var ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

        SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", false);
        Header.MenuHeader.ShowInGameObject(ui, false);
        WidgetCommonTitleBar.Create(ui, "Icons_PVP", SingletonMono<LocalizationProxy>.instance.GetKey("PvP.SeasonHistory"));

        var webViewButton = ui.transform.FindChild("WebviewButton");
        // Each tap opens a new dialog with the PVP_RANKING URL type and stores it, so
        // OnInfoWebViewButton closes the latest one.
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(webViewButton.gameObject,
            delegate(object param)
            {
                var setting = InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize,
                    SingletonMono<LocalizationProxy>.instance.GetKey("PvP.WebView.Reward.Title"),
                    SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
                    this.OnInfoWebViewButton,
                    SingletonMono<PvpLeagueProxy>.instance.GetWebViewUrl(FOX3api.PvpWebViewType.PVP_RANKING),
                    true, "Normal");
                m_InfoWebViewDialog = InfoWebViewDialog.Create(
                    SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), setting);
            }, null);

        var dto = SingletonMono<PvpLeagueProxy>.instance.HistoryDto;
        // A null or empty history leaves the None placeholder active and builds no entries.
        if ((dto.seasonHistory != null) && (0 < dto.seasonHistory.Count))
        {
            ui.transform.FindChild("None").gameObject.SetActive(false);

            // リソース参照を抑えるために初回のみ取得
            var prefab = Torravan.BundleResource.Load<GameObject>("Prefabs/SceneUI/ScenePvpLeagueSeasonHistory/WidgetPvpLeagueSeasonHistory.prefab");

            var grid = ui.transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
            for (int i = 0, length = dto.seasonHistory.Count; i < length; i++)
            {
                var widgetPvpLeagueSeasonHistory = WidgetPvpLeagueSeasonHistory.Create(grid.gameObject, prefab);
                // Only index 0 can be flagged, and only when containsFirstJoinedSeason is true;
                // that entry hides its result markers.
                var isFirst = dto.containsFirstJoinedSeason && (i == 0);
                widgetPvpLeagueSeasonHistory.SetHistory(dto.seasonHistory[i], isFirst);
            }

            // Runs once after every entry exists, so the grid lays them all out in one pass.
            grid.Reposition();
        }

        var footerOption = new WidgetCommonFooter.Options
        {
            backButtonPressed = OnBackButtonPressed
        };
        WidgetCommonFooter.Create(ui, footerOption);
    }

    protected override void FinishedFadeInScene()
    {
    }

    /// <summary>WebViewダイアログを閉じる。</summary>
    private void OnInfoWebViewButton(object param)
    {
        if (m_InfoWebViewDialog != null)
        {
            m_InfoWebViewDialog.Close();
        }
    }

    /// <summary>戻るボタンが押された。</summary>
    private void OnBackButtonPressed(object param)
    {
        // The guard stops a repeated press from overwriting nextSceneName after the transition has
        // been requested.
        if (!isFinish)
        {
            isFinish = true;
            // The target is whatever SceneManager.PeekLastScene returns at the moment of the
            // press.
            nextSceneName = SingletonMono<SceneManager>.instance.PeekLastScene();
        }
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
}
