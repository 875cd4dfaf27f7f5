/*
 * Runs the player evolution screen: the user picks a max-level player from a list, chooses partner
 * players of the same star count, confirms on a widget and sends the evolution through
 * EvolutionProxy, then watches an animation and any achievement popup before the scene loads
 * itself again. SetListOrWidgetActive swaps between the list window and the evolution widget and
 * keeps the footer in step. The flow's state lives in isChoosingPartner, the widget's active flag,
 * and PlayerListWindow's static checked set and tap mode. Most taps end in CheckOkButtonAndTitle,
 * so the OK button and titles follow that state. InitScene wires the callbacks and fetches the
 * parts every other method uses, so it must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FOX3api;
using Torravan;

public class ScenePlayerEvolution : SceneTop<ScenePlayerEvolution>
{
	//子ウィジェット
	private WidgetCommonTitleBar widgetCommonTitleBar = null;
	private WidgetPlayerEvolution widgetPlayerEvolution = null;
	//Player list object
	private PlayerListWindow playerListScript = null;
	private UnityEngine.GameObject ui = null; //sceneのUIパーツをアタッチしたもの  他でも使うのでクラス変数
	private WidgetCommonFooter footer = null;
	/// <summary>
	/// First UIButton under the footer's next button; CheckOkButtonAndTitle sets its isEnabled
	/// separately from whether the next button is visible.
	/// </summary>
	private UIButton okButton = null;
	/// <summary>
	/// True during partner selection. It stays true on the confirmation widget shown right after
	/// the evolving player is picked, and it decides which branch OK and Back take in
	/// WidgetButtonPressed.
	/// </summary>
	private bool isChoosingPartner;
	private UnityEngine.GameObject titleLabel = null;
	private string doEvolutionText = string.Empty;
	/// <summary>
	/// Set in ExecuteEvolution and cleared only by a failed or unsuccessful response or by the
	/// cancel button of the confirmation dialog; while it is true, footer presses are ignored.
	/// </summary>
	private bool isEvolutionExecuting = false; // 進化実行中管理bool
	/// <summary>
	/// Evolving player captured before the request, so the animation can show the state before
	/// evolution next to the proxy's player after the response.
	/// </summary>
	private FOX3api.Player playerBefore;
	private UnityEngine.GameObject evolutionPrefab;
	private UnityEngine.Transform finishBtn;
	private bool isPlayingAnimation = false;
	private EvolveAnimation evolveComponent;
	private AchievementList achievementList;
	/// <summary>
	/// Achievement stage records from the evolve response; GoToNextScreen shows them once and then
	/// sets this field to null.
	/// </summary>
	private Dictionary<int, int> newStageRecordByAchievementId;

	/// <summary>
	/// Players in the current deck. Filled at the end of InitScene and added to the disabled set
	/// whenever partners are being chosen.
	/// </summary>
	private FOX3api.Player[] m_localPlayersInDecks;
	//シーンで使うメンバ変数
	private List<FOX3api.Player> localCheckedPlayers = new List<FOX3api.Player>();
	/// <summary>
	/// Info panel items shown on the list header; here only the cost panel.
	/// </summary>
	private List<PlayerListWindow.InfoPanelItems> panelItems = new List<PlayerListWindow.InfoPanelItems> {
		PlayerListWindow.InfoPanelItems.cost
	};
	/// <summary>
	/// Reused set that holds exactly the players currently disabled in the list; each
	/// DisablePlayersInList call rebuilds it from scratch.
	/// </summary>
	private HashSet<FOX3api.Player> m_disabledPlayersInList = new HashSet<FOX3api.Player>();

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void InitScene ()
	{
		// Scene UI root; every Find and Create below hangs off it.
		ui = SceneManager.instance.GetNowSceneUI();
		//BGを表示
		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		WidgetCommonFooter.Options optionsFooter = new WidgetCommonFooter.Options ();
		// Back and next both go to WidgetButtonPressed, which tells them apart by the name of the
		// pressed GameObject.
		optionsFooter.backButtonPressed = WidgetButtonPressed;
		optionsFooter.nextButtonPressed = WidgetButtonPressed;
		optionsFooter.middleButtonPressed = UnckeckButtonPressed;
		optionsFooter.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Playerlist.Uncheck");
		optionsFooter.backType = WidgetCommonFooter.BackType.Middle;
		optionsFooter.OffSendDisableOnClickAtNext = true;

		footer = WidgetCommonFooter.Create(ui, optionsFooter);
		// The uncheck button appears only while the partner list is visible; see
		// SetListOrWidgetActive.
		footer.MiddleButton.SetActive(false);
		okButton = footer.NextButton.GetComponentsInChildren<UIButton>()[0];

		//ヘッダ表示
		Header.MenuHeader headerMenu = Header.MenuHeader.ShowInGameObject(ui, false);
		headerMenu.SetPointMode(Header.MenuHeader.PointMode.Training);

		finishBtn = ui.transform.FindChild ("finishBtn");
		UIEventTrigger finishUI = finishBtn.FindChild ("BtnBg14").GetComponent<UIEventTrigger> ();
		finishBtn.FindChild ("textLayer").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Skip");
		// The finish button first skips the animation, then shows achievements, then leaves; see
		// GoToNextScreen.
		finishUI.onRelease.Add(new EventDelegate(GoToNextScreen));


		// Register player evolve proxy callback
		SingletonMono<EvolutionProxy>.instance.SetCompleteCallback(EvolutionResponseCallback);
		SingletonMono<EvolutionProxy>.instance.SetFailedCallback(EvolutionFailedCallback);

		// Set evolution players on list
		SetEvolvePlayersOnList();

		// Must run before CheckOkButtonAndTitle, which reads the widget's active state.
		InitEvolutionWidget();

		// Evolution state check for the ok button and title label
		CheckOkButtonAndTitle();

		// The title bar is created after the first title check. SetupSceneTitle skips a null title
		// bar, so that first call only updates titleLabel.
		widgetCommonTitleBar = WidgetCommonTitleBar.Create(ui, "Icons_Evolution", SingletonMono<LocalizationProxy>.instance.GetKey("Evolution.BestPlayers"));

		doEvolutionText = SingletonMono<LocalizationProxy>.instance.GetKey("Training.Evolution");
		
		// Read last. DisablePlayersInList uses it only once isChoosingPartner is true, and no init
		// step sets that flag.
		m_localPlayersInDecks = PlayerProxy.instance.GetLocalPlayersInCurrentDeck();
	}

	/// <summary>
	/// Replaces the list's disabled set with the given players, plus every current deck player
	/// while partners are being chosen. Example: the trained player and a challenge player, with
	/// three distinct deck players, give five disabled entries; duplicates collapse in the HashSet.
	/// </summary>
	private void DisablePlayersInList(List<FOX3api.Player> players)
	{
		m_disabledPlayersInList.Clear();
		m_disabledPlayersInList.UnionWith(players);

		if (isChoosingPartner) {
			m_disabledPlayersInList.UnionWith(m_localPlayersInDecks);
		}
		playerListScript.DisablePlayers(m_disabledPlayersInList);
	}

	/// <summary>
	/// Used once the partner limit is reached. Every listed player that is neither checked nor in
	/// the current deck is disabled, so no more players can be checked until the next tap below the
	/// limit re-enables them.
	/// </summary>
	private void DisableAllUncheckedPlayersInList()
	{
		FOX3api.Player[] nowPlayers = PlayerListWindow.GetPlayersInsideList();
		List<FOX3api.Player> uncheckedList = new List<FOX3api.Player>();

		for (int index = 0; index < nowPlayers.Length; ++index) {
			bool isCurPlayerOfDeck = DeckProxy.instance.IsPlayerInCurrentDeck(nowPlayers[index]);
			if (false == PlayerListWindow.playersChecked.Contains(nowPlayers[index]) &&  
				isCurPlayerOfDeck == false) {
				uncheckedList.Add(nowPlayers[index]);
			}
		}

		DisablePlayersInList(uncheckedList);
	}

	/// <summary>
	/// Clears every partner check and leaves only the evolving player disabled, plus deck players
	/// through partner mode. It then pushes the list's checked set, as it stands after unchecking,
	/// to the proxy and the widget icons.
	/// </summary>
	private void UnckeckButtonPressed(object param)
	{
		playerListScript.UncheckAllPlayers();
		DisablePlayersInList(new List<FOX3api.Player>{EvolutionProxy.instance.trainedPlayer});
		SingletonMono<EvolutionProxy>.instance.SetEvolutionPartners(PlayerListWindow.playersChecked);
		widgetPlayerEvolution.SetTrainingPartnerIcons(PlayerListWindow.playersChecked);
	}

	/// <summary>
	/// 進化リクエストのコールバック
	/// </summary>
	private void EvolutionResponseCallback(HttpCommand command, object dto)
	{
		// Only player_evolve is handled. On success the sound and animation start and
		// isEvolutionExecuting stays true, which blocks footer input until the scene finishes;
		// otherwise the flag is cleared so the user can try again.
		switch(command){
		//育成先プレイヤー＋育成ペットの一覧取得.
		case HttpCommand.player_evolve:
			if (EvolutionProxy.instance.EvolutionSuccess) {
				SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Revolution);
				StartAnimation(this.playerBefore, EvolutionProxy.instance.trainedPlayer);
			} else {
				isEvolutionExecuting = false;
			}
			// Achievement records are kept whenever a dto comes back, whether or not the evolution
			// succeeded.
			if (dto != null) {
				FOX3api.PlayerEvolutionOutDto data = (FOX3api.PlayerEvolutionOutDto)dto;
				this.newStageRecordByAchievementId = data.newStageRecordByAchievementId;
			}
			break;
		}
	}

	private void EvolutionFailedCallback(HttpResponseError err)
	{
		// Clearing the flag re-enables the footer buttons and ExecuteEvolution.
		isEvolutionExecuting = false;
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override bool UpdateScene ()
	{
		// The list window is destroyed on the frame where isFinish becomes true, before
		// FinishScene changes the scene.
		CheckPlayerListUnload();
		return isFinish;
	}

	private void CheckPlayerListUnload()
	{
		if (isFinish) {
			GameObjectHelper.SafeDestroyComponentObject(playerListScript);
		}
	}

	/// <summary>
	/// 終了
	/// </summary>
	protected override void FinishScene ()
	{
		// nextSceneName is set to Home by GoToPreviousScreen or to PlayerEvolution by Finish; the
		// latter loads this same scene again.
		SceneManager.instance.ChangeScene (nextSceneName, true);
	}

	/// <summary>
	/// Scene初期化が終わっているか
	/// </summary>
	/// <value><c>true</c> if this instance is finish init scene; otherwise, <c>false</c>.</value>
	protected override bool IsFinishInitScene ()
	{
		// Init stays pending until the list window exists and has loaded its player items.
		return null != playerListScript && playerListScript.isPlayerItemsLoaded;

	}

	/// <summary>
	/// Fills the list with evolvable candidates from GetMaxLevelPlayers. With none, the list still
	/// opens but shows a message, with the pager and filters off. The TP value starts at 0 because
	/// no evolution has been chosen yet.
	/// </summary>
	private void SetEvolvePlayersOnList()
	{
		playerListScript = PlayerListWindow.instance;
		FOX3api.Player[] evolutionPlayers = GetMaxLevelPlayers();

		PlayerListWindow.SetPlayersOnList(evolutionPlayers);
		if (evolutionPlayers.Length > 0) {
			ui.transform.Find ("PlayerListWindow").gameObject.SetActive (true);
			playerListScript.showAsPopPup = true;
			playerListScript.InitVisuals (SceneManager.instance.GetNowSceneName ());
			playerListScript.tapMode = PlayerListWindow.TapMode.SINGLE_TAP;
			playerListScript.tapActionCallback = this.PlayerTapAction;

			PlayerItemSpecialIconSetup playerIconSetup;
			playerIconSetup = new PlayerItemSpecialIconSetup();
			playerIconSetup.isNew = true;
			playerIconSetup.isStatusEvolve = true;
			playerIconSetup.isStatusInTeam = true;
			playerIconSetup.isStatusChallenge = true;
			playerIconSetup.hasKadai = true;
			playerIconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
			playerListScript.IconSetup=playerIconSetup;

		} else {
			SetupNoPlayerItems();
		}

		// titleLabel is looked up here, so SetupSceneTitle works only after this method has run.
		titleLabel = ui.transform.Find ("title_bar/textLayer").gameObject;

		playerListScript.SetTPValue(0);
		playerListScript.ShowInfoLabels(panelItems);
	}

	private void SetupNoPlayerItems()
	{
		ui.transform.Find ("PlayerListWindow").gameObject.SetActive (true);
		playerListScript.showAsPopPup = true;
		playerListScript.InitVisuals (SceneManager.instance.GetNowSceneName ());
		playerListScript.ShowListMessage (SingletonMono<LocalizationProxy>.instance.GetKey("Evolution.NoPLayersToEvolve"));
		playerListScript.GetCarouselControl().GetPagerControl().gameObject.SetActive(false);
		playerListScript.GetWidgetCommonFilter().EnableFilterButtons(false);
		playerListScript.GetWidgetCommonFilter().ShowEmpty(false);
	}

	/// <summary>
	/// Writes the title to the scene's own label and, once it exists, to the common title bar.
	/// </summary>
	private void SetupSceneTitle(string title)
	{
		titleLabel.GetComponent<UILabel>().text= title;
		if (widgetCommonTitleBar != null) {
			widgetCommonTitleBar.SetText(title);
		}
	}

	private void ShowDialogMessage(string title,string buttonText,string message,SimpleButtonBase.buttonCallBack callback)
	{
		//Dialog初期化
		NormalDialog.InitParam param = new NormalDialog.InitParam ();
		param.title = title;
		param.buttonCenter = buttonText;
		param.message = message;
		param.callback = callback;
		param.buttonType = DialogBase.ButtonType.One;

		NormalDialog.Create (ui, param);
	}

	/// <summary>
	/// The widget starts hidden; PlayerItemCallback is its hook back into partner selection.
	/// </summary>
	private void InitEvolutionWidget()
	{
		widgetPlayerEvolution = ui.transform.Find ("WidgetPlayerEvolution").GetComponent<WidgetPlayerEvolution>();
		widgetPlayerEvolution.AddPlayerItemCallback(PlayerItemCallback);
		widgetPlayerEvolution.gameObject.SetActive(false);
	}


	/// <summary>
	/// ウィジェットボタンが押された時のコールバック
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void GoToPreviousScreen(object param)
	{
		nextSceneName = SceneManager.SceneName.Home;
		isFinish = true;
	}

	/// <summary>
	/// プレイヤーアイテムおしたか
	/// </summary>
	/// <param name="mode">Mode.</param>
	private void PlayerTapAction(PlayerListWindow.TapMode mode)
	{
		// The first disabled entry depends on the mode. In CHECKING the evolving player stays
		// disabled; in SINGLE_TAP the player just tapped is the one becoming the evolving player.
		// The current challenge player is added whenever there is one.
		List<FOX3api.Player> playersToDisable = new List<FOX3api.Player>();
		playersToDisable.Add(mode == PlayerListWindow.TapMode.CHECKING ? EvolutionProxy.instance.trainedPlayer : PlayerListWindow.lastTouchedItem);
		FOX3api.Player currChallengePlayer = ChallengeProxy.instance.GetCurrentChallengePlayer();
		if (currChallengePlayer != null) {
			playersToDisable.Add(currChallengePlayer);
		}
		PlayerItemSpecialIconSetup playerIconSetup;
		playerIconSetup = new PlayerItemSpecialIconSetup();
		playerIconSetup.isNew = true;
		playerIconSetup.isStatusEvolve = true;
		playerIconSetup.isStatusInTeam = true;
		playerIconSetup.isStatusChallenge = true;
		playerIconSetup.hasKadai = true;
		playerIconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;

		switch(mode){
		case PlayerListWindow.TapMode.SINGLE_TAP:
			// SINGLE_TAP picks the evolving player. The list is refilled with max-level players of
			// the same star count, the check limit becomes the rarity's reqNumForEvolution, and
			// taps switch to CHECKING before the confirmation widget is shown.
			ConfigRarity rarity = PlayerProxy.instance.GetConfigRarityForId(PlayerListWindow.lastTouchedItem.rarity);

			SingletonMono<EvolutionProxy>.instance.SetEvolutionPlayer(PlayerListWindow.lastTouchedItem);
			widgetPlayerEvolution.SetTrainedPlayer(PlayerListWindow.lastTouchedItem);
			widgetPlayerEvolution.GetPlayerItemBig().AddTapCallback(OnBigPlayerItemTapped);

			// The cost shows 0 while the proxy reports that the player cannot evolve.
			int cost = EvolutionProxy.instance.CanPlayerEvolve() ? EvolutionProxy.instance.GetEvolutionCost(): 0;
			widgetPlayerEvolution.SetTPCost(cost);

			FOX3api.Player[] playersSameRarity = PlayerProxy.instance.GetPlayersWithStars(rarity.stars, false);
			playersSameRarity = GetMaxLevelPlayers(playersSameRarity);
			playerListScript.RefreshPlayerIconsWithPlayersList(playersSameRarity);
			playerListScript.SetMaxCheckablePlayers(rarity.reqNumForEvolution);

			playerListScript.tapMode = PlayerListWindow.TapMode.CHECKING;

			playerListScript.IconSetup= playerIconSetup;

			SetListOrWidgetActive(false, true, false);
			// Set before DisablePlayersInList, so deck players are disabled as well.
			this.isChoosingPartner = true;
			this.DisablePlayersInList(playersToDisable);
			break;
		case PlayerListWindow.TapMode.CHECKING:
			// At the limit, every remaining unchecked player is disabled. Below it, only the
			// evolving and challenge players are, which re-enables the rest after an uncheck.
			if (playerListScript.IsMaxSelectableReached()) {
				DisableAllUncheckedPlayersInList();
			} else {
				this.DisablePlayersInList(playersToDisable);
			}
			CheckTPCostColor();
			break;
		default:
			break;
		}

		CheckOkButtonAndTitle ();
	}

	private void CheckOkButtonAndTitle()
	{
		// OK is shown when the widget is up or when at least one partner is checked. On the widget
		// it is enabled by CanPlayerEvolve; on the list, only by TP sufficiency. Example: the
		// partner list with two checks but too few TP shows a visible but disabled OK.
		bool checkedPartnersOrSelectedEvolver = ((this.isChoosingPartner) && (PlayerListWindow.playersChecked.Count > 0)) ||
			widgetPlayerEvolution.gameObject.activeSelf;
		// OK Button
		footer.NextButton.SetActive(checkedPartnersOrSelectedEvolver);

		if (widgetPlayerEvolution.gameObject.activeSelf) {
			okButton.isEnabled = EvolutionProxy.instance.CanPlayerEvolve();
		} else {
			okButton.isEnabled = EvolutionProxy.instance.IsTPEnough();
		}

		CheckTitleLabel();
	}

	/// <summary>
	/// When TP is short the cost text turns red and the next button is disabled; otherwise the text
	/// is white. The color is applied to both the list header and the widget.
	/// </summary>
	private void CheckTPCostColor()
	{
		bool tpEnough = EvolutionProxy.instance.IsTPEnough();
		UnityEngine.Color tpCostColor = tpEnough ? UnityEngine.Color.white : UnityEngine.Color.red;
		playerListScript.SetTPLabelColor(tpCostColor);
		widgetPlayerEvolution.SetTPCostColor(tpCostColor);
		footer.SetNextButtonState(tpEnough);
	}

	private void NotifyNoPartnerPlayers(int requiredPlayers)
	{
		ShowDialogMessage(SingletonMono<LocalizationProxy>.instance.GetKey("Evolution.NoPartnerPlayers"),
			SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
			SingletonMono<LocalizationProxy>.instance.GetKey("Evolution.YouNeedPlayersToRunEvolution", requiredPlayers.ToString()),
			delegate(object param) {
				DialogBase.CurrentClose();
			});
	}

	private void PlayerItemCallback(string action)
	{
		SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
		// Reached from the widget. Reopens the partner list with the cost header on, then warns
		// when same-star candidates are too few. With reqNumForEvolution 3, three or fewer
		// candidates raise the dialog.
		isChoosingPartner = true;
		SetListOrWidgetActive(true, false, true);
		playerListScript.ShowInfoLabels(panelItems, true);

		CheckOkButtonAndTitle();

		ConfigRarity rarity = PlayerProxy.instance.GetConfigRarityForId(PlayerListWindow.lastTouchedItem.rarity);
		FOX3api.Player[] playersSameRarity = PlayerProxy.instance.GetPlayersWithStars(rarity.stars, false);
		playersSameRarity = GetMaxLevelPlayers(playersSameRarity);

		if (playersSameRarity.Length <= rarity.reqNumForEvolution) {
			NotifyNoPartnerPlayers(rarity.reqNumForEvolution);
		}
	}

	/// <summary>
	/// Tapping the big player item acts like the footer Back button, so it returns from the widget
	/// to the best-players list.
	/// </summary>
	private void OnBigPlayerItemTapped()
	{
		SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Back);
		this.WidgetButtonPressed(this.footer.BackButton);
		this.CheckOkButtonAndTitle();
	}

	void WidgetButtonPressed(object param)
	{
		// All footer input is ignored while an evolution request or its animation is in progress.
		if (isEvolutionExecuting) {
			return;
		}
		// Branches on the name of the pressed button's GameObject, so the footer buttons must keep
		// the names ButtonBack and ButtonOk.
		switch(((param as UnityEngine.GameObject)).name){
		case "ButtonBack":
			// Back from the widget drops the evolving player's partners and checks, re-enables
			// every player and rebuilds the original candidate list in single-tap mode. The icon
			// setup here leaves out isStatusEvolve, unlike the other setups in this scene.
			if (widgetPlayerEvolution.gameObject.activeSelf) {
				isChoosingPartner = false;
				localCheckedPlayers.Clear();
				PlayerListWindow.playersChecked.Clear();
				DisablePlayersInList(new List<FOX3api.Player>());
				playerListScript.RecreatePlayerList(this.GetMaxLevelPlayers(), false);
				playerListScript.tapMode = PlayerListWindow.TapMode.SINGLE_TAP;

				// 対象を下記に変えているので、ここで更新
				PlayerItemSpecialIconSetup playerIconSetup;
				playerIconSetup = new PlayerItemSpecialIconSetup();
				playerIconSetup.isNew = true;
				playerIconSetup.isStatusInTeam = true;
				playerIconSetup.isStatusChallenge = true;
				playerIconSetup.hasKadai = true;
				playerIconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
				playerListScript.IconSetup = playerIconSetup;

				SetListOrWidgetActive(true, false, false);
				playerListScript.ShowInfoLabels(panelItems, false);
			} else if (isChoosingPartner) {
				SetCachedCheckedPlayersOnList();
				SetListOrWidgetActive(false, true, false);
			} else {
				GoToPreviousScreen (param);
				SingletonMono<EvolutionProxy>.instance.CleanProxy();
			}
			break;
		case "ButtonOk":
			// This branch is picked by isChoosingPartner, not by the visible panel. The flag is
			// still true on the widget right after a single tap or after backing out of the
			// partner list, so OK there commits the current checks as partners.
			if (isChoosingPartner) {
				isChoosingPartner = false;
				SingletonMono<EvolutionProxy>.instance.SetEvolutionPartners(PlayerListWindow.playersChecked);
				widgetPlayerEvolution.SetTrainingPartnerIcons(PlayerListWindow.playersChecked);
				// Cached copy, so a later Back from the partner list can restore these checks.
				localCheckedPlayers = new List<FOX3api.Player>(PlayerListWindow.playersChecked);
				CheckPartnersInDeck ();
				int cost = EvolutionProxy.instance.GetEvolutionCost();
				playerListScript.SetTPValue(cost);
				widgetPlayerEvolution.SetTPCost(cost);
				SetListOrWidgetActive(false, true, false);
				if (!EvolutionProxy.instance.IsTPEnough()) {
					ScenePlayerTraining.ShowNotEnoughTPDialog(EvolutionProxy.instance.GetEvolutionCost().ToString());
				}
			} else {
				// Evolution runs only from the confirmation widget.
				if (widgetPlayerEvolution.gameObject.activeSelf){
					ExecuteEvolution();
				}
			}
			break;
		default:
			break;

		}
		CheckOkButtonAndTitle();
	}

	private void CheckTitleLabel()
	{
		// The title follows the state, checked in order: widget active, then partner selection,
		// then the best-players list. The info button shows only on that list, and only when an
		// ENHANCE info URL exists.
		if (widgetPlayerEvolution.gameObject.activeSelf) {
			SetupSceneTitle(SingletonMono<LocalizationProxy>.instance.GetKey("Evolution.Confirm.Title"));
		}else if (isChoosingPartner) {
			SetupSceneTitle(SingletonMono<LocalizationProxy>.instance.GetKey("Evolution.PartnerPlayers"));
			playerListScript.HideInfoButton();
		}else {
			SetupSceneTitle(SingletonMono<LocalizationProxy>.instance.GetKey("Evolution.BestPlayers"));
			if (HomeProxy.instance.InfoURLExists(HomeProxy.INFO_TYPE.ENHANCE)) {
				playerListScript.SetInfoButton();
			}
		}
	}

	/// <summary>
	/// Keeps players that are at max level, below MAX_STARS_LEVEL stars and not locked for
	/// evolution; with null input it filters all local players. Example: a max-level player one
	/// star below the cap is kept, while one at the cap is dropped. The order follows the source
	/// sequence.
	/// </summary>
	private FOX3api.Player[] GetMaxLevelPlayers(FOX3api.Player[] players = null)
	{
		IEnumerator enumerator;
		if(players == null) {
			enumerator = PlayerProxy.instance.GetLocalPlayers(false).GetEnumerator();
		} else {
			enumerator = players.GetEnumerator();
		}
		
		List<FOX3api.Player> evolutionPlayers = new List<FOX3api.Player>();
		
		while (enumerator.MoveNext()) {
			FOX3api.Player p = (FOX3api.Player)enumerator.Current;
			ConfigRarity testRarity = PlayerProxy.instance.GetConfigRarityForId(p.rarity);
			if(PlayerProxy.instance.IsMaxLevelPlayer(p) 
				&& testRarity.stars < PlayerProxy.instance.MAX_STARS_LEVEL
				&& testRarity.lockEvolution == false) {
				evolutionPlayers.Add((FOX3api.Player)enumerator.Current);
			}
		}
		
		return evolutionPlayers.ToArray();
	}
	
	/// <summary>
	/// Switches between list and widget. The widget gets the evolve label, the Normal back type and
	/// a white cost; the list gets the go label, the Middle back type and a color based on TP.
	/// headerActive also writes the current evolution cost to the list header.
	/// </summary>
	private void SetListOrWidgetActive(bool listActive, bool widgetActive, bool headerActive)
	{
		playerListScript.ShowInfoLabels(panelItems, headerActive);
		if(headerActive) {
			playerListScript.SetTPValue(EvolutionProxy.instance.GetEvolutionCost());
		}
		widgetPlayerEvolution.gameObject.SetActive(widgetActive);
		playerListScript.gameObject.SetActive(listActive);
		// Uncheck is offered only on the partner list.
		footer.MiddleButton.SetActive(isChoosingPartner && listActive);
		if (widgetActive) {
			footer.SetNextButtonText(doEvolutionText);
			footer.SetBackType(WidgetCommonFooter.BackType.Normal);
			widgetPlayerEvolution.SetTPCostColor(UnityEngine.Color.white);
		} else {
			footer.SetNextButtonText(SingletonMono<LocalizationProxy>.instance.GetKey("Footer.GoButton"));
			footer.SetBackType(WidgetCommonFooter.BackType.Middle);
			CheckTPCostColor();
		}

		// Any open filter dropdown is closed on every switch.
		playerListScript.GetWidgetCommonFilter().CloseOpenedList();
	}

	private void CheckPartnersInDeck()
	{
		if (EvolutionProxy.instance.HasDeckPlayer()) {
			string message = SingletonMono<LocalizationProxy>.instance.GetKey("Training.HasDeckPlayer");
			ScenePlayerTraining.ShowDialog(message);
		}
	}

	/// <summary>
	/// Variant used for the animation: the widget switches itself over for the animation instead of
	/// being hidden, and the list is hidden.
	/// </summary>
	private void SetListOrWidgetActiveForAnimation(bool listActive)
	{
		widgetPlayerEvolution.ChangeActiveForAnimation();
		playerListScript.gameObject.SetActive(listActive);
		footer.MiddleButton.SetActive(isChoosingPartner && listActive);
	}

	/// <summary>
	/// Copies the cached list into an array for SetCheckedPlayers.
	/// </summary>
	private void SetCachedCheckedPlayersOnList()
	{
		FOX3api.Player[] checkedPlayers = new FOX3api.Player[localCheckedPlayers.Count];
		localCheckedPlayers.CopyTo(checkedPlayers);
		PlayerListWindow.SetCheckedPlayers(checkedPlayers);
	}

	/// <summary>
	/// The flag stops repeated taps from sending a second request. playerBefore is taken before the
	/// request, so the animation has the player as it was before evolution.
	/// </summary>
	private void ExecuteEvolution()
	{
		if (isEvolutionExecuting) {
			return;
		}
		isEvolutionExecuting = true;
		playerBefore = EvolutionProxy.instance.trainedPlayer;
		CheckRaritiesInPlayers ();
	}

	void CheckRaritiesInPlayers()
	{
		UnityEngine.GameObject sceneUI = SceneManager.instance.GetNowSceneUI();
		// With a kadai warning, the request waits for the confirmation dialog; otherwise it is
		// sent at once.
		if(widgetPlayerEvolution.showKadaiWarning) {
			ScenePlayerTraining.ShowTrainingConfirmationDialog(sceneUI, false, widgetPlayerEvolution.showKadaiWarning, OnDialogButtonPressed);
		} else {
			EvolutionProxy.instance.ExecuteEvolution();
		}
	}

	void OnDialogButtonPressed(object param)
	{
		// The dialog passes the button position as a boxed int. Right confirms and sends the
		// request; Left cancels and clears isEvolutionExecuting so OK works again.
		DialogBase.ButtonPosition position = (DialogBase.ButtonPosition)(int)param;
		switch (position) {
		case DialogBase.ButtonPosition.Right:
			DialogBase.CurrentClose();
			EvolutionProxy.instance.ExecuteEvolution();
			break;
		case DialogBase.ButtonPosition.Left:
			DialogBase.CurrentClose();
			isEvolutionExecuting = false;
			break;
		default:
			break;
		}
	}

	private void StartAnimation (FOX3api.Player playerBefore, FOX3api.Player playerAfter)
	{
		// The prefab is loaded on first use and cached in the field.
		if (evolutionPrefab == null) {
			evolutionPrefab = BundleResource.Load<UnityEngine.GameObject> ("Init/AnimationData/Evolution/Evolution_Main.prefab");
		}
		UnityEngine.GameObject animObject = NGUITools.AddChild (ui, evolutionPrefab);
		evolveComponent = animObject.GetComponent<EvolveAnimation>();
		// The widget's big item is moved under the animation's before slot, so the widget no
		// longer holds it; the after slot gets a new item for the evolved player.
		widgetPlayerEvolution.GetPlayerItemBig ().transform.SetParent(evolveComponent.playerItemBefore.transform, false);
		PlayerItemBig.Spawn(evolveComponent.playerItemAfter, playerAfter, false);
		List<PlayerItem> trainingPartners = widgetPlayerEvolution.GetPlayerItems ();
		// Partner items are made inert so taps and drags cannot act on them during the animation.
		for (int i = 0, max = trainingPartners.Count; i < max; i++) {
			trainingPartners[i].SetTapMode(PlayerListWindow.TapMode.NONE);
			trainingPartners[i].GetComponent<UIDragScrollView>().enabled = false;
		}
		UnityEngine.Transform partnersT = widgetPlayerEvolution.GetTrainingPartnersTransform();
		evolveComponent.StartAnimation (playerBefore.rarity, trainingPartners, partnersT, OnAnimationEnd);
		// The footer, title bar and list are hidden, and the finish button takes over input.
		SetListOrWidgetActiveForAnimation (false);
		footer.gameObject.SetActive (false);
		widgetCommonTitleBar.SetActive(false);
		this.finishBtn.gameObject.SetActive (true);
		isPlayingAnimation = true;
	}

	private void OnAnimationEnd()
	{
		// Once the animation is over, the finish button's text changes from the skip label to the
		// tap prompt.
		this.finishBtn.FindChild ("textLayer").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("LoginBonus.Tap");
		isPlayingAnimation = false;
	}

	/// <summary>
	/// Shows the achievement popup under the top camera; its finish event leads into Finish.
	/// </summary>
	private void ShowAchievements(){
		UnityEngine.GameObject achievementPrefab = BundleResource.Load<UnityEngine.GameObject>("Init/AnimationData/Achievement/AchievementGet.prefab");
		UnityEngine.GameObject gameObject = NGUITools.AddChild(UIManager.instance.topCamera.gameObject, achievementPrefab);
		this.achievementList = gameObject.AddComponent<AchievementList>();
		this.achievementList.Init (this.newStageRecordByAchievementId);
		this.achievementList.OnFinishEvent = Finish;
	}

	/// <summary>
	/// Each tap moves one step forward: skip a running animation, then show pending achievements
	/// once, then finish. The record dictionary is set to null after showing, so the next tap
	/// finishes.
	/// </summary>
	private void GoToNextScreen()
	{
		if (isPlayingAnimation) {
			evolveComponent.SkipAnimation();
			isPlayingAnimation = false;
			this.finishBtn.FindChild ("textLayer").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("LoginBonus.Tap");

		}else if(this.newStageRecordByAchievementId != null && this.newStageRecordByAchievementId.Count > 0){
			ShowAchievements ();
			this.newStageRecordByAchievementId = null;
		} else {
			Finish();
		}
	}
	
	/// <summary>
	/// Destroys any achievement popup, then sets PlayerEvolution as the next scene, so this scene
	/// loads again, and flags the scene to finish.
	/// </summary>
	private void Finish()
	{
		if (this.achievementList != null) {
			UnityEngine.Object.Destroy(this.achievementList.gameObject);
			this.achievementList = null;
		}

		SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
		nextSceneName = SceneManager.SceneName.PlayerEvolution;
		isFinish = true;
	}

}
