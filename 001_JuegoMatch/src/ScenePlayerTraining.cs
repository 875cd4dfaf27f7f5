/*
 * Runs the player training screen. The user first picks one player to train from the shared player
 * list, then checks up to MAX_TRAINABLE partner players and confirms. Selections live in
 * PlayerListWindow's static lastTouchedItem and playersChecked. This scene mirrors them into
 * partner slot icons and passes their inventory ids to TrainingProxy, which holds the trained
 * player, the partners, the cost and the experience. EnableListOrInterface switches between the
 * list and the training panel and resets the footer and header each time. Server replies come back
 * through TrainingResult; a player_training reply ends the scene toward TrainingResult.
 */
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Menu;
using UnityEngine;
using Torravan;

public class ScenePlayerTraining : SceneTop<ScenePlayerTraining>
{
	/// <summary>
	/// Cap on how many partners can be checked in the list; it is passed to SetMaxCheckablePlayers.
	/// </summary>
	private const int MAX_TRAINABLE = 10;

	private delegate void CallbackBtn();
	private delegate void CallbackPartner(int partnerIndex);

	private TrainingInterface trainingInterface;

	/// <summary>
	/// Icons built in the partner slots; entry i shows playersChecked[i] in slot "Partner" + (i +
	/// 1). SetPartnersOnPosition rebuilds the whole list.
	/// </summary>
	private List<PlayerItem> trainingPartners = new List<PlayerItem>();
	/// <summary>
	/// Holds only the non-null slot scripts from trainingInterface.partnerPlayers, each told its
	/// original index.
	/// </summary>
	private List<PartnerPlayerScript> partnerScripts = new List<PartnerPlayerScript>();
	/// <summary>
	/// True only while InitScene runs, so the first OnTrainingPlayerPressed call plays no sound.
	/// </summary>
	private bool isInitializing;
	/// <summary>
	/// Set when training succeeds so FinishScene keeps the proxy state for the result scene.
	/// </summary>
	private bool cacheTraining;
	private PlayerItemBig currentTrainedPlayer;
	private PlayerListWindow playerListWindow;
	/// <summary>
	/// -1 means no player is chosen yet; UpdateTitleLabels then shows "-", and SetTrainedPlayer
	/// compares against it to ignore re-selecting the same player.
	/// </summary>
	private int trainedPlayerInventoryId = -1;
	/// <summary>
	/// Partner slot tapped last; cleared when a player is checked in the list.
	/// </summary>
	private PartnerPlayerScript currentScript;
	/// <summary>
	/// Once true, CheckFooterTrainingButton stops changing the next button.
	/// </summary>
	private bool wasTrained = false;

	// Settings
	private WidgetCommonFooter footer;
	private WidgetCommonTitleBar widgetCommonTitleBar;
	private SkillsPentagon pentagon;
	private static NormalDialog dialog;
	/// <summary>
	/// Mirrors list visibility as last set by EnableListOrInterface; the execute and back handlers
	/// branch on it.
	/// </summary>
	private bool isListMode;
	/// <summary>
	/// Copy of the checked players taken when the list opens for partner checking; back restores it
	/// to drop the edits made since.
	/// </summary>
	private List<Player> localCheckedPlayers = new List<Player>();
	/// <summary>
	/// Copied from the proxy on entry; tells the back handler to leave the scene instead of
	/// returning to target selection. Cleared once the list is shown with no trained player.
	/// </summary>
	private bool showingTrainedPlayerImmediately;
	/// <summary>
	/// Players greyed out in the list, rebuilt by RefreshDisabledPlayers or
	/// CheckCheckedAndDisabledPlayers.
	/// </summary>
	private HashSet<Player> m_disabledPlayersInList = new HashSet<Player>();

	/// <summary>
	/// Next is enabled when the training is affordable, or whenever the list is in checking mode so
	/// a partner selection can be confirmed without enough points. After a successful training the
	/// button is left as it is.
	/// </summary>
	private void CheckFooterTrainingButton()
	{
		if ((footer == null) || wasTrained) {
			return;
		}

		var interfaceEnabled = TrainingProxy.instance.CanDoTraining() || (isListMode && (playerListWindow.tapMode == PlayerListWindow.TapMode.CHECKING));
		footer.SetNextButtonState(interfaceEnabled);
	}

	/// <summary>
	/// Call order matters. InitVisuals creates trainingInterface and footer, which InitPlayerList,
	/// InitPentagon and OnTrainingPlayerPressed all use.
	/// </summary>
	protected override void InitScene()
	{
		if (TutorialProxy.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_1)
			CommMarkPanel.instance.SetDisp(true);
		var currentSceneUI = SceneManager.instance.GetNowSceneUI();

		Header.MenuHeader.ShowInGameObject(currentSceneUI, false);
		isInitializing = true;
		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
		// Callbacks must be registered before any TrainPlayer call can reply.
		InitTrainingProxy();
		InitVisuals();
		InitPlayerList();
		SetDefaultSort();

		widgetCommonTitleBar = WidgetCommonTitleBar.Create(currentSceneUI, "Icons_Training", LocalizationProxy.instance.GetKey("Training.TargetPlayer"));
		ShowDataPanel(false);
		InitPentagon();
		// Opens the list in single-tap mode to pick the target, skipping the icon refresh and the
		// tutorial; FinishedFadeInScene shows the tutorial later.
		OnTrainingPlayerPressed(true);
		// Called directly because CheckFooterTrainingButton would also enable it in checking mode.
		footer.SetNextButtonState(TrainingProxy.instance.CanDoTraining());

		// Coming back from the result screen re-selects the last trained player as
		// lastTouchedItem, so SetFirstVisualSetup rebuilds the panel for them. The proxy flag
		// holds IsFinishInitScene until the big player image loads.
		if (isSecondTraining()) {
			PlayerListWindow.lastTouchedItem = TrainingProxy.instance.GetLastResult().trainedPlayer;
			TrainingProxy.instance.ShowTrainedPlayerImmediately = true;
		} else {
			showingTrainedPlayerImmediately = TrainingProxy.instance.ShowTrainedPlayerImmediately;
		}
		SetFirstVisualSetup();

		isInitializing = false;
	}

	/// <summary>
	/// Writes a default sort only when none is saved for each sub-scene, so a sort the user chose
	/// is kept. Target selection gets 1 and partner selection gets 0.
	/// </summary>
	private void SetDefaultSort()
	{
		var savedSort = WidgetCommonFilter.IsSortSavedForScene(SceneManager.SceneName.TrainingPlayerSelection);
		if (!savedSort)
		{
			WidgetCommonFilter.SaveDefaultSortForScene(SceneManager.SceneName.TrainingPlayerSelection, 1, false);
		}

		var savedSortPartner = WidgetCommonFilter.IsSortSavedForScene(SceneManager.SceneName.TrainingPlayerPartner);
		if (!savedSortPartner)
		{
			WidgetCommonFilter.SaveDefaultSortForScene(SceneManager.SceneName.TrainingPlayerPartner, 0, false);
		}
	}

	/// <summary>
	/// Opens straight on the training panel when a trained player should be shown right away;
	/// otherwise it opens on the list.
	/// </summary>
	private void SetFirstVisualSetup()
	{
		if (showingTrainedPlayerImmediately || isSecondTraining())
		{
			SetupTrainingInterface();
			EnableListOrInterface(false, true);
		}
		else
		{
			EnableListOrInterface(true, false);
		}
	}

	/// <summary>
	/// True only when arriving from TrainingResult and the proxy still holds a last result.
	/// </summary>
	private bool isSecondTraining()
	{
		return (SceneManager.instance.GetPrevSceneName() == SceneManager.SceneName.TrainingResult) && (TrainingProxy.instance.GetLastResult() != null);
	}

	private void InitPentagon()
	{
		pentagon = trainingInterface.pentagon;
		pentagon.Init();
	}

	private void InitTrainingProxy()
	{
		TrainingProxy.instance.SetCompleteCallback(TrainingResult);
		TrainingProxy.instance.SetFailedCallback(TrainingFailed);
	}

	/// <summary>
	/// Builds the sprite name from the primary position's short name, e.g. a short name "FW" gives
	/// "PlayerPosition_FW".
	/// </summary>
	private void UpdateTrainingText(Player player)
	{
		var playerInfo = PlayerProxy.instance.GetPlayerByConfigId(player.id);
		var position = PlayerProxy.instance.GetPositionShortName(playerInfo.position1);
		trainingInterface.playerPosition.spriteName = "PlayerPosition_" + position;
	}

	/// <summary>
	/// Loads every local player into the static list and routes list taps to PlayerTapAction. The
	/// CHECKING mode set here is switched to SINGLE_TAP by OnTrainingPlayerPressed later in
	/// InitScene.
	/// </summary>
	private void InitPlayerList()
	{
		PlayerListWindow.SetPlayersOnList(PlayerProxy.instance.GetLocalPlayers(true), false);
		PlayerListWindow.SubSceneName = SceneManager.SceneName.TrainingPlayerSelection;
		playerListWindow = PlayerListWindow.instance;
		playerListWindow.showAsPopPup = true;
		playerListWindow.InitVisuals(SceneManager.instance.GetNowSceneName());
		playerListWindow.tapActionCallback = PlayerTapAction;
		playerListWindow.SetMaxCheckablePlayers(MAX_TRAINABLE);
		playerListWindow.SetTPValue(0);
		SetExperienceValue(0);
		playerListWindow.tapMode = PlayerListWindow.TapMode.CHECKING;
		playerListWindow.GetInfoHeader().gameObject.SetActive(true);
		if (TutorialProxy.instance.IsInTutorial)
		{
			playerListWindow.SetCarouselControlEnabled(false);
		}
		ShowInfoObjects(false);
		AddTapListenersInInterface();
		// Snapshot taken so a later back press has something to restore.
		localCheckedPlayers = new List<Player>(PlayerListWindow.playersChecked);
	}

	/// <summary>
	/// The footer maps middle to uncheck-all, next to OnExecuteButtonPressed and back to
	/// OnBackButtonPressed.
	/// </summary>
	private void InitVisuals()
	{
		GameObject currentSceneUI = SceneManager.instance.GetNowSceneUI();
		trainingInterface = currentSceneUI.transform.Find("TrainingInterface").GetComponent<TrainingInterface>();

		var footerOptions = new WidgetCommonFooter.Options();
		footerOptions.middleButtonPressed = OnMiddleButotonPressed;
		footerOptions.middleButtonLabel = LocalizationProxy.instance.GetKey("Playerlist.Uncheck");
		footerOptions.nextButtonPressed = OnExecuteButtonPressed;
		footerOptions.nextButtonLabel = LocalizationProxy.instance.GetKey("Training.Train");
		footerOptions.backButtonPressed = OnBackButtonPressed;
		footerOptions.backType = WidgetCommonFooter.BackType.Middle;
		footerOptions.OffSendDisableOnClickAtNext = true;
		footer = WidgetCommonFooter.Create(SceneManager.instance.GetNowSceneUI(), footerOptions);

		UpdateTitleLabels();
	}

	/// <summary>
	/// With level 25 and a rarity max of 50 the subtitle reads "Lv. 25/50". The conditional reads
	/// trainingPlayer only when an id is set. The cost is shown negated, so a cost of 300 displays
	/// "-300".
	/// </summary>
	private void UpdateTitleLabels()
	{
		trainingInterface.title.text = LocalizationProxy.instance.GetKey("PlayerMenu.Training");
		var player = TrainingProxy.instance.trainingPlayer;
		string levelString = trainedPlayerInventoryId < 0 ? "-" : player.level + "/" + PlayerProxy.instance.GetConfigRarityForId(player.rarity).maxLevel;
		trainingInterface.subtitle.text = "Lv. " + levelString;
		trainingInterface.requiredTP.text = (-TrainingProxy.instance.GetTrainingCost()).ToString();
	}

	private void SetCustomHeaderTextTo(string text)
	{
		widgetCommonTitleBar.SetText(text);
	}

	/// <summary>
	/// Matches by inventoryId rather than by Player instance, scanning the whole set.
	/// </summary>
	private bool ContainsInDisabled(int inventoryId)
	{
		for (int i = 0, n = m_disabledPlayersInList.Count; i < n; i++)
		{
			if (m_disabledPlayersInList.ElementAt(i).inventoryId == inventoryId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Highlights the widget the current tutorial step points at, and does nothing once the
	/// tutorial is finished.
	/// </summary>
	private void ShowTutorial()
	{
		if (TutorialProxy.instance.IsTutorialFinished)
			return;

		switch (TutorialProxy.instance.CurrentStep)
		{
			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_1:
				CommMarkPanel.instance.SetDisp(false);
				var tutorialGamePlayerId = TutorialProxy.instance.TutorialGachaPlayerInventoryId;
				var allPlayers = playerListWindow.GetAllPlayersGO();

				// Every list item whose inventory id matches the tutorial gacha player is
				// highlighted.
				for (int i = 0, ni = allPlayers.Count; i < ni; i++)
				{
					var playerFlat = allPlayers[i].GetComponent<PlayerItemFlat>();
					if (playerFlat.InventoryId == tutorialGamePlayerId)
					{
						TutorialHelper.instance.ProgressTutorial(playerFlat.GetComponent<UIWidget>());
					}
				}
				break;

			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_2:
				Transform breakButton = SceneManager.instance.GetNowSceneUI().transform.FindChild("TrainingInterface/limitedbreak_base/Panel12");
				TutorialHelper.instance.ProgressTutorial(breakButton.GetComponent<UIWidget>());
				break;

			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_3:
				allPlayers = playerListWindow.GetAllPlayersGO();

				// Only the first enabled coach item is highlighted; the return stops the scan.
				for (int i = 0, n = allPlayers.Count; i < n; i++)
				{
					var playerFlat = allPlayers[i].GetComponent<PlayerItemFlat>();
					if (!ContainsInDisabled(playerFlat.InventoryId) && playerFlat.IsCoach())
					{
						TutorialHelper.instance.ProgressTutorial(playerFlat.GetComponent<UIWidget>());
						return;
					}
				}
				break;

			// This step has no highlight.
			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_4:
				break;

			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_5:
				UIWidget executeButton = footer.GetNextButtonWidget();
				TutorialHelper.instance.ProgressTutorial(executeButton);
				break;

			case TutorialProxy.TUTORIAL_STEP.TRAINING_TOP_6:
				UIWidget executeButtonCopy = footer.GetNextButtonWidget();
				TutorialHelper.instance.ProgressTutorial(executeButtonCopy);
				break;
		}
	}

	/// <summary>
	/// Completion callback from TrainingProxy. A real training sets the finish flags that
	/// UpdateScene and FinishScene act on. A preview reply updates the pentagon comparison.
	/// </summary>
	private void TrainingResult(HttpCommand command, object result)
	{
		switch (command)
		{
			case HttpCommand.player_training:
				TutorialHelper.instance.ProgressTutorialIfTutorialMode();
				wasTrained = true;
				nextSceneName = SceneManager.SceneName.TrainingResult;
				cacheTraining = true;
				isFinish = true;
				break;
			case HttpCommand.player_training_preview:
				UpdatePentagonValuesForPreview((result as FOX3api.PlayerTrainingOutDto).trainedPlayer.parameters);
				CheckFooterTrainingButton();
				break;
		}
		// Lifts the input mask set before TrainPlayer, for either command.
		MenuCollisionMask.instance.Off();
	}

	/// <summary>
	/// Re-enables next according to affordability after it was disabled for the request, and lifts
	/// the input mask.
	/// </summary>
	private void TrainingFailed(HttpResponseError err)
	{
		footer.SetNextButtonState(TrainingProxy.instance.CanDoTraining());
		MenuCollisionMask.instance.Off();
	}

	/// <summary>
	/// Draws the previewed stats over the current ones in the bonus color. If partners are set but
	/// the cost cannot be paid, the shortage dialog is shown right away.
	/// </summary>
	private void UpdatePentagonValuesForPreview(PlayerStats playerPreview)
	{
		pentagon.PentagonColor2 = pentagon.BonusColor;
		pentagon.SetParametersCompare(TrainingProxy.instance.trainingPlayer.parameters, playerPreview);

		if (!TrainingProxy.instance.CanDoTraining() && TrainingProxy.instance.GetTrainingPartners().Count > 0)
		{
			ShowNotEnoughTPDialog(TrainingProxy.instance.GetTrainingCost().ToString());
		}
	}

	private void ShowDataPanel(bool show)
	{
		trainingInterface.dataPanel.SetActive(show);
		UpdateTitleLabels();
	}

	/// <summary>
	/// The big trained player slot returns to target selection on release. Each non-null partner
	/// slot reports taps with its own index.
	/// </summary>
	private void AddTapListenersInInterface()
	{
		AddTapListenerTo(trainingInterface.transform.Find("TrainingPlayer").gameObject, () => OnTrainingPlayerPressed());
		for (int i = 0; i < trainingInterface.partnerPlayers.Count; i++)
		{
			var partner = trainingInterface.partnerPlayers[i];
			if (partner != null)
			{
				partner.SetPlayerCallback(OnPartnerTapped);
				partner.SetPlayerIndex(i);
				partnerScripts.Add(partner);
			}
		}
	}

	/// <summary>
	/// Tapping a partner slot opens the list in checking mode and records which slot was tapped.
	/// </summary>
	private void OnPartnerTapped(GameObject go, int partnerIndex)
	{
		SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
		SetListToChecking();
		EnableListOrInterface(true, false);
		currentScript = go.GetComponent<PartnerPlayerScript>();
		ShowTutorial();
	}

	/// <summary>
	/// Returns to picking the target. The list is set to single tap, proxy-chosen players are
	/// disabled, and icons skip the hasKadai mark.
	/// </summary>
	private void OnTrainingPlayerPressed(bool isInit = false)
	{
		if (!isInitializing)
		{
			SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Back);
		}
		PlayerListWindow.SubSceneName = SceneManager.SceneName.TrainingPlayerSelection;
		playerListWindow.tapMode = PlayerListWindow.TapMode.SINGLE_TAP;
		EnableListOrInterface(true, false);
		RefreshDisabledPlayers();
		ShowInfoObjects(false);
		playerListWindow.IconSetup = new PlayerItemSpecialIconSetup { isNew = true, isStatusInTeam = true, isStatusChallenge = true, hasKadai = false, isStatusTrain = true, boostStatus = PlayerItemEnums.BoostStatus.ENABLED };
		if (!isInit)
		{
			playerListWindow.RefreshPlayerIconsWithPlayersList(PlayerProxy.instance.GetLocalPlayers(false));
			ShowTutorial();
		}
	}

	/// <summary>
	/// Shows or hides the list's level, max-level and position info; the position is empty while no
	/// trained player exists.
	/// </summary>
	private void ShowInfoObjects(bool show)
	{
		playerListWindow.GetInfoHeader().gameObject.SetActive(show);
		playerListWindow.ShowMaxLevelText(show);
		playerListWindow.ShowLvText(show);
		if (TrainingProxy.instance.trainingPlayer != null)
		{
			var playerInfo = PlayerProxy.instance.GetPlayerByConfigId(TrainingProxy.instance.trainingPlayer.id);
			var position = "PlayerPosition_" + PlayerProxy.instance.GetPositionShortName(playerInfo.position1);
			playerListWindow.SetPlayerPosition(position, show);
		} else {
			playerListWindow.SetPlayerPosition(string.Empty, show);
		}
	}

	/// <summary>
	/// Replaces the disabled set with the players TrainingProxy reports for target selection.
	/// </summary>
	private void RefreshDisabledPlayers()
	{
		m_disabledPlayersInList.Clear();
		m_disabledPlayersInList.UnionWith(TrainingProxy.instance.BasePlayersToBeDisabled().Values);
		playerListWindow.DisablePlayers(m_disabledPlayersInList);
	}

	/// <summary>
	/// The snapshot is taken before switching modes so back can undo partner edits. The sub-scene
	/// becomes TrainingPlayerPartner so its own saved sort applies.
	/// </summary>
	private void SetListToChecking()
	{
		localCheckedPlayers = new List<Player>(PlayerListWindow.playersChecked);
		SetListTappingMode(PlayerProxy.instance.GetLocalPlayers(true), PlayerListWindow.TapMode.CHECKING);
		ShowInfoObjects(true);
		CheckCheckedAndDisabledPlayers();
		playerListWindow.IconSetup = new PlayerItemSpecialIconSetup { isNew = true, isStatusInTeam = true, isStatusChallenge = true, hasKadai = true, isStatusTrain = true, isSameName = true, boostStatus = PlayerItemEnums.BoostStatus.ENABLED };
	}

	/// <summary>
	/// Hands the list its own array, because localCheckedPlayers is cleared right after in the back
	/// handler.
	/// </summary>
	private void SetCachedCheckedPlayersOnList()
	{
		var checkedPlayers = new Player[localCheckedPlayers.Count];
		localCheckedPlayers.CopyTo(checkedPlayers);
		PlayerListWindow.SetCheckedPlayers(checkedPlayers);
	}

	/// <summary>
	/// Checking mode uses the partner sub-scene and any other mode uses target selection, which
	/// selects the saved sort for each.
	/// </summary>
	private void SetListTappingMode(Player[] players, PlayerListWindow.TapMode mode)
	{
		var isChecking = mode == PlayerListWindow.TapMode.CHECKING;
		var sceneName = isChecking ? SceneManager.SceneName.TrainingPlayerPartner : SceneManager.SceneName.TrainingPlayerSelection;
		PlayerListWindow.SubSceneName = sceneName;
		playerListWindow.tapMode = mode;
		playerListWindow.RefreshPlayerIconsWithPlayersList(players);
	}

	/// <summary>
	/// The target must already carry a UIEventTrigger; otherwise GetComponent returns null and the
	/// Add call throws.
	/// </summary>
	private void AddTapListenerTo(GameObject go, EventDelegate.Callback callback)
	{
		EventDelegate tapDelegate = new EventDelegate(callback);
		go.GetComponent<UIEventTrigger>().onRelease.Add(tapDelegate);
	}

	/// <summary>
	/// In SINGLE_TAP the target was chosen and the panel is built for them. In CHECKING a partner
	/// was checked or unchecked, so the slots, disabled set and cost color are redone. E.g. 200
	/// points against a cost of 300 turns the label red and disables next.
	/// </summary>
	private void PlayerTapAction(PlayerListWindow.TapMode mode)
	{
		switch (mode)
		{
			case PlayerListWindow.TapMode.SINGLE_TAP:
				playerListWindow.SetTPLabelColor(Color.white);
				playerListWindow.SetLevelUpText(0, 0, false);
				SetupTrainingInterface();
				break;
			case PlayerListWindow.TapMode.CHECKING:
				currentScript = null;
				SetPartnersOnPosition();
				CheckCheckedAndDisabledPlayers();
				var isColorVisible = UserProxy.instance.GetLocalTrainingPoints() >= TrainingProxy.instance.GetTrainingCost();
				Color trainingCostTextColor = isColorVisible ? Color.white : Color.red;
				playerListWindow.SetTPLabelColor(trainingCostTextColor);
				footer.SetNextButtonState(isColorVisible);
				break;
		}

		// The second argument is true only when the cost is positive.
		playerListWindow.SetTPValue(TrainingProxy.instance.GetTrainingCost(), TrainingProxy.instance.GetTrainingCost() > 0);

		UpdateTitleLabels();

		SetExperienceValue(TrainingProxy.instance.GetTotalAcquirableExperience());
		ShowTutorial();
	}

	/// <summary>
	/// Shows the experience still missing to max level after the partners' gain, floored at 0. E.g.
	/// max 10000 and current 7000 leave 3000; a gain of 1200 shows 1800, and a gain of 5000 shows
	/// 0. With no trained player it shows 0.
	/// </summary>
	private void UpdateTrainingExperience()
	{
		var playerExp = 0;
		var player = TrainingProxy.instance.trainingPlayer;

		if (player != null)
		{
			var rarity = PlayerProxy.instance.GetConfigRarityForId(player.rarity);
			var maxExp = TrainingProxy.instance.GetMaxExperienceForRarityAndLevel(player.rarity, rarity.maxLevel);
			var playerRemainingExp = maxExp - TrainingProxy.instance.trainingPlayer.experience;

			if (TrainingProxy.instance.GetTotalAcquirableExperience() > 0)
			{
				playerExp = System.Math.Max(playerRemainingExp - TrainingProxy.instance.GetTotalAcquirableExperience(), 0);
			}
			else {
				playerExp = playerRemainingExp;
			}
		}
		playerListWindow.SetExperienceValue(playerExp);
	}

	/// <summary>
	/// Compares the level at current experience with the level after adding every partner's
	/// experience.
	/// </summary>
	private void SetTrainingValues()
	{
		var totalExperienceToBeAdded = TrainingProxy.instance.GetTotalAcquirableExperience();
		var currentLevel = TrainingProxy.instance.GetLevelForExperienceAndRarity(TrainingProxy.instance.trainingPlayer.rarity, TrainingProxy.instance.trainingPlayer.experience);
		var newLevel = TrainingProxy.instance.GetLevelForExperienceAndRarity(TrainingProxy.instance.trainingPlayer.rarity, TrainingProxy.instance.trainingPlayer.experience + totalExperienceToBeAdded);

		SetLevelUpText(currentLevel, newLevel);
	}

	/// <summary>
	/// The panel shows the gained experience, while the list shows the remaining experience
	/// computed from the proxy.
	/// </summary>
	private void SetExperienceValue(int value)
	{
		trainingInterface.experience.text = value.ToString();
		UpdateTrainingExperience();
	}

	/// <summary>
	/// When the trained player must appear right away, visibility is left to SetFirstVisualSetup
	/// and IsFinishInitScene.
	/// </summary>
	private void SetupTrainingInterface()
	{
		playerListWindow.tapMode = PlayerListWindow.TapMode.CHECKING;
		SetTrainedPlayer();
		if (!TrainingProxy.instance.ShowTrainedPlayerImmediately)
		{
			EnableListOrInterface(false, true);
		}
	}

	private void SetPartnerOnly()
	{
		var index = currentScript.GetPlayerIndex();
		if (partnerScripts.Count == PlayerListWindow.playersChecked.Count)
		{
			PlayerListWindow.playersChecked[index] = PlayerListWindow.lastTouchedItem;
			DestroyImmediate(trainingPartners[index].gameObject);
			partnerScripts[System.Math.Max(trainingPartners.Count - 1, 0)].gameObject.GetComponent<UITexture>().enabled = true;
			trainingPartners[index] = PlayerItem.Create(currentScript.gameObject, PlayerListWindow.lastTouchedItem, null);
			trainingPartners[index].IconSetup = new PlayerItemSpecialIconSetup { boostStatus = PlayerItemEnums.BoostStatus.ENABLED };
		}
		else
		{
			if (!PlayerListWindow.playersChecked.Contains(PlayerListWindow.lastTouchedItem))
			{
				PlayerListWindow.playersChecked.Add(PlayerListWindow.lastTouchedItem);
			}
			SetPartnersOnPosition();
		}
	}

	/// <summary>
	/// Picking a different player resets partners, checked players and proxy state; picking the
	/// same one changes nothing.
	/// </summary>
	private void SetTrainedPlayer()
	{
		if (trainedPlayerInventoryId != PlayerListWindow.lastTouchedItem.inventoryId)
		{
			ClearPartnersList();
			PlayerListWindow.playersChecked.Clear();
			TrainingProxy.instance.CleanProxy();
		}
		else {
			return;
		}

		trainedPlayerInventoryId = PlayerListWindow.lastTouchedItem.inventoryId;
		TrainingProxy.instance.SetTrainingPlayer(trainedPlayerInventoryId);

		if (PlayerListWindow.playersChecked.Contains(PlayerListWindow.lastTouchedItem))
		{
			PlayerListWindow.playersChecked.Remove(PlayerListWindow.lastTouchedItem);
			SetPartnersOnPosition();
		}

		var bigPlayerPosition = trainingInterface.transform.Find("TrainingPlayer").gameObject.transform;
		if (currentTrainedPlayer != null)
		{
			currentTrainedPlayer.Despawn();
		}
		// Shown at 0.7 scale. Its load callback clears ShowTrainedPlayerImmediately, which lets
		// IsFinishInitScene finish.
		currentTrainedPlayer = PlayerItemBig.Spawn(bigPlayerPosition.gameObject,
		                                           PlayerListWindow.lastTouchedItem, true, 
		                                           new Vector2(0.7f, 0.7f), 
		                                           OnPlayerLoadComplete);
		currentTrainedPlayer.gameObject.AddComponent<UIEventTrigger>();
		currentTrainedPlayer.AddTapCallback(() => OnTrainingPlayerPressed());
		ShowDataPanel(true);
		UpdateTrainingText(currentTrainedPlayer.player);
		// The pentagon keeps its old values when the tapped player carries no parameters.
		if (PlayerListWindow.lastTouchedItem.parameters != null && PlayerListWindow.lastTouchedItem.parameters.parameters != null)
		{
			pentagon.SetParameters(PlayerListWindow.lastTouchedItem.parameters);
		}
		// Same level on both sides because no partner experience is added yet.
		SetLevelUpText(PlayerListWindow.lastTouchedItem.level, PlayerListWindow.lastTouchedItem.level);
	}

	/// <summary>
	/// At or past max level the target number is blanked and the max marker is shown. With a max of
	/// 50, 30 to 52 shows "30 ▶" plus blanks, and 30 to 40 shows "30 ▶ 40".
	/// </summary>
	private void SetLevelUpText(int from, int to)
	{
		var maxLevel = PlayerProxy.instance.GetConfigRarityForId(TrainingProxy.instance.trainingPlayer.rarity).maxLevel;
		var toLevelReached = to >= maxLevel;

		var lvText = toLevelReached ? "     " : to.ToString();
		var lvString = from.ToString() + " ▶ " +  lvText;
		trainingInterface.level.text = lvString;
		trainingInterface.maxLevelGO.SetActive(toLevelReached);
		playerListWindow.SetLevelUpText(from, to, toLevelReached);
	}

	/// <summary>
	/// Polled until the list items are loaded and no trained player is still waiting to appear;
	/// meanwhile the panel is kept visible.
	/// </summary>
	protected override bool IsFinishInitScene()
	{
		var isPlayerListInitialized = playerListWindow != null && playerListWindow.isPlayerItemsLoaded;
		if (isPlayerListInitialized && TrainingProxy.instance.ShowTrainedPlayerImmediately)
		{
			EnableListOrInterface(false, true);
		}
		bool retVal = isPlayerListInitialized && !TrainingProxy.instance.ShowTrainedPlayerImmediately;
		if (retVal)
			CommMarkPanel.instance.SetDispForceOff(false);//ここで呼ばないと、消灯後、最初にも存在した異常なUIが出てしまう
		return retVal;
	}

	protected override void FinishedFadeInScene()
	{
		ShowTutorial ();
	}

	private void OnPlayerLoadComplete(PlayerItemBig loadedItem)
	{
		TrainingProxy.instance.ShowTrainedPlayerImmediately = false;
	}

	/// <summary>
	/// Destroys the partner icons and brings back the empty slot art and labels.
	/// </summary>
	private void ClearPartnersList()
	{
		trainingPartners.ForEach(playerItem => Destroy(playerItem.gameObject));
		trainingPartners.Clear();
		SetEmptyPartnersVisible(true);
	}

	/// <summary>
	/// Walks the ten fixed slots, Partner1 to Partner10.
	/// </summary>
	private void SetEmptyPartnersVisible(bool visible)
	{
		var panel = trainingInterface.partnersPanel.transform;
		for (int i = 1; i < 11; i++)
		{
			panel.FindChild("Partner" + i).gameObject.GetComponent<UISprite>().enabled = visible;
			panel.FindChild("Partner" + i).gameObject.transform.FindChild("Label").gameObject.SetActive(visible);
		}
	}

	/// <summary>
	/// Rebuilds all partner icons from playersChecked in order. The count must not exceed the slot
	/// count, because FindChild finds no slot beyond Partner10. A trained player must be set, since
	/// SetTrainingValues reads its rarity.
	/// </summary>
	private void SetPartnersOnPosition()
	{
		var panel = trainingInterface.partnersPanel.transform;
		ClearPartnersList();
		var hasRarityWarning = false;
		for (int i = 0; i < PlayerListWindow.playersChecked.Count; i++)
		{
			var partner = PlayerListWindow.playersChecked[i];
			var itemPosition = panel.FindChild("Partner" + (i + 1));
			var partnerRarity = PlayerProxy.instance.GetConfigRarityForId(partner.rarity);
			var playerItem = PlayerItem.Create(itemPosition.gameObject, partner, null);
			playerItem.SetPlayer(partner);
			playerItem.SetTapMode(PlayerListWindow.TapMode.SINGLE_TAP);
			playerItem.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.SameNamePlayer, IsSamePlayer(partner));
			playerItem.SetTapCallback(TapCallbackItem);
			playerItem.IconSetup = new PlayerItemSpecialIconSetup { boostStatus = PlayerItemEnums.BoostStatus.ENABLED };
			trainingPartners.Add(playerItem);
			itemPosition.gameObject.GetComponent<UISprite>().enabled = false;
			itemPosition.transform.FindChild("Label").gameObject.SetActive(false);
			if (!hasRarityWarning && partnerRarity.stars >= PlayerProxy.WARNING_RARITY_LEVEL)
			{
				hasRarityWarning = true;
			}
		}
		// The proxy receives ids in slot order, and the level preview is recalculated from them.
		TrainingProxy.instance.SetTrainingPartners(GetPlayerItemsInventoryIds(trainingPartners));
		SetTrainingValues();
	}

	/// <summary>
	/// Compares config ids, so another copy of the trained player gets the same-name icon. With no
	/// trained player (id -1) it is always false.
	/// </summary>
	private bool IsSamePlayer(Player player)
	{
		if (TrainingProxy.instance.TrainedPlayerInventoryId > -1)
		{
			return TrainingProxy.instance.trainingPlayer.id == player.id;
		}
		return false;
	}

	/// <summary>
	/// Tapping a placed partner icon reopens the list in checking mode.
	/// </summary>
	private void TapCallbackItem(BasePlayerItem playerItem, PlayerListWindow.TapMode tappingAction)
	{
		EnableListOrInterface(true, false);
		SetListToChecking();
	}

	/// <summary>
	/// Unchecked players in the current deck are disabled. Once the cap is reached every unchecked
	/// player is disabled instead, challenge players always are, and so is the trained player
	/// itself. E.g. at 10 checked, only those ten stay selectable.
	/// </summary>
	private void CheckCheckedAndDisabledPlayers()
	{
		var allPlayers = PlayerProxy.instance.GetLocalPlayers(true);
		m_disabledPlayersInList.Clear();
		var checkedPlayersInventory = playerListWindow.GetInventoriesFromCheckedPlayers();
		var trainingPlayer = TrainingProxy.instance.trainingPlayer;

		for (int i = 0; i < allPlayers.Length; i++)
		{
			bool disabled = !checkedPlayersInventory.Contains(allPlayers[i].inventoryId) && DeckProxy.instance.IsPlayerInCurrentDeck(allPlayers[i]);
			if (playerListWindow.IsMaxSelectableReached())
			{
				disabled = !checkedPlayersInventory.Contains(allPlayers[i].inventoryId);
			}
			disabled = ChallengeProxy.instance.IsChallengePlayer(allPlayers[i].inventoryId) || disabled;
			disabled = disabled || trainingPlayer.inventoryId == allPlayers[i].inventoryId;
			if (disabled)
			{
				m_disabledPlayersInList.Add(allPlayers[i]);
			}
		}
		playerListWindow.DisablePlayers(m_disabledPlayersInList);
	}

	private void AddItemToVisual(Transform parent, PlayerItem item)
	{
		item.gameObject.transform.parent = parent;
		item.gameObject.transform.localScale = Vector3.one;
		item.gameObject.transform.localPosition = Vector3.zero;
	}

	private GameObject getButtonAt(string objectPath)
	{
		return SceneManager.instance.GetNowSceneUI().transform.FindChild(objectPath).gameObject;
	}

	/// <summary>
	/// In the list, next confirms the partners. With none it resets the pentagon to current stats;
	/// with some it requests TrainPlayer(true) and warns about deck partners. On the panel it
	/// trains when affordable, otherwise it shows the shortage dialog.
	/// </summary>
	private void OnExecuteButtonPressed(object param)
	{
		if (isListMode)
		{
			EnableListOrInterface(false, true);
			if (TrainingProxy.instance.GetTrainingPartners().Count <= 0)
			{
				pentagon.SetParameters(TrainingProxy.instance.trainingPlayer.parameters);
			}
			else {
				TrainingProxy.instance.TrainPlayer(true);
				CheckPartnersInDeck();
			}
		}
		else if (TrainingProxy.instance.CanDoTraining()) {
			CheckRaritiesInPlayers();
		} else {
			ShowNotEnoughTPDialog(TrainingProxy.instance.GetTrainingCost().ToString());
		}
		ShowTutorial();
	}

	/// <summary>
	/// The dialog is kept in a static field so its single OK callback can close it.
	/// </summary>
	public static void ShowDialog(string text)
	{
		NormalDialog.InitParam initParam = NormalDialog.InitParam.Create(DialogBase.ButtonType.One, DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Training.HaveDeckPlayers"), text, string.Empty,
			LocalizationProxy.instance.GetKey("Common.Ok"), string.Empty,
			delegate(object param)
			{
				dialog.Close();
			}, null, "Normal", false, null);
		dialog = NormalDialog.Create(SceneManager.instance.GetNowSceneUI(), initParam, false);
	}

	/// <summary>
	/// Keeps the order of the items.
	/// </summary>
	private List<int> GetPlayerItemsInventoryIds(List<PlayerItem> items)
	{
		var trainingIds = new List<int>();

		items.ForEach(playerItem => trainingIds.Add(playerItem.player.inventoryId));

		return trainingIds;
	}

	private void OnMiddleButotonPressed(object param)
	{
		playerListWindow.UncheckAllPlayers();
	}

	/// <summary>
	/// Back while checking partners restores the snapshot and returns to the panel. Back on target
	/// selection leaves the scene. Back in immediate-show mode reloads the list and leaves. Back on
	/// the panel otherwise resets to target selection.
	/// </summary>
	private void OnBackButtonPressed(object param)
	{
		if (isListMode)
		{
			if (playerListWindow.tapMode == PlayerListWindow.TapMode.CHECKING)
			{
				SetCachedCheckedPlayersOnList();
				SetPartnersOnPosition();
				EnableListOrInterface(false, true);
				localCheckedPlayers.Clear();
				SetExperienceValue(TrainingProxy.instance.GetTotalAcquirableExperience());
				UpdateTitleLabels();
			}
			else {
				// After a second training, back goes to the training screen instead of the previous scene.
				nextSceneName = isSecondTraining() ? SceneManager.SceneName.PlayerTraining : SceneManager.instance.PeekLastScene();
				TrainingProxy.instance.CleanProxy();
				isFinish = true;
			}
		}
		else if (showingTrainedPlayerImmediately) {
			PlayerListWindow.SetPlayersOnList(PlayerProxy.instance.GetLocalPlayers(true), false);
			TrainingProxy.instance.CleanProxy();
			nextSceneName = SceneManager.instance.PeekLastScene();
			isFinish = true;
		}
		else {
			trainedPlayerInventoryId = -1;
			TrainingProxy.instance.CleanProxy();
			OnTrainingPlayerPressed();
			EnableListOrInterface(true, false);
			playerListWindow.UncheckAllPlayers();
		}
	}

	#region SceneBase

	/// <summary>
	/// Returns isFinish to the scene base; the list window is destroyed on the frame finishing is
	/// seen.
	/// </summary>
	protected override bool UpdateScene()
	{
		CheckPlayerListUnload();
		return isFinish;
	}

	private void CheckPlayerListUnload()
	{
		if (isFinish) {
			GameObjectHelper.SafeDestroyComponentObject(playerListWindow);
		}
	}

	/// <summary>
	/// The proxy is cleared unless the scene goes to the result screen or a training just
	/// succeeded.
	/// </summary>
	protected override void FinishScene()
	{
		MenuFlow.NextPageName = MenuFlow.PageName.HomeTop;
		var isTranslatingToResult = SceneManager.SceneName.TrainingResult == SceneManager.instance.GetNextSceneName();
		if (!isTranslatingToResult && !cacheTraining)
		{
			TrainingProxy.instance.CleanProxy();
		}
		SceneManager.instance.ChangeScene(nextSceneName);
	}

	#endregion

	#region Interface Methods
	/// <summary>
	/// The middle button appears only in the list with a trained player. Next appears in the
	/// checking list or on the panel, labelled Go or Train. The panel title is set last, so it wins
	/// over the list titles.
	/// </summary>
	public void EnableListOrInterface(bool listVisible, bool interfaceVisible)
	{
		isListMode = listVisible;
		trainingInterface.gameObject.SetActive(interfaceVisible);
		playerListWindow.gameObject.SetActive(listVisible);
		var showMiddleButton = TrainingProxy.instance.trainingPlayer != null && isListMode;
		var footerButtonOn = (isListMode && (playerListWindow.tapMode == PlayerListWindow.TapMode.CHECKING)) || !isListMode;
		footer.SetMiddleButtonActive(showMiddleButton);
		footer.SetNextButtonActive(footerButtonOn);
		if (footerButtonOn)
		{
			var footerLabel = isListMode ? "Footer.GoButton" : "Training.Train";
			footer.SetNextButtonText(LocalizationProxy.instance.GetKey(footerLabel));

			CheckFooterTrainingButton();
			if (isListMode)
			{
				SetCustomHeaderTextTo(LocalizationProxy.instance.GetKey("Training.PartnerSelect"));
				playerListWindow.HideInfoButton();
			}
		}
		else {
			SetCustomHeaderTextTo(LocalizationProxy.instance.GetKey("Training.TargetPlayer"));
			if (HomeProxy.instance.InfoURLExists(HomeProxy.INFO_TYPE.TRAINING))
			{
				playerListWindow.SetInfoButton();
			}
		}
		if (interfaceVisible)
		{
			SetCustomHeaderTextTo(LocalizationProxy.instance.GetKey("Training.Confirm.Title"));
		}

		// Once the list is shown with no trained player, back no longer leaves the scene directly.
		if (listVisible && !showMiddleButton) {
			showingTrainedPlayerImmediately = false;
		}
		// Closes any open filter dropdown on every switch.
		playerListWindow.GetWidgetCommonFilter().CloseOpenedList();
	}

	private void CheckPartnersInDeck()
	{
		var hasPartnersInDecks = TrainingProxy.instance.HasPartnersInDecks();
		if (hasPartnersInDecks)
		{
			var messageKey = LocalizationProxy.instance.GetKey("Training.HasDeckPlayer");
			ShowDialog(messageKey);
		}
	}

	/// <summary>
	/// High-rarity or Kadai partners ask for confirmation first. Otherwise the input is masked,
	/// training starts and next stays disabled until a callback replies.
	/// </summary>
	private void CheckRaritiesInPlayers()
	{
		GameObject parent = SceneManager.instance.GetNowSceneUI();
		if (TrainingProxy.instance.HasHighRarityKadaiPartners() || TrainingProxy.instance.HasHighRarityPartners())
		{
			ShowTrainingConfirmationDialog(parent, TrainingProxy.instance.HasHighRarityPartners(), TrainingProxy.instance.HasHighRarityKadaiPartners(), OnDialogButtonPressed);
		}
		else {
			MenuCollisionMask.instance.On();
			TrainingProxy.instance.TrainPlayer();
			footer.SetNextButtonState(false);
		}
	}

	/// <summary>
	/// Right is the Yes button (see ShowTrainingConfirmationDialog); only it starts training, and
	/// Left just closes.
	/// </summary>
	private void OnDialogButtonPressed(object param)
	{
		var button = (DialogBase.ButtonPosition)param;
		switch (button)
		{
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				TrainingProxy.instance.TrainPlayer();
				MenuCollisionMask.instance.On();
				footer.SetNextButtonState(false);
				break;
			case DialogBase.ButtonPosition.Left:
				DialogBase.CurrentClose();
				break;    
		}
	}

	/// <summary>
	/// Picks the message for the combination of warnings. Both buttons use the same callback, which
	/// reads the button position from its parameter.
	/// </summary>
	public static void ShowTrainingConfirmationDialog(GameObject parent, bool hasHighRarity, bool hasHighKadai, SimpleButtonBase.buttonCallBack callback)
	{
		var message = string.Empty;
		if (hasHighKadai && hasHighRarity)
		{
			message = LocalizationProxy.instance.GetKey("Training.HasKadaisAndRarities", new string[] { PlayerProxy.WARNING_RARITY_LEVEL.ToString() });
		} else if (hasHighKadai) {
			message = LocalizationProxy.instance.GetKey("Training.HasKadais", new string[] { EvolutionProxy.WARNING_KADAI_RARITY_LEVEL.ToString() } );
		} else if (hasHighRarity) {
			message = LocalizationProxy.instance.GetKey("Training.HasRarities", new string[] { PlayerProxy.WARNING_RARITY_LEVEL.ToString() } );
		}
		DialogYesNo.InitParam initParam = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, LocalizationProxy.instance.GetKey("Training.AttentionDialog.Title"), message, callback, callback, null, null, "Normal", null);
		initParam.buttonLeft = LocalizationProxy.instance.GetKey("Common.No");
		initParam.buttonRight = LocalizationProxy.instance.GetKey("Common.Yes");
		DialogYesNo.Create(parent, initParam);
	}

	/// <summary>
	/// The format arguments are, in order: the currency name, the cost, the currency name again,
	/// and the user's current training points.
	/// </summary>
	public static void ShowNotEnoughTPDialog(string costValue)
	{
		var tpString = ShopProxy.instance.GetCostTypeString(ConfigCostType.TRAINING);
		DialogOk.InitParam initParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Training.NotEnoughTrainingPoints"),
			LocalizationProxy.instance.GetKey("Training.FailedNotEnoughTP", new string[] { tpString, costValue, tpString, UserProxy.instance.GetLocalTrainingPoints().ToString() }),
			delegate (object param) {
				DialogBase.CurrentClose();
			}, null, "Normal", null);
		DialogOk.Create(SceneManager.instance.GetNowSceneUI(), initParam);
	}
	#endregion
}
