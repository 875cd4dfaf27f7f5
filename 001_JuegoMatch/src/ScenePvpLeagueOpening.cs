/*
 * Runs the PvP league opening scene: it sets the background, creates the opening animation under
 * the scene UI, and plays it once the fade-in ends. A user whose entry state is
 * PvpEntryStateNotEntry first sees the explanation web view, and the animation starts only when
 * that view is closed. The animation's buttons open the reward web view or move to the league top
 * scene, and its navi trigger opens the navigator.
 */
using System;
using FOX3api;
using Menu;
using PvpLeague;
using UnityEngine;
using Torravan;

public class ScenePvpLeagueOpening : SceneTop<ScenePvpLeagueOpening> {
  private InfoWebViewDialog m_InfoWebViewDialog = null;
  private PvpLeagueOpeningAnimation m_OpeningAnimation = null;

  protected override void InitScene() {
    GameObject sceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
    // 背景設定
    SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", false);

    m_OpeningAnimation = PvpLeagueOpeningAnimation.Create(sceneUI);
  }

  protected override void FinishedFadeInScene() {
    // WebViewのダイアログを表示
    PvpEntryState pvpState = SingletonMono<HomeProxy>.instance.LoginOutDto.pvpState;
    if (pvpState == PvpEntryState.PvpEntryStateNotEntry) {
      string url = SingletonMono<PvpLeagueProxy>.instance.GetWebViewUrl(FOX3api.PvpWebViewType.Explain);
      string title = SingletonMono<LocalizationProxy>.instance.GetKey("PvP.WebView.Explain.Title");
      // PlayAnimation is passed as the close callback, so the animation waits until the
      // explanation view is closed.
      ShowWebView(url, title, PlayAnimation);
    } else {      
      PlayAnimation();
    }
  }

  private void PlayAnimation() {
    PvpGetStatusOutDto dto = SingletonMono<PvpLeagueProxy>.instance.StatusDto;
    int currentLeagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
    ConfigPvpLeagueDefinition pvpLeagueDefinition = SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDefinition(currentLeagueId);
    string leagueName = pvpLeagueDefinition.leagueName;
    // The season name comes from the status DTO's season number, and the league name from the
    // definition of the current league id.
    string seasonName = PvpLeagueProxy.ToSeasonName(dto.userData.seasonNumber);
    // オープニングアニメーションの再生
    Action naviEventTriggerCallback = delegate() {
      // ナビの表示
      ShowNavi();
    };
    Action leftButtonCallback = delegate() {
      string url = SingletonMono<PvpLeagueProxy>.instance.GetWebViewUrl(FOX3api.PvpWebViewType.Reward);
      string title = SingletonMono<LocalizationProxy>.instance.GetKey("PvP.WebView.Reward.Title");
      // No callback is passed, so closing the reward view runs nothing further.
      ShowWebView(url, title);
    };
    Action rightButtonCallback = delegate() {
      GoToPvpLeagueTopScreen();
    };
    m_OpeningAnimation.PlayOpeningAnimation(leagueName, seasonName, naviEventTriggerCallback, leftButtonCallback, rightButtonCallback);
  }

  private void ShowNavi() {
    GameObject sceneUi = SingletonMono<SceneManager>.instance.GetNowSceneUI();
    var options = new MenuNavi.Options() {
      useCollisionMask = true,
      tapProgress = true
    };
    MenuNavi naviCanvas = MenuNavi.Create(sceneUi, options, MenuNavi.Mode.Common);
    // When the navi finishes it closes itself and hides its character, undoing the
    // SetCharaVisible(true) made just before Open.
    naviCanvas.SetFinishCallback(delegate() {
      naviCanvas.Close();
      naviCanvas.SetCharaVisible(false);
    });
    naviCanvas.UpdateFromPvP(ConfigScreenType.ConfigScreenPvP, true);
    naviCanvas.SetCharaVisible(true);
    naviCanvas.Open();
  }

  private void ShowWebView(string url, string title, System.Action callback = null) {
    InfoWebViewDialog.InitParam initParam = InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize, title, SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"), delegate(object param) {
      // 閉じるボタン
      CloseWebView();
      if (callback != null) {
        callback();
      }
    }, url, true);
    // Only the latest dialog is kept, so CloseWebView closes the most recently opened one.
    m_InfoWebViewDialog = InfoWebViewDialog.Create(SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), initParam);
  }

  private void CloseWebView() {
    if(m_InfoWebViewDialog != null) {
      m_InfoWebViewDialog.Close();
    }
  }

  private void GoToPvpLeagueTopScreen() {
    // The flag and the target scene are set together. UpdateScene then reports isFinish, and
    // FinishScene changes to nextSceneName.
    isFinish = true;
    nextSceneName = SceneManager.SceneName.PvpLeagueTop;
  }

  // アップデート
  protected override bool UpdateScene() {
    return isFinish;
  }

  //  終了処理
  protected override void FinishScene() {
    SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
  }
}
