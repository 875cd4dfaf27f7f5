/*
 * Shows another user's team decks read-only, using the public profile held by PvpLeagueProxy.
 * InitDeck spawns a WidgetTeamDeck with editing and deck selection turned off. Init is reported
 * done once the widget has loaded. The back button targets the scene PeekLastScene gives, and the
 * widget is despawned on the way out.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public class ScenePvpLeagueOtherUserDeck : SceneTop<ScenePvpLeagueOtherUserDeck> {
  private WidgetTeamDeck widgetTeamDeck = null;

  /// <summary> 初期化 </summary>
  protected override void InitScene() {
    GameObject sceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
    InitDeck(sceneUI.transform);
  }

  private void InitDeck(Transform ui) {
    PublicUser partnerClubUser = SingletonMono<PvpLeagueProxy>.instance.PublicProfileDto.user;
    WidgetTeamDeck.Options options = new WidgetTeamDeck.Options();


    // With no user, players or decks, no widget is spawned and widgetTeamDeck stays null, which
    // IsFinishInitScene then checks for.
    if (partnerClubUser == null || partnerClubUser.players == null || partnerClubUser.players.decks == null) {
      return;
    }

    // Display-only setup: bonus effects are hidden, editing and deck switching are off, long tap
    // is allowed, and the widget starts on the user's current team deck.
    options.isHideBonusEffects = true;
    options.decks = partnerClubUser.players.decks;
    options.playersByInventoryId = partnerClubUser.players.playersByInventoryId;
    options.backButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Footer.BackButton");
    options.backButtonPressed = OnBackButtonPressed;
    options.autoButtonPressed = null;
    options.isEditable = false;
    options.isLongTappable = true;
    options.isDeckSelectable = false;
    options.matchResultPlayerData = null;
    options.noticeText = null;
    options.startDeckId = partnerClubUser.players.currentTeamDeckId;
    options.backgroundType = PlayerItemEnums.BackgroundTypes.GREEN;
    options.clubName = partnerClubUser.name;

    widgetTeamDeck = WidgetTeamDeck.Spawn(ui, options);

    // The loading animation starts right after spawning, while IsFinishInitScene waits for
    // IsWidgetLoaded.
    SingletonMono<TransitionManager>.instance.PlayLoadingAnimation();
  }

  /// <summary> シーンの初期化終了確認 </summary>
  protected override bool IsFinishInitScene() {
    return widgetTeamDeck == null || widgetTeamDeck.IsWidgetLoaded;
  }

  /// <summary> 遷移前に戻るボタン処理 </summary>
  /// <param name="param"></param>
  private void OnBackButtonPressed(object param) {
    isFinish = true;
    // The next scene is whatever PeekLastScene returns at the moment back is pressed.
    nextSceneName = SingletonMono<SceneManager>.instance.PeekLastScene();
  }

  /// <summary> 更新処理 初期化完了後呼び出し </summary>
  protected override bool UpdateScene() {
    return isFinish;
  }

  /// <summary> シーン終了 呼び出し元で DeSpown されるのである程度で </summary>
  protected override void FinishScene() {
    // The widget is released before ChangeScene moves on to the scene chosen by the back button.
    SpawnPoolUtility.SafeDespawn(widgetTeamDeck);
    SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
  }
}
