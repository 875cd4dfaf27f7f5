/*
 * Drives one player card icon in an NGUI list. It sizes its collider and icon, switches input
 * handling by tap mode, and draws status icons, a stamina bar, and boost and bonus effects from a
 * PlayerItemSpecialIconSetup combined with live proxy state. Press and release events from a
 * UIEventTrigger run a shrink tween and the tap callback, while Update measures the time since the
 * last press to decide whether a release still counts as a tap. The special-icons, boost and bonus
 * child widgets are spawned lazily, reused, and despawned when the item returns to its pool.
 * SetupCommonUI and UpdatePotentialRate read configPlayer and cr, which
 * SetPlayerConfigPlayerAndRarity fills.
 */
using System.Collections.Generic;

using UnityEngine;
using Torravan;
using FOX3api;
using JuegoMatch.MatchSummary;

public abstract class BasePlayerItem : WidgetItem, ISpawnable
{
	public delegate void OnLoadCompletedDelegate(int id);
	/// <summary>
	/// OnPlayerReleased invokes this with the item itself and its current tapMode.
	/// </summary>
	public delegate void TapCallback(BasePlayerItem playerItem, PlayerListWindow.TapMode tappingAction);

	/// <summary>
	/// The icon-setup code below reads the public player field (for example player.id), so it must
	/// hold the shown player before IconSetup is assigned.
	/// </summary>
	public abstract void SetPlayer(Player player);

	/// <summary>
	/// Forwards pool despawn to the virtual DespawnPlayerItem so subclasses can extend the cleanup.
	/// </summary>
	void ISpawnable.Despawn()
	{
		DespawnPlayerItem();
	}

	/// <summary>
	/// Reflects the last EnablePlayerItem call; ResetDragDrop and DespawnPlayerItem both set it
	/// back to true.
	/// </summary>
	public bool IsPlayerEnabled { get { return isPlayerEnabled; } }
	public int PlayerId
	{
		get { return playerId; }
		set { playerId = value; }
	}
	public int InventoryId
	{
		get { return inventoryId; }
		set { inventoryId = value; }
	}
	public int Position
	{
		get { return position; }
		set { position = value; }
	}

	
	/// <summary>
	/// Filled by SetPlayerConfigPlayerAndRarity, or forced to true by IsPlayerValidToLoad for an
	/// invalid player so the common UI hides level and rating.
	/// </summary>
	public bool IsCoach()
	{
		return isCoach;
	}

	// SIZE PROPERTIES //
	public Vector2 Scale
	{
		get { return scale; }
		// The collider takes the size as given, while the icon is scaled against the 120x168 base:
		// a value of (60, 84) gives an icon localScale of (0.5, 0.5).
		set
		{
			BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			boxCollider.size = value;

			icon.transform.localScale = new Vector2(value.x / WIDTH, value.y / HEIGHT);

			scale = value;
		}
	}

	/// <summary>
	/// Enabling the collider first also resets it to its normal size. Each mode then only has to
	/// narrow or widen from that baseline.
	/// </summary>
	public void SetTapMode(PlayerListWindow.TapMode mode)
	{
		// Default isn't enabled or disabled. Force enable the collider for player list 
		// and let the mode set it to false if it is to be disabled.
		EnableTapCollider(true);

		tapMode = mode;
		switch (tapMode)
		{
			case PlayerListWindow.TapMode.NONE:
				// SetViewingMode turns off the collider, drag-drop, long tap and event trigger
				// together.
				SetViewingMode();
				EnableTapCollider(false);
				break;
			case PlayerListWindow.TapMode.DRAG_N_DROP:
				BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();

				// Dragging stays off for a greyed-out item, and the collider is widened to 140x168
				// for drops.
				playerItemDragDrop.enabled = isPlayerEnabled;
				boxCollider.size = boxColliderSizeDragDrop;
				break;
			default:
				playerItemDragDrop.enabled = false;
				break;
		}

		// Runs for every mode, including NONE, so it re-enables the long-tap component whenever
		// the tutorial is finished.
		PlayerItemLongTap longTapPlayer = GetLongTapComponent();
		longTapPlayer.enabled = TutorialProxy.instance.IsTutorialFinished;
	}

	/// <summary>
	/// Always restores the 120x168 size, which undoes any drag-drop widening.
	/// </summary>
	public void EnableTapCollider(bool flag)
	{
		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		boxCollider.size = boxColliderSizeNormal;
		boxCollider.enabled = flag;
	}

	/// <summary>
	/// Registers all three delegates and enables the component whatever isPlayerEnabled holds.
	/// </summary>
	public void SetupDragDropPlayer(PlayerItemDragDrop.DragDelegate dragDelegate, PlayerItemDragDrop.SwapDelegate swapDelegate, PlayerItemDragDrop.PressDelegate pressDelegate)
	{
		PlayerItemDragDrop dragDrop = GetDragDropComponent();
		dragDrop.SetDragEventDelegate(dragDelegate);
		dragDrop.SetSwapEventDelegate(swapDelegate);
		dragDrop.SetPressEventDelegate(pressDelegate);
		dragDrop.SetDragRestriction(UIDragDropItem.Restriction.None);

		dragDrop.enabled = true;
	}

	/// <summary>
	/// Re-enables the item and reapplies its tap mode. In drag mode it swaps the drag component for
	/// a fresh instance that keeps the same delegates.
	/// </summary>
	public void ResetDragDrop()
	{
		isPlayerEnabled = true;

		SetTapMode(tapMode);

		if (tapMode == PlayerListWindow.TapMode.DRAG_N_DROP)
		{
			// The delegates are read before Destroy because the component added next starts
			// without any.
			PlayerItemDragDrop.DragDelegate dragDelegate = playerItemDragDrop.dragDelegate;
			PlayerItemDragDrop.SwapDelegate swapDelegate = playerItemDragDrop.swapDelegate;
			PlayerItemDragDrop.PressDelegate pressDelegate = playerItemDragDrop.pressDelegate;

			Destroy(gameObject.GetComponent<PlayerItemDragDrop>());
			playerItemDragDrop = gameObject.AddComponent<PlayerItemDragDrop>();

			SetupDragDropPlayer(dragDelegate, swapDelegate, pressDelegate);

			// These settings are set again because a component created by AddComponent starts with
			// its default field values.
			playerItemDragDrop.cloneOnDrag = false;
			playerItemDragDrop.interactable = true;
			playerItemDragDrop.emptyOnDrag = true;
			playerItemDragDrop.changeOnDrop = true;
			playerItemDragDrop.stacked = true;

			// Undoes any ResizeForDrag enlargement by rerunning the Scale setter with the stored
			// size.
			ResizeForNormalUse();
		}
	}

	public virtual void ResizeForNormalUse()
	{
		Scale = scale;
	}

	/// <summary>
	/// Uses an absolute uniform 1.3 scale instead of one relative to Scale, and leaves the collider
	/// unchanged.
	/// </summary>
	public virtual void ResizeForDrag()
	{
		icon.transform.localScale = new Vector2(DRAG_SIZE, DRAG_SIZE);
	}

	/// <summary>
	/// CheckTimeElapsed reads this to choose which hold-time threshold applies.
	/// </summary>
	public bool IsDraggable
	{
		get { return isDraggable; }
		set { isDraggable = value; }
	}

	public PlayerItemSpecialIconSetup IconSetup
	{
		protected get { return iconSetup; }
		// Assigning redraws every special icon at once, so player must already be set.
		set 
		{ 
			iconSetup = value;
			SetSpecialIconSetup(iconSetup);
		}
	}


	public PlayerItemDragDrop GetDragDropComponent()
	{
		return playerItemDragDrop;
	}

	public PlayerItemLongTap GetLongTapComponent()
	{
		return playerItemLongTap;
	}


	/// <summary>
	/// Returns the transform to "MainUIPool", then tears down the boost, bonus and special-icon
	/// widgets and clears all four drag delegates so a reused item cannot call old listeners.
	/// </summary>
	protected virtual void DespawnPlayerItem()
	{
        SpawnPoolUtility.DespawnUI("MainUIPool", transform);

		DespawnPlayerBoost();
		DespawnPlayerBonus();
		DespawnSpecialIcons();

		playerItemDragDrop.SetDragEventDelegate(null);
		playerItemDragDrop.SetDragCancelEventDelegate(null);
		playerItemDragDrop.SetPressEventDelegate(null);
		playerItemDragDrop.SetSwapEventDelegate(null);

		// The loaded part textures are only hidden, and the list keeps its entries.
		for (int i = 0, j = loadedPartsTextures.Count; i < j; i++)
		{
			loadedPartsTextures[i].gameObject.SetActive(false);
		}
		
		if (playerIconExtensionAnimation != null)
		{
			playerIconExtensionAnimation.gameObject.SetActive(false);
		}
		
		// Reset the icon setup in the parts Icon.
		iconSetup = new PlayerItemSpecialIconSetup();

		// Clears the Forbid overlay and grey tint so the pooled item comes back enabled.
		EnablePlayerItem(true);
	}

	
	//region MonoBehaviour Implementation

	void Awake()
	{
		// If no icon was serialized, it falls back to the child named "PlayerItemInside".
		if (icon == null)
		{
			icon = transform.FindChild("PlayerItemInside").gameObject;
		}

		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		// The initial Scale is taken from the prefab collider, so a 120x168 collider gives an icon
		// scale of (1, 1).
		Scale = boxCollider.size;

		playerItemDragDrop = gameObject.GetComponent<PlayerItemDragDrop>();
		// Uses the same 1.5 s threshold that CheckTimeElapsed applies to draggable items.
		playerItemDragDrop.pressAndHoldDelay = TIME_FOR_DRAG;

		playerItemLongTap = gameObject.GetComponent<PlayerItemLongTap>();

		loadedPartsTextures = new List<UITexture>();

		InitCallback();
	}
	
	
	// INITIALIZATION //
	void InitCallback()
	{
		// With no UIEventTrigger, press and release handling is never hooked up. Awake calls this
		// once, so each handler is added once.
		UIEventTrigger eventTrigger = gameObject.GetComponent<UIEventTrigger>();
		if (eventTrigger == null)
		{
			return;
		}	
		EventDelegate.Callback callback = new EventDelegate.Callback(OnPlayerPressed);
		eventTrigger.onPress.Add(new EventDelegate(callback));
		
		callback = new EventDelegate.Callback(OnPlayerReleased);
		eventTrigger.onRelease.Add(new EventDelegate(callback));
	}
	
	// GREYED OUT BEHAVIOUR //
	public void EnablePlayerItem(bool value)
	{
		// The Forbid overlay set here is what IsDisabled later checks, so it decides whether taps
		// are ignored.
		isPlayerEnabled = value;
		
		// Enable / Disable the Forbid View of the Player Icon
		icon.transform.Find("Parts/Forbid").gameObject.SetActive(!value);
		
		for (int i = 0; i < specialIconsList.Count; i++)
		{
			// Disabled icons take specialIconColorGreyOut, which is mid grey (0.5) by default.
			specialIconsList[i].color = value ? Color.white : specialIconColorGreyOut;
		}

		if (widgetPlayerSpecialIcons != null)
		{
			widgetPlayerSpecialIcons.SetEnabledIcons(value);
		}

		// Dragging needs both an enabled item and DRAG_N_DROP mode.
		playerItemDragDrop.enabled = value && tapMode == PlayerListWindow.TapMode.DRAG_N_DROP;
	}
	
	
	// TAPPING BEHAVIOUR //
	
	bool IsChecking()
	{
		// True when every flag in tapMode is also in CHECKING, which includes CHECKING itself and
		// a tapMode with no bits set.
		return (tapMode & PlayerListWindow.TapMode.CHECKING) == tapMode;
	}
	
	bool IsDisabled()
	{
		// True in NONE mode or while the Forbid overlay is shown.
		return IsNoneMode() || icon.transform.Find("Parts/Forbid").gameObject.activeSelf;
	}
	
	void OnPlayerPressed()
	{
		// Only enabled, unchecked items in SINGLE_TAP shrink to 95% over 0.05 s. Finish callbacks
		// on the tween are cleared so earlier callbacks cannot fire.
		if (!IsDisabled() && !IsChecked() && tapMode == PlayerListWindow.TapMode.SINGLE_TAP)
		{
			TweenScale tween = TweenScale.Begin(gameObject, 0.05f, new Vector2(0.95f, 0.95f));
			tween.onFinished.Clear();
			isShrunk = true;
		}
		
		// Recorded on every press, even a disabled one, as the start point for CheckTimeElapsed.
		startTime = Time.time;
    }
	
	void OnPlayerReleased()
    {
        // Restores full size before any early return so the item never stays shrunk.
        if (isShrunk)
		{
            TweenScale tween = TweenScale.Begin(gameObject, 0.05f, new Vector2(1f, 1f));
			tween.onFinished.Clear();
			isShrunk = false;
		}
		
		if (IsDisabled() || CarouselSwipe.IsSwiping)
		{
			return;
		}

		// The Checked icon is toggled before the callback, so the callback sees the new state.
		if (IsChecking())
		{
			SetChecked(!IsChecked());
		}

		// Set each frame by CheckTimeElapsed; a hold past the threshold suppresses the callback.
		if (!callTapAction)
		{
			return;
		}

		if (tapCallback != null)
		{
            tapCallback(this, tapMode);
		}
    }
	
	
	// SPECIAL ICON FUNCTIONS //
	
	public bool IsChecked()
	{
		// Reads whether the Checked child under Parts/SpecialIcons is active; a missing child
		// counts as unchecked.
		return IsExtensionEnable(PlayerItemEnums.SpecialIconImages.Checked);
	}
	
	public void SetChecked(bool check)
	{
		// Unlike SetSpecialIcon, this has no null check and no fallback to the spawned widget.
		Transform trans = specialIcons.FindChild(PlayerItemEnums.SpecialIconImages.Checked.ToString());
		trans.gameObject.SetActive(check);
	}	
	
	bool IsNoneMode()
	{
		// True when tapMode has no flags beyond those in NONE.
		return (tapMode | PlayerListWindow.TapMode.NONE) == PlayerListWindow.TapMode.NONE;
	}

	// NON-EXTENSION ICONS //

	public void SetCaptainIconEnable(bool isEnabled)
	{
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.Captain, isEnabled);
	}
	
	/// <summary>
	/// Should not be used to set a deck position, rather the specific OnEnableX methods should be used.
	/// </summary>
	public void SetSpecialIcon(PlayerItemEnums.SpecialIconImages specialIconImage, bool isEnabled)
	{
		// Prefers a direct child of specialIcons named after the enum value. Otherwise it goes
		// through the spawned widget, which is created only when enabling, so disabling an icon
		// with no widget does nothing.
		Transform trans = specialIcons.FindChild(specialIconImage.ToString());
		if (trans != null)
		{			
			trans.gameObject.SetActive(isEnabled);
		}
		else
		{
			if (isEnabled)
			{
				InitSpecialIconComponent();
			}

			if (widgetPlayerSpecialIcons != null)
			{
				widgetPlayerSpecialIcons.SetSpecialIconsSetup(specialIconImage, isEnabled);
			}
		}
	}

	/// <summary>
	/// Spawns under specialIcons once and reuses the same widget until DespawnSpecialIcons clears
	/// it.
	/// </summary>
	private WidgetPlayerSpecialIcons InitSpecialIconComponent()
	{
		if (widgetPlayerSpecialIcons == null)
		{
			widgetPlayerSpecialIcons = WidgetPlayerSpecialIcons.Spawn(specialIcons);
		}

		return widgetPlayerSpecialIcons;
	}
	
	protected void DespawnSpecialIcons()
	{
		if (widgetPlayerSpecialIcons != null)
		{
			((ISpawnable)widgetPlayerSpecialIcons).Despawn();
			// Cleared so the next enable spawns a new widget instead of touching a despawned one.
			widgetPlayerSpecialIcons = null;
		}
	}

	public void ShowPositionDebugText()
	{
	}
	
	/// <summary>
	/// Recomputes every icon from the setup flags plus live proxy state. Some statuses override
	/// others: an active training kadai challenge hides awake, evolve, train, in-team, same-name
	/// and same-card, and same-name hides same-card.
	/// </summary>
	protected void SetSpecialIconSetup(PlayerItemSpecialIconSetup iconSetup)
	{
        ProfilerUtility.BeginSample("Icon Setup: " + player.id + "_" + player.rarity);

		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.KadaiMaster, iconSetup.isKadaiMaster);

		bool isTrainingKadai = ChallengeProxy.instance.IsChallengeInTrainingKadai(player);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.StatusChallenge, iconSetup.isStatusChallenge && isTrainingKadai);

		// Awake is shown only for the player whose inventory id matches the rebirth target.
		bool isAwake = iconSetup.isStatusAwake && RebirthProxy.instance.GetRebirthPlayer().inventoryId == player.inventoryId && !isTrainingKadai;
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.StatusAwake, isAwake);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.KadaiNew, iconSetup.isKadaiNew);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.KadaiUp, iconSetup.isKadaiUp);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.MatchIn, iconSetup.isMatchIn);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.MatchOut, iconSetup.isMatchOut);

		bool isEvolving = iconSetup.isStatusEvolve && EvolutionProxy.instance.trainedPlayer == player && !isTrainingKadai;
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.StatusEvolute, isEvolving);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.StatusReplaced, iconSetup.isStatusReplaced);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.StatusSelected, iconSetup.isStatusSelected);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.New, iconSetup.isNew && PlayerAPIUtility.IsNewPlayer(player));
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionLock, iconSetup.isPositionLock);

		bool isSelectedInTraining = TrainingProxy.instance.TrainedPlayerInventoryId == player.inventoryId ? true : false;
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.StatusTrain, iconSetup.isStatusTrain && isSelectedInTraining && !isTrainingKadai);

		bool isTeamOrCurrentDeck = PlayerProxy.instance.IsPlayerInLocalDeck(player);
		// In-team is also hidden while the player is selected for training, awakening or evolving.
		bool inTeamDeckStatus = iconSetup.isStatusInTeam && isTeamOrCurrentDeck && !isSelectedInTraining && !isAwake && !isTrainingKadai && !isEvolving;
		if (inTeamDeckStatus)
		{
			// The label text is chosen before the icon is shown, so it never appears with stale
			// text.
			CheckPlayerInTeamOrDeck();
		}
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.StatusInTeam, inTeamDeckStatus);

		bool hasKadai = iconSetup.hasKadai && KadaiProxy.instance.PlayerHasKadai(player);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.AlertHaveKadai, hasKadai);
		if (hasKadai)
		{
			// Writes the full-or-not state onto the spawned special-icons widget.
			SetKadaiIcon();
		}
		
		bool isSameName = IsSamePlayerName(iconSetup) && !isSelectedInTraining && !isAwake && !isTrainingKadai;
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.SameNamePlayer, isSameName);

		bool isSameCard = !isSameName && !isSelectedInTraining && !isAwake && IsSamePlayer(iconSetup) && !isTrainingKadai;
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.SamePlayer, isSameCard);

		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PlayerShadow, iconSetup.isPlayerShadow);

		// Always spawns the special-icons widget, so it exists after any setup.
		SetBackgroundType(iconSetup.backgroundType);
		SetStamina(iconSetup.isVisibleStamina, iconSetup.staminaPercentage);
		
        bool flag = iconSetup.boostStatus != PlayerItemEnums.BoostStatus.DISABLED && PlayerExtensions.IsBoosted(player);
        SetBoostEffect(flag);


        // LIMITED under the bonusEffect root is hidden on every setup before the bonus widgets are
        // applied.
        if (bonusEffect != null)
		{
			Transform limited = bonusEffect.FindChild("LIMITED");
			if (limited != null)
			{
				limited.gameObject.SetActive(false);
			}
		}

		SetupBonusEffects(iconSetup);

        ProfilerUtility.EndSample();
    }

	/// <summary>
	/// Each check sits on the left of ||, so all four run and apply their effect even after an
	/// earlier one returns true. The bonus widget is despawned only when none of them match.
	/// </summary>
	private void SetupBonusEffects(PlayerItemSpecialIconSetup iconSetup)
	{
		bool hasBonus = false;

		hasBonus = IsSetClubBonusEffect(iconSetup.bonusClubStatus);
		hasBonus = IsSetLeagueBonusEffect(iconSetup.bonusLeagueStatus) || hasBonus;
		hasBonus = IsSetNationalityBonusEffect(iconSetup.bonusNationalityStatus) || hasBonus;
		hasBonus = IsSetLimitedRecvEffect(iconSetup.limitedBonusStatus) || hasBonus;

		if (!hasBonus)
		{
			DespawnPlayerBonus();
		}
	}
	
	/// <summary>
	/// Sets the label depth to 34 on every call as a side effect. It returns true only in the
	/// PlayerTraining scene, with TrainedPlayerInventoryId above -1, the setup flag on, and
	/// matching config names.
	/// </summary>
	bool IsSamePlayerName(PlayerItemSpecialIconSetup iconSetup)
	{
		SceneManager.SceneName sceneName = SceneManager.instance.GetNowSceneName();
		specialIcons.FindChild(PlayerItemEnums.SpecialIconImages.SameNamePlayer.ToString()).GetComponent<UILabel>().depth = SPECIAL_ICON_DEPTH;

		if (sceneName == SceneManager.SceneName.PlayerTraining && TrainingProxy.instance.TrainedPlayerInventoryId > -1)
		{
			ConfigPlayer trainingPlayer = PlayerProxy.instance.GetPlayerByConfigId(TrainingProxy.instance.trainingPlayer.id);
			ConfigPlayer comparePlayer = PlayerProxy.instance.GetPlayerByConfigId(player.id);

			return iconSetup.isSameName && trainingPlayer.name == comparePlayer.name;
		}
		else
		{
			return false;
		}
	}

	void CheckPlayerInTeamOrDeck()
	{
		Transform inTeamDeckStatus = specialIcons.FindChild(PlayerItemEnums.SpecialIconImages.StatusInTeam.ToString());
		UILabel labelText = inTeamDeckStatus.GetComponent<UILabel>();

		if (DeckProxy.instance.IsPlayerInCurrentDeck(player))
		{
			labelText.text = LocalizationProxy.instance.GetKey("PlayerIcon.StatusInTeam");
		}
		else
		{
			labelText.text = LocalizationProxy.instance.GetKey("PlayerIcon.DeckPlayer");
		}
	}
	
	/// <summary>
	/// Same scene and id conditions as IsSamePlayerName, but compares config ids rather than names.
	/// </summary>
	bool IsSamePlayer(PlayerItemSpecialIconSetup iconSetup)
	{
		SceneManager.SceneName sceneName = SceneManager.instance.GetNowSceneName();
		specialIcons.FindChild(PlayerItemEnums.SpecialIconImages.SamePlayer.ToString()).GetComponent<UILabel>().depth = SPECIAL_ICON_DEPTH;

		if (sceneName == SceneManager.SceneName.PlayerTraining && TrainingProxy.instance.TrainedPlayerInventoryId > -1)
		{
			return iconSetup.isSamePlayer && TrainingProxy.instance.trainingPlayer.id == player.id;
		}
		else
		{
			return false;			
		}
	}
	
	void SetBackgroundType(PlayerItemEnums.BackgroundTypes backgroundType)
	{
		InitSpecialIconComponent();

		widgetPlayerSpecialIcons.SetBackgroundType(backgroundType);
	}

	/// <summary>
	/// Hidden when not visible or when the percentage is negative. At 0 the frame shows with an
	/// empty bar. Otherwise the bar width is 2·|localPosition.x|·rate: a bar at x = -50 with a rate
	/// of 0.4 gives 100·0.4 = 40.
	/// </summary>
	void SetStamina(bool isVisibleStamina, int percentage)
	{
		if (playerIconStamina != null)
		{
			if (!isVisibleStamina || percentage < 0)
			{
				playerIconStamina.gameObject.SetActive(false);
			}
			else
			{
				playerIconStamina.gameObject.SetActive(true);

				UITexture texture = playerIconStamina.FindChild("StaminaBar").GetComponent<UITexture>();

				if (percentage == 0)
				{
					texture.gameObject.SetActive(false);
				}
				else
				{
					texture.gameObject.SetActive(true);
					int textureWidth = (int)(Mathf.Abs(texture.transform.localPosition.x) * 2);
                    texture.mainTexture = BundleResource.Load<Texture>("Init/MatchBundles/MatchSummary/Textures/StaminaBar.png");

                    float rate = SummaryPlayerStamina.CalcStaminaRate(percentage);
					Vector2 offset = SummaryPlayerStamina.CalcMaterialOffset(rate);
					// Only the horizontal UV offset changes; the existing uvRect width is kept and
					// the height is full.
					texture.uvRect = new Rect(offset.x, 0, texture.uvRect.width, 1.0f);

					texture.width = (int)(textureWidth * rate);
				}
			}
		}
	}

	/// <summary>
	/// Repeated enables keep the existing widget instead of spawning another one.
	/// </summary>
	public void SetBoostEffect(bool enabled)
	{
		if (enabled && widgetPlayerBoost == null)
		{
			widgetPlayerBoost = WidgetPlayerBoost.Spawn(boostEffect);
		}
		else if (!enabled)
		{
			DespawnPlayerBoost();
		}
	}

	private void DespawnPlayerBoost()
	{
		if (widgetPlayerBoost != null)
		{
			((ISpawnable)widgetPlayerBoost).Despawn();
			widgetPlayerBoost = null;
		}
	}

	/// <summary>
	/// Spawns under bonusEffect on first use and is shared by all the bonus checks.
	/// </summary>
	WidgetPlayerBonusEffect GetWidgetPlayerBonusEffect()
	{
		if (widgetPlayerBonusEffect == null)
		{
			widgetPlayerBonusEffect = WidgetPlayerBonusEffect.Spawn(bonusEffect);
		}

		return widgetPlayerBonusEffect;
	}

	private void DespawnPlayerBonus()
	{
		if (widgetPlayerBonusEffect != null)
		{
			((ISpawnable)widgetPlayerBonusEffect).Despawn();
			widgetPlayerBonusEffect = null;
		}
	}

	/// <summary>
	/// TEAM1, TEAM2 and TEAM3 map to team indexes 0, 1 and 2, so TEAM2 selects index 1. Any other
	/// status leaves the widget untouched.
	/// </summary>
	private bool IsSetClubBonusEffect(PlayerItemEnums.BonusStatus bonusStatus)
	{
		bool isBonus = false;
		int bonusTeamIdx = -1;

		switch (bonusStatus)
		{
			case PlayerItemEnums.BonusStatus.TEAM1:
				isBonus = true;
				bonusTeamIdx = 0;
				break;
			case PlayerItemEnums.BonusStatus.TEAM2:
				isBonus = true;
				bonusTeamIdx = 1;
				break;
			case PlayerItemEnums.BonusStatus.TEAM3:
				isBonus = true;
				bonusTeamIdx = 2;
				break;
			default:
				break;
		}

		if (isBonus)
		{
			WidgetPlayerBonusEffect effect = GetWidgetPlayerBonusEffect();
			effect.SetActiveBonusEffect(WidgetPlayerBonusEffect.BonusEffectType.TEAM, isBonus);
			effect.SetActiveBonusTeamEffect(bonusTeamIdx);
		}

		return isBonus;
	}

	/// <summary>
	/// Any of the three league statuses turns on the same LEAGUE effect, with no index.
	/// </summary>
	private bool IsSetLeagueBonusEffect(PlayerItemEnums.BonusStatus bonusStatus)
	{
		bool isBonus = false;
		switch (bonusStatus)
		{
			case PlayerItemEnums.BonusStatus.LEAGUE1:
			case PlayerItemEnums.BonusStatus.LEAGUE2:
			case PlayerItemEnums.BonusStatus.LEAGUE3:
				isBonus = true;
				break;
			default:
				break;
		}

		if (isBonus)
		{
			WidgetPlayerBonusEffect effect = GetWidgetPlayerBonusEffect();
			effect.SetActiveBonusEffect(WidgetPlayerBonusEffect.BonusEffectType.LEAGUE, isBonus);
		}

		return isBonus;
	}

	private bool IsSetNationalityBonusEffect(PlayerItemEnums.BonusStatus bonusStatus)
	{
		bool isBonus = false;
		switch (bonusStatus)
		{
			case PlayerItemEnums.BonusStatus.NATIONAL1:
			case PlayerItemEnums.BonusStatus.NATIONAL2:
			case PlayerItemEnums.BonusStatus.NATIONAL3:
				isBonus = true;
				break;
			default:
				break;
		}

		if (isBonus)
		{
			WidgetPlayerBonusEffect effect = GetWidgetPlayerBonusEffect();
			effect.SetActiveBonusEffect(WidgetPlayerBonusEffect.BonusEffectType.NATIONAL, isBonus);
		}

		return isBonus;
	}

	/// <summary>
	/// Only MAIN1 counts, and it maps to index 0.
	/// </summary>
	private bool IsSetLimitedRecvEffect(PlayerItemEnums.LimitedStatus limitedStatus)
	{
		bool isBonus = false;
		int bonusTeamIdx = -1;

		switch (limitedStatus)
		{
			case PlayerItemEnums.LimitedStatus.MAIN1:
				isBonus = true;
				bonusTeamIdx = 0;
				break;
			default:
				break;
		}

		if (isBonus)
		{
			WidgetPlayerBonusEffect effect = GetWidgetPlayerBonusEffect();
			effect.SetActiveLimitedMainEffect(bonusTeamIdx);
		}

		return isBonus;
	}

	// UTILITY FUNCTIONS //

	bool IsExtensionEnable(PlayerItemEnums.SpecialIconImages extension)
	{
		// The path is relative to the icon root, and the result is the object's own active flag.
		Transform extensionTransform = icon.transform.FindChild("Parts/SpecialIcons/" + extension.ToString());

		if (extensionTransform == null)
		{
			return false;
		}
		else
		{		
			return extensionTransform.gameObject.activeSelf;
		}
	}
	
	/// <summary>
	/// Replaces any previous callback; passing null stops tap notifications.
	/// </summary>
	public void SetTapCallback(TapCallback callback)
	{
		tapCallback = callback;
	}

	public Vector2 GetIconSize()
	{
		return iconSize;
	}

	protected GameObject GetIcon()
	{
		return icon;
	}

    /// <summary>
    /// Runs every frame. For a draggable item with time elapsed, the flag is cleared after 1.5 s
    /// and otherwise keeps its earlier value. In the other branch it resets to true and clears
    /// after 0.7 s, so a non-draggable item held for 0.8 s fires no tap on release.
    /// </summary>
    private void CheckTimeElapsed ()
	{
		float timeElapsed = Time.time - startTime;

		if (timeElapsed > 0 && isDraggable)
		{
			if (timeElapsed >= TIME_FOR_DRAG && isDraggable)
			{
				callTapAction = false;
			}
		}
		else
		{
			callTapAction = true;

			if (timeElapsed >= 0.7f)
			{
				callTapAction = false;
			}
		}
	}

	/// <summary>
	/// For an invalid player it shows an empty slot and returns false. emptyPlayer is activated
	/// after SetupCommonUI because that method hides it.
	/// </summary>
	public bool IsPlayerValidToLoad ()
	{
		if (!PlayerExtensions.IsPlayerValid(this.player))
		{
			isCoach = true;
			isMaxLevelPlayer = false;
			
			SetupCommonUI();

			emptyPlayer.gameObject.SetActive(true);

			ResetVisuals();
			HideCommonUI();
			SetCaptainIconEnable(false);

			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Despawns the special-icons widget, then redraws from a blank setup, which respawns it
	/// through SetBackgroundType. This requires player to be non-null.
	/// </summary>
	public virtual void ResetVisuals()
	{
		SetChecked(false);

		DespawnSpecialIcons();
		IconSetup = new PlayerItemSpecialIconSetup();

		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.Captain, false);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBad, false);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBest, false);
		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBetter, false);
	}

	/// <summary>
	/// Creates a new PlayerItem under parent and returns its GameObject.
	/// </summary>
	public GameObject CloneWithId(GameObject parent, Player player)
	{
		PlayerItem playerItem = PlayerItem.Create(parent, player);
		playerItem.SetPlayer(PlayerListWindow.lastTouchedItem, null);

		return playerItem.gameObject;
	}

	void Update()
	{
		CheckTimeElapsed();
	}

	/// <summary>
	/// Disables each input component that is present; missing ones are skipped.
	/// </summary>
	void SetViewingMode()
	{
		Transform root = transform;

		BoxCollider boxCollider = root.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			boxCollider.enabled = false;
		}

		PlayerItemDragDrop dragDrop = GetDragDropComponent();
		if (dragDrop != null)
		{
			dragDrop.enabled = false;
		}

		PlayerItemLongTap longTap = GetLongTapComponent();
		if (longTap != null)
		{
			longTap.enabled = false;
		}

		UIEventTrigger eventTrigger = root.GetComponent<UIEventTrigger>();
		if (eventTrigger != null)
		{
			eventTrigger.enabled = false;
		}
	}

	/// <summary>
	/// Acts only for a level-up or a non-default kadai progress. Each call adds a new child copied
	/// at the icon's scale and keeps only the latest one.
	/// </summary>
	public void WithRewardExtension(PlayerIconExtensionData data)
	{
		bool isLevelUp = data.IsLevelUp;
		KadaiProgressType kadaiProgress = data.KadaiProgressType;

		if (isLevelUp || kadaiProgress != default(KadaiProgressType))
		{
			GameObject prefab = BundleResource.Load<GameObject>("Init/AnimationData/PlayerIconExtension/PlayerIconExtensionAnimation.prefab");
			GameObject animationObject = NGUITools.AddChild(gameObject, prefab);
			animationObject.transform.localScale = icon.transform.localScale;

			playerIconExtensionAnimation = PlayerIconExtensionAnimation.Create(animationObject, isLevelUp, kadaiProgress);
		}
	}

	public void PlayExtensionAnimation()
	{
		if (playerIconExtensionAnimation != null)
		{
			// The scale is synced again because Scale or ResizeForDrag may have changed the icon
			// since creation.
			playerIconExtensionAnimation.transform.localScale = icon.transform.localScale;
			playerIconExtensionAnimation.PlayAnimation();
		}
	}

	protected Transform GetIconRoot()
	{
		return icon.transform;
	}

	public UIWidget GetPartsWidget()
	{
		return PlayerPartsWidget;
	}

	/// <summary>
	/// Must run before SetupCommonUI and UpdatePotentialRate, which read configPlayer, cr and
	/// isCoach.
	/// </summary>
	protected void SetPlayerConfigPlayerAndRarity()
	{
		configPlayer = PlayerProxy.instance.GetPlayerByConfigId(player.id);
		cr = PlayerProxy.instance.GetConfigRarityForId(player.rarity);
		isCoach = PlayerProxy.isPlayerCoach(configPlayer);
		isMaxLevelPlayer = PlayerProxy.instance.IsMaxLevelPlayer(player);
	}

	public void HideCommonUI()
	{
		m_potentialRate.gameObject.SetActive(false);
		labelLevel.gameObject.SetActive(false);
		labelLevelTitle.gameObject.SetActive(false);
		rebirthCount.gameObject.SetActive(false);

		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.LevelMax, false);
	}

	/// <summary>
	/// Shows the given rating in place of the player's own (as before an ability raised it).
	/// </summary>
	public void SetPotentialRate(int rate)
	{
		m_potentialRate.text = rate.ToString();
	}

	/// <summary>
	/// Hidden for coaches. Otherwise it writes the final rating in the rarity's up-color or normal
	/// color, replacing any value set by SetPotentialRate.
	/// </summary>
	protected void UpdatePotentialRate()
	{
		bool coach = IsCoach();
		m_potentialRate.gameObject.SetActive(!coach);

		if (!coach)
		{
			Color rateColor = configPlayer.isRateUp ? PlayerProxy.TryParseColor(cr.iconRateNumberUpFontColor) : PlayerProxy.TryParseColor(cr.iconRateNumberFontColor);
			string rating = PlayerProxy.instance.GetPlayerFinalRating(player).ToString();

			m_potentialRate.text = rating;
			m_potentialRate.color = rateColor;
		}
	}

	protected void SetupCommonUI()
	{
		bool coach = IsCoach();
		bool showLevel = !IsCoach() && !isMaxLevelPlayer;

		// The level is clamped to MIN_PLAYER_LEVEL; if that were 1, a level of 0 would display as
		// 1.
		labelLevel.text = showLevel ? Mathf.Max(player.level, PlayerProxy.instance.MIN_PLAYER_LEVEL).ToString() : string.Empty;
		labelLevel.gameObject.SetActive(showLevel);
		labelLevelTitle.gameObject.SetActive(showLevel);
		emptyPlayer.gameObject.SetActive(false);

		// Without a config, level colors, rebirth count, max-level icon and rating keep their
		// previous state.
		if (configPlayer == null)
		{
			return;
		}

		// Color priority: limited card first, then selection color for non-coaches, then black.
		// The title then copies the result.
		if (ConfigPlayerExtensions.IsLimited(configPlayer))
		{
			labelLevel.color = MasterDataUtility.RGBAToColor(cr.iconLimitedLevelTextColor);
		}
		else if (!coach && configPlayer.selectionId != 0)
		{
			ConfigSelectionInfo selectionInfo = PlayerProxy.instance.GetSelectionInfo(configPlayer.selectionId);
			labelLevel.color = MasterDataUtility.RGBAToColor(selectionInfo.iconLevelTextColor);
		}
		else
		{
			labelLevel.color = Color.black;
		}
		labelLevelTitle.color = labelLevel.color;

		Color rebirthColor = PlayerProxy.TryParseColor(cr.iconRebirthCountColor);
		rebirthCount.gameObject.SetActive(!coach);
		if (!coach)
		{
			// Rebirths appear as Roman numerals, so 3 becomes "III"; zero shows nothing.
			string rebirthText = player.rebirths > 0 ? NumberExtensions.ToRomanString(player.rebirths) : string.Empty;
			rebirthCount.text = rebirthText;
			rebirthCount.color = rebirthColor;
		}

		SetSpecialIcon(PlayerItemEnums.SpecialIconImages.LevelMax, isMaxLevelPlayer && !coach);

		UpdatePotentialRate();
	}

	void SetKadaiIcon()
	{
		bool isFull = KadaiProxy.instance.IsFullKadais(player);
		widgetPlayerSpecialIcons.SetKadaiFullIcon(isFull);
	}
	
	//endregion

	private int playerId;
	private int inventoryId;
	
	[SerializeField]
	private GameObject icon;

	[SerializeField]
	public UIWidget PlayerPartsWidget = null;
	[SerializeField]
	private Transform specialIcons = null;
	[SerializeField]
	private Transform playerIconStamina = null;
	[SerializeField]
	private Transform boostEffect = null;
	[SerializeField]
	private Transform bonusEffect = null;
	[SerializeField]
	private List<UIWidget> specialIconsList = null;
	
	private bool isCoach = false;
	[SerializeField]
	private Color specialIconColorGreyOut = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	
	private bool isPlayerEnabled = true;

	private int position = -1;

	[SerializeField]
	private UILabel m_potentialRate = null;

	[SerializeField]
	protected UILabel rebirthCount = null;

	[SerializeField]
	protected UILabel labelLevelTitle = null;

	[SerializeField]
	protected UILabel labelLevel = null;

	[SerializeField]
	protected Transform emptyPlayer = null;

	private List<UITexture> loadedPartsTextures;
	protected bool isMaxLevelPlayer = false;
	protected ConfigPlayer configPlayer;
	protected ConfigRarity cr;

	public Player player = null;

	private const int NUM_STAMINA_BARS = 6;
    /// <summary>
    /// Base icon size that the Scale setter divides by.
    /// </summary>
    public const float WIDTH = 120f;
	public const float HEIGHT = 168f;
	public const float DRAG_SIZE = 1.3f;
	/// <summary>
	/// Hold time after which a draggable item's release no longer counts as a tap.
	/// </summary>
	public const float TIME_FOR_DRAG = 1.5f;
	public const float TIME_FOR_LONG_TAP = 3.0f;

	/// <summary>
	/// Depth given to the same-player and same-name labels.
	/// </summary>
	private const int SPECIAL_ICON_DEPTH = 34;
    
    private Vector2 boxColliderSizeNormal = new Vector2(120, 168);
	/// <summary>
	/// The collider is wider in drag-drop mode to make drop targets easier to hit.
	/// </summary>
	private Vector2 boxColliderSizeDragDrop  = new Vector2(140, 168);
	private Vector2 iconSize = new Vector2(120, 168);
	private Vector2 scale;
	
	public PlayerListWindow.TapMode tapMode = PlayerListWindow.TapMode.NONE;	
	private bool isShrunk = false;
	private bool isDraggable = true;

	private PlayerItemDragDrop playerItemDragDrop;
	private PlayerItemLongTap playerItemLongTap;

    /// <summary>
    /// False until the first Update runs CheckTimeElapsed.
    /// </summary>
    private bool callTapAction;
	private float startTime;
	private TapCallback tapCallback;
	
	private PlayerIconExtensionAnimation playerIconExtensionAnimation;

	private WidgetPlayerBoost widgetPlayerBoost;
	private WidgetPlayerBonusEffect widgetPlayerBonusEffect;
	private WidgetPlayerSpecialIcons widgetPlayerSpecialIcons;

	private PlayerItemSpecialIconSetup iconSetup = new PlayerItemSpecialIconSetup();
}
