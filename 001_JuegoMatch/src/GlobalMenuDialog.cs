/*
 * Shows the global navigation menu as a single instance and, once it has animated closed, moves to
 * the scene chosen by the last button pressed. Create adds the component or returns the existing
 * instance. Init parents the menu prefab under the current scene UI, binds each button from
 * buttonList to OnClickButton and disables locked entries. Update then runs the Step machine frame
 * by frame: intro animation, waiting for input, outro animation, then End, where OnClose navigates
 * and the menu object and component are destroyed. OnClickButton only starts closing while in the
 * Update step, and the chosen button is kept in result until OnClose reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Torravan;
using Menu;
using GameHome;
using FOX3api;

public class GlobalMenuDialog : SingletonMono<GlobalMenuDialog>{
  enum Step{
    Init,
    DialogIn,
    Update,
    DialogOut,
    End,
    Ended,
  };

  /// <summary>
  /// Home, Present and Close take 0 to 2, and the menu entries continue at 3 to 17. The two digits
  /// in each menu name match the child path it is bound to in buttonList, e.g. Menu_2_1 is "2/1".
  /// </summary>
  enum Buttons {
    Home,
    Present,
    Close,

    Menu_1_0 =  3,
    Menu_1_1 = 4,
    Menu_1_2 = 5,
    Menu_1_3 = 6,
    Menu_2_0 = 7,
    Menu_2_1 = 8,
    Menu_2_2 = 9,
    Menu_3_0 = 10,
    Menu_3_1 = 11,
    Menu_3_2 = 12,
    Menu_3_3 = 13,
    Menu_4_0 = 14,
    Menu_4_1 = 15,
    Menu_4_2 = 16,
    Menu_4_3 = 17,
  }

  /// <summary>
  /// Intro cutoff in normalized animation time: 3/15 = 0.2. Once both animators pass a fifth of
  /// their current state, the intro is snapped to its end.
  /// </summary>
  const float DIALOG_IN_TIME = (3.0f / 15f);

  /// <summary>
  /// Scenes for which DefaultEnabled reports true. Order does not matter, since the array is only
  /// searched with Array.IndexOf.
  /// </summary>
  static SceneManager.SceneName[] enableSceneList = {
    // 下部ボタン系
    SceneManager.SceneName.Achievement,
    SceneManager.SceneName.AdventureLeagueSelect,
    SceneManager.SceneName.AdventureTeamSelect,
    SceneManager.SceneName.ChallengeKadaiSelect,
    SceneManager.SceneName.ChallengeKadaiReady,
    SceneManager.SceneName.DivergenceList,
    SceneManager.SceneName.DivergenceRoadMap,
    SceneManager.SceneName.EventList,
    SceneManager.SceneName.EventStageSelect,
    SceneManager.SceneName.Friend,
    SceneManager.SceneName.FriendDeck,
    SceneManager.SceneName.FriendSearch,
    SceneManager.SceneName.GachaResult,
    SceneManager.SceneName.HeadCoachList,
    SceneManager.SceneName.Home,
    SceneManager.SceneName.HomeOtherMenu,
    SceneManager.SceneName.HomeSerialCode,
    SceneManager.SceneName.HomeOption,
    SceneManager.SceneName.Inventory,
    SceneManager.SceneName.KadaiHeadCoach,
    SceneManager.SceneName.KadaiHeadCoachCompare,
    SceneManager.SceneName.KadaiPlayer,
    SceneManager.SceneName.KadaiPlayerDetail,
    SceneManager.SceneName.LeagueRankMatchRanking,
    SceneManager.SceneName.LeagueRankMatchRecord,
    SceneManager.SceneName.LeagueRankMatchSelect,
    SceneManager.SceneName.LeagueRankMatchTop,
    SceneManager.SceneName.MatchLeagueTop,
    SceneManager.SceneName.MatchChallengeTop,
    SceneManager.SceneName.PlayerTraining,
    SceneManager.SceneName.PlayerEvolution,
    SceneManager.SceneName.PlayerRebirth,
    SceneManager.SceneName.PlayerList,
    SceneManager.SceneName.PresentBox,
    SceneManager.SceneName.ShopCoin,
    SceneManager.SceneName.ShopGacha,
    SceneManager.SceneName.ShopGachaDetail,
    SceneManager.SceneName.ShopGachaFree,
    SceneManager.SceneName.TeamDeck
  };

  // GlobalMenuDialog.Buttons = ゲームオブジェクト名
  static Dictionary<GlobalMenuDialog.Buttons, String> buttonList = new Dictionary<Buttons, string>(){
    {Buttons.Home, "HomeBtn"},
    {Buttons.Present, "PresentBtn"},
    {Buttons.Close, "CloseBtn"},

    {Buttons.Menu_1_0, "1/0"},
    {Buttons.Menu_1_1,"1/1"},
    {Buttons.Menu_1_2, "1/2"},
    {Buttons.Menu_1_3, "1/3"},

    {Buttons.Menu_2_0, "2/0"},
    {Buttons.Menu_2_1, "2/1"},
    {Buttons.Menu_2_2, "2/2"},

    {Buttons.Menu_3_0, "3/0"},
    {Buttons.Menu_3_1,"3/1"},
    {Buttons.Menu_3_2, "3/2"},
    {Buttons.Menu_3_3, "3/3"},

    {Buttons.Menu_4_0, "4/0"},
    {Buttons.Menu_4_1,"4/1"},
    {Buttons.Menu_4_2, "4/2"},
    {Buttons.Menu_4_3, "4/3"},
  };

  /// <summary>
  /// Only Update and OnClickButton change the step. It starts at Init, so the first frame moves it
  /// to DialogIn.
  /// </summary>
  Step step = Step.Init;
  GameObject dialog;
  Animator dialogAnimator;
  Animator backAnimator;
  /// <summary>
  /// Last button passed to OnClickButton, read by OnClose once the outro ends. A click during the
  /// outro still overwrites it and so changes where the menu navigates.
  /// </summary>
  Buttons result;

  // GlobalMenuDialog.Buttons = SimpleSpriteButton
  Dictionary<Buttons, SimpleSpriteButton> buttons = new Dictionary<Buttons,SimpleSpriteButton>();

  /// <summary>
  /// True when the current scene is listed in enableSceneList. The lookup is wrapped in a profiler
  /// sample.
  /// </summary>
  public static bool DefaultEnabled(){
    ProfilerUtility.BeginSample("GlobalMenuDialog::DefaultEnabled()");
    bool result = System.Array.IndexOf(enableSceneList, SingletonMono<SceneManager>.instance.GetNowSceneName()) >= 0;
    ProfilerUtility.EndSample();
    return result;
  }

  public static GlobalMenuDialog Create(GameObject go){

    // Returns the existing instance without touching go, so a second call adds no second component
    // or menu.
    if (instance != null){ return instance; }

    GlobalMenuDialog ret = go.AddComponent<GlobalMenuDialog>();
    ret.Init();
    
    return ret;
  }

  /// <summary>
  /// Takes the same path as the Close button, so it only starts closing if the menu is in the
  /// Update step.
  /// </summary>
  public static void CloseCurrent(){
    if (instance == null) return;
    instance.OnClickButton(Buttons.Close);
  }

  /// <summary>
  /// Reads the singleton's step, not this component's. It is true from the start of the intro until
  /// the outro finishes, and false in Init, End and Ended.
  /// </summary>
  public bool IsVisible(){
    switch (instance.step){
    case Step.DialogIn:
    case Step.Update:
    case Step.DialogOut:
      return true;
    default:
      return false;
    }
  }

  void Init(){

    GameObject sceneRoot = SingletonMono<SceneManager>.instance.GetNowSceneUI();

    GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/GlobalMenuDialog.prefab" );

    dialog = NGUITools.AddChild(sceneRoot, prefab);

    UIPanel panel = dialog.GetComponent<UIPanel>();
    // Panel depth is 101 once the tutorial is finished and 74 while it is running.
    panel.depth = SingletonMono<TutorialProxy>.instance.IsTutorialFinished ? 101 : 74;
    
    Transform root = dialog.transform.FindChild("Dialog");
    dialogAnimator = root.gameObject.GetComponent<Animator>();
    backAnimator = dialog.transform.FindChild("Back").gameObject.GetComponent<Animator>();

    foreach (var p in buttonList){

      Buttons type = p.Key;
      String buttonName = p.Value;

      // Names like "1/0" are hierarchy paths, so this finds child "0" under child "1" of the
      // Dialog root. Each button reports its Buttons value to OnClickButton.
      Transform button = root.FindChild(buttonName);
      SimpleSpriteButton simpleButton = button.gameObject.GetOrCreate<SimpleSpriteButton>(OnClickButton, type);

      buttons.Add(type, simpleButton);
    }


    // Runs after the loop because it indexes buttons by key, and those entries must already exist.
    InitButtons();


    // チュートリアルゲーム中なら先に進める
    SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode();
  }

  /// <summary>
  /// Disables the menu entries whose feature is locked: Menu_1_1, Menu_1_2 (also when PvP is off),
  /// Menu_1_3, Menu_2_1 and Menu_2_2. Nothing here re-enables an entry.
  /// </summary>
  private void InitButtons()
  {
    if (TutorialProxy.IsChallengeLocked())
    {
      buttons[Buttons.Menu_1_1].SetEnable(false, true, true);
    }
    if (!SingletonMono<PvpLeagueProxy>.instance.IsPvpEnabled() || TutorialProxy.IsPvpLocked())
    {
      buttons[Buttons.Menu_1_2].SetEnable(false, true, true);
    }
    if (TutorialProxy.IsEventsLocked())
    {
      buttons[Buttons.Menu_1_3].SetEnable(false, true, true);
    }

    if (TutorialProxy.IsManagerLocked())
    {
      buttons[Buttons.Menu_2_1].SetEnable(false, true, true);
    }
    if (TutorialProxy.IsAbilityLocked())
    {
      buttons[Buttons.Menu_2_2].SetEnable(false, true, true);
    }
  }

  /// <summary>
  /// Records the button and advances the tutorial on every call, but only changes step while in
  /// Update, so clicks during the intro or outro do not start a second close. Without a dialog
  /// object it skips the outro and goes straight to End.
  /// </summary>
  void OnClickButton(object param){

    result = (Buttons)param;

    SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode();

    if (step == Step.Update){
      if (dialog != null){
        if (dialogAnimator != null && backAnimator != null){
          dialogAnimator.Play("NormalDialogOut");
          backAnimator.Play("NormalDialogBackOut");
          // Speed is reset to 1 because the intro left both animators frozen at 0.
          dialogAnimator.speed = 1;
          backAnimator.speed = 1;
        }
        step = Step.DialogOut;
      }else{
        step = Step.End;
      }
    }
  }

  /// <summary>
  /// Leaves the scene through the current scene's own JumpScene method, found by reflection. The
  /// class name is "Scene" plus the current scene name, e.g. Home gives SceneHome, and the
  /// component of that name on the scene object receives nextSceneName. Without force, asking for
  /// the scene already shown does nothing.
  /// </summary>
  void ChangeScene(SceneManager.SceneName nextSceneName, bool force = false){
    SceneManager.SceneName nowSceneName = SingletonMono<SceneManager>.instance.GetNowSceneName();

    if (!force && nowSceneName == nextSceneName) return;

    GameObject go = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
    string sceneClassName = "Scene"+nowSceneName.ToString();
    Component sceneComponent = go.GetComponent(sceneClassName);
    Type sceneType = Type.GetType(sceneClassName);
    System.Reflection.MethodInfo mi = sceneType.GetMethod("JumpScene");
    object[] param = new object[] { nextSceneName };
    mi.Invoke(sceneComponent, param);
  }

  /// <summary>
  /// Runs once, from the End step, and navigates according to result. Close and any value not
  /// listed do nothing.
  /// </summary>
  private void OnClose(){
    bool isForce;
    switch (result){
    case Buttons.Home:
      Page part = Page.Home;
      // Already on Home: the home scene switches to its Home page in place. Otherwise nowPage is
      // set first, then the scene changes to Home.
      if (SingletonMono<SceneManager>.instance.GetNowSceneName() == SceneManager.SceneName.Home) {
        SingletonMono<SceneHome>.instance.MoveToMenuPage(part);
      }
      else{
        SceneHome.nowPage = part;
        ChangeScene(SceneManager.SceneName.Home);
      }
      break;
    case Buttons.Present:
      ChangeScene(SceneManager.SceneName.PresentBox);
      break;
    case Buttons.Close:
      break;
    case Buttons.Menu_1_0:
      // isForce is computed before matchType is overwritten, so choosing Adventure while on
      // AdventureLeagueSelect in another match type still reloads the scene.
      isForce = SingletonMono<MatchProxy>.instance.matchType != MatchProxy.MatchTypes.Adventure;
      SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Adventure;
      ChangeScene(SceneManager.SceneName.AdventureLeagueSelect, isForce);
      break;
    case Buttons.Menu_1_1:
      isForce = SingletonMono<MatchProxy>.instance.matchType != MatchProxy.MatchTypes.Exhibition;
      SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
      ChangeScene(SceneManager.SceneName.MatchChallengeTop, isForce);
      break;
    case Buttons.Menu_1_2:
      // isForce is captured before the call and used by whichever of the three continuations
      // StartLeagueRankMach runs: the opening scene, the match top, or a ranking fetch.
      isForce = SingletonMono<MatchProxy>.instance.matchType != MatchProxy.MatchTypes.Pvp;
      SingletonMono<PvpLeagueProxy>.instance.StartLeagueRankMach(
        () => {
          ChangeScene(SceneManager.SceneName.LeagueRankOpening, isForce);
        }, 
        () => {
          ChangeScene(SceneManager.SceneName.LeagueRankMatchTop, isForce);
        }, 
        () => {
          // The communication mark stays up during the ranking request and is hidden on both
          // success and failure. The previous season and league ids are stored on the proxy before
          // the fetch.
          SingletonMono<CommMarkPanel>.instance.SetDisp(true);
          int sid = SingletonMono<HomeProxy>.instance.GetPvpPreviusSeason();
          int lid = SingletonMono<HomeProxy>.instance.GetPvpPreviusLeague();
          RankingType rankingType = SingletonMono<PvpLeagueProxy>.instance.GetCurrentSelectedRankingType();

          SingletonMono<PvpLeagueProxy>.instance.RankingSeasonId = sid;
          SingletonMono<PvpLeagueProxy>.instance.RankingLeagueId = lid;

          SingletonMono<PvpLeagueProxy>.instance.GetRanking(sid, lid, rankingType, (PvpRankingOutDto rankingDto) => {
            SingletonMono<CommMarkPanel>.instance.SetDisp(false);
            ChangeScene(SceneManager.SceneName.LeagueRankMatchRanking, isForce);
          }, () => SingletonMono<CommMarkPanel>.instance.SetDisp(false));
        },
        null
      );
      break;
    case Buttons.Menu_1_3:
      ChangeScene(SceneManager.SceneName.EventList);
      break;
    case Buttons.Menu_2_0:
      ChangeScene(SceneManager.SceneName.TeamDeck);
      break;
    case Buttons.Menu_2_1:
      ChangeScene(SceneManager.SceneName.KadaiHeadCoach);
      break;
    case Buttons.Menu_2_2:
      ChangeScene(SceneManager.SceneName.KadaiPlayer);
      break;
    case Buttons.Menu_3_0:
      ChangeScene(SceneManager.SceneName.PlayerTraining);
      break;
    case Buttons.Menu_3_1:
      ChangeScene(SceneManager.SceneName.PlayerEvolution);
      break;
    case Buttons.Menu_3_2:
      ChangeScene(SceneManager.SceneName.PlayerRebirth);
      break;
    case Buttons.Menu_3_3:
      // Fills the player list from the local players before switching to PlayerList.
      PlayerListWindow.SetPlayersOnList(SingletonMono<PlayerProxy>.instance.GetLocalPlayers(true), false);
      ChangeScene(SceneManager.SceneName.PlayerList);
      break;
    case Buttons.Menu_4_0:
      ChangeScene(SceneManager.SceneName.ShopGacha);
      break;
    case Buttons.Menu_4_1:
      ChangeScene(SceneManager.SceneName.ShopGachaFree);
      break;
    case Buttons.Menu_4_2:
      // Both shop entries go to ShopCoin and differ only in mode. Example: on ShopCoin in Coin
      // mode, Menu_4_3 finds a different mode, sets isForce to true and reloads ShopCoin even
      // though the scene name is unchanged.
      isForce = SingletonMono<ShopProxy>.instance.mode != ShopProxy.Mode.Coin;
      SingletonMono<ShopProxy>.instance.mode = ShopProxy.Mode.Coin;
      ChangeScene(SceneManager.SceneName.ShopCoin, isForce);
      break;
    case Buttons.Menu_4_3:
      isForce = SingletonMono<ShopProxy>.instance.mode != ShopProxy.Mode.PointExchange;
      SingletonMono<ShopProxy>.instance.mode = ShopProxy.Mode.PointExchange;
      ChangeScene(SceneManager.SceneName.ShopCoin, isForce);
      break;
    }
  }



  void Update(){
    switch (step){
    case Step.Init:
      step = Step.DialogIn;
      break;
    case Step.DialogIn:
      if (dialogAnimator != null && backAnimator != null){
        AnimatorStateInfo dstate = dialogAnimator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo bstate = backAnimator.GetCurrentAnimatorStateInfo(0);
        // Both animators must pass DIALOG_IN_TIME. The intro is then jumped to its last frame and
        // frozen at speed 0, and the tutorial is given the Menu_4_1 button's widget.
        if (dstate.normalizedTime >= DIALOG_IN_TIME && bstate.normalizedTime >= DIALOG_IN_TIME){
          dialogAnimator.Play("NormalDialogIn", 0, 1.0f);
          backAnimator.Play("NormalDialogBackIn", 0, 1.0f);
          dialogAnimator.speed = 0;
          backAnimator.speed = 0;

          SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(buttons[Buttons.Menu_4_1].transform.FindChild("Button").GetComponent<UIWidget>());

          step = Step.Update;
        }
      }
      break;
    case Step.Update:
      // The device back key acts like Close and also plays the back sound.
      if (DetectBackKey.IsBackKey()){
        SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Back);
        OnClickButton(Buttons.Close);
      }
      break;
    case Step.DialogOut:
      if (dialogAnimator != null && backAnimator != null){
        AnimatorStateInfo dstate = dialogAnimator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo bstate = backAnimator.GetCurrentAnimatorStateInfo(0);
        // Waits until both outro animations complete, then holds them on their last frame.
        if (dstate.normalizedTime >= 1.0f && bstate.normalizedTime >= 1.0f){
          dialogAnimator.Play("NormalDialogOut", 0, 1.0f);
          backAnimator.Play("NormalDialogBackOut", 0, 1.0f);
          dialogAnimator.speed = 0;
          backAnimator.speed = 0;
          step = Step.End;
        }
      }
      break;
    case Step.End:
      // The step becomes Ended before OnClose runs, so later frames skip this case. Destroy only
      // takes effect at the end of the frame.
      step = Step.Ended;
      OnClose();
      Destroy(dialog);
      Destroy(this);
      break;
    case Step.Ended:
      break;
    }
  }

}
