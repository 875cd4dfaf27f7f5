/*
 * Keeps the players to show and the checked players in static fields, so they outlive any one
 * window and can be set before it exists. InitVisuals finds or creates the filter, loads the saved
 * sort and calls RecreatePlayerList, which destroys every card, filters and sorts the static
 * players into shownPlayers and builds one PlayerItemFlat per player. Filter changes and refreshes
 * go through that same rebuild, so tap mode, icon setup, drag delegates and checks are re-applied
 * to each new card. Taps come back through OnItemTapped, which updates lastTouchedItem and
 * playersChecked before calling tapActionCallback. Header setters look up named children of
 * InfoHeader and do nothing when a part is absent.
 */
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Torravan;
using UnityEngine;

/// <summary>
/// The player list of the player screens (list, training, evolution, rebirth, transfer, deck):
/// one card per player under the window's grid, sorted and filtered by its common filter. A tap
/// selects a player (lastTouchedItem), checks it up to a maximum (playersChecked), or drags it
/// into a deck. The players to show are set before the window is set up (SetPlayersOnList), as it
/// may appear later. The info header carries the TP, success rate, experience and level labels.
/// </summary>
public class PlayerListWindow : SingletonMono<PlayerListWindow>
{
	public enum TapMode
	{
		NONE,
		SINGLE_TAP,
		CHECKING,
		DRAG_N_DROP
	}

	public enum ButtonName
	{
		backButton,
		okButton
	}

	public enum InfoPanelItems
	{
		cost,
		successRate
	}

	public delegate void TapActionCallback(TapMode mode);

	private const string INFO_HEADER = "InfoHeader";
	private const float ANIMATION_TIME = 0.2f;

	/// <summary>
	/// Set on every tap of an enabled card, whatever the tap mode; nothing here clears it.
	/// </summary>
	public static Player lastTouchedItem;
	/// <summary>
	/// Shared by every window, so clearing it through SetPlayersOnList or UncheckAllPlayers affects
	/// whichever window reads it next.
	/// </summary>
	public static List<Player> playersChecked = new List<Player>();
	/// <summary>
	/// When set to a non-default scene, it replaces the scene name InitVisuals uses to load the
	/// saved sort.
	/// </summary>
	public static SceneManager.SceneName SubSceneName;
	/// <summary>
	/// Never null: SetPlayersOnList turns a null argument into an empty array.
	/// </summary>
	private static Player[] playersOnList = new Player[0];

	public TapActionCallback tapActionCallback;
	public GameObject widgetOpener;
	public bool showAsPopPup;
	public bool isPlayerItemsLoaded { get; private set; }

	private TapMode _tapMode = TapMode.SINGLE_TAP;
	private PlayerItemSpecialIconSetup _iconSetup = new PlayerItemSpecialIconSetup();
	private readonly List<BasePlayerItem> items = new List<BasePlayerItem>();
	/// <summary>
	/// The filtered and sorted subset of playersOnList that has cards, in card order.
	/// </summary>
	private Player[] shownPlayers = new Player[0];
	private WidgetCommonFilter widgetCommonFilter;
	private WidgetCommonFilter.ButtonInfo buttonInfo;
	/// <summary>
	/// int.MaxValue means no limit until SetMaxCheckablePlayers is called.
	/// </summary>
	private int maxCheckablePlayers = int.MaxValue;
	private WidgetTeamPlayerWindow.ButtonPressed playerWindowCallback;
	private PlayerItemDragDrop.DragDelegate dragDelegate;
	private PlayerItemDragDrop.SwapDelegate swapDelegate;

	public TapMode tapMode
	{
		get { return _tapMode; }
		set
		{
			// The setter re-applies the mode to existing cards; cards built later get it in
			// RecreatePlayerList.
			_tapMode = value;
			items.ForEach(item => ApplyTapMode(item));
		}
	}

	public PlayerItemSpecialIconSetup IconSetup
	{
		get { return _iconSetup; }
		set
		{
			_iconSetup = value;
			items.ForEach(item => item.IconSetup = value);
		}
	}

	#region players
	/// <summary>
	/// The players the list shows next; clearChecked also forgets the checked players.
	/// </summary>
	public static void SetPlayersOnList(Player[] players, bool clearChecked = true)
	{
		playersOnList = players ?? new Player[0];
		if (clearChecked)
		{
			playersChecked.Clear();
		}
	}

	public static Player[] GetPlayersInsideList()
	{
		return playersOnList;
	}

	public static void SetCheckedPlayers(IEnumerable<Player> players)
	{
		// Replaces the list object with a copy, so a reference to the old list held elsewhere no
		// longer sees changes.
		playersChecked = new List<Player>(players);
		// May run before any window exists; cards built later pick the checks up from
		// RecreatePlayerList.
		if (instance != null)
		{
			instance.RefreshChecks();
		}
	}

	public List<int> GetInventoriesFromCheckedPlayers()
	{
		return playersChecked.Select(p => p.inventoryId).ToList();
	}

	public void SetMaxCheckablePlayers(int max)
	{
		maxCheckablePlayers = max;
	}

	public bool IsMaxSelectableReached()
	{
		// With a maximum of 0 this is true at once; if SetCheckedPlayers passed more than the
		// maximum, no further check is accepted until some are removed.
		return playersChecked.Count >= maxCheckablePlayers;
	}

	public void UncheckAllPlayers()
	{
		playersChecked.Clear();
		RefreshChecks();
	}

	private void RefreshChecks()
	{
		// Checks are matched by inventoryId rather than by reference, so they survive a rebuild
		// that brings fresh Player records.
		HashSet<int> ids = new HashSet<int>(GetInventoriesFromCheckedPlayers());
		items.ForEach(item => item.SetChecked(ids.Contains(item.InventoryId)));
	}

	public void DisablePlayers(IEnumerable<Player> players)
	{
		HashSet<int> ids = new HashSet<int>(players.Select(p => p.inventoryId));
		items.ForEach(item => item.EnablePlayerItem(!ids.Contains(item.InventoryId)));
	}

	public void EnablePlayers()
	{
		items.ForEach(item => item.EnablePlayerItem(true));
	}

	public List<GameObject> GetAllPlayersGO()
	{
		return items.Select(item => item.gameObject).ToList();
	}
	#endregion

	#region building
	/// <summary>
	/// Sets the list up for the scene: its filter (with the scene's saved sort) and the cards.
	/// </summary>
	public void InitVisuals(SceneManager.SceneName sceneName)
	{
		widgetCommonFilter = GetComponentInChildren<WidgetCommonFilter>(true);
		if (widgetCommonFilter == null)
		{
			var options = new WidgetCommonFilter.Options();
			options.sortProperties = WidgetCommonFilter.playerPropertiesKeys;
			options.filterButtonPressed = OnFilterChanged;
			options.ascendantButtonPressed = OnFilterChanged;
			options.sortButtonPressed = OnFilterChanged;
			widgetCommonFilter = WidgetCommonFilter.Create(gameObject, options);
			widgetCommonFilter.InitPlayerFilterButtons(true);
		}
		// The default enum value counts as no sub-scene.
		widgetCommonFilter.LoadDefaultSort(SubSceneName != default(SceneManager.SceneName) ? SubSceneName : sceneName);
		buttonInfo = widgetCommonFilter.GetCurrentButtonInfo();
		RecreatePlayerList(playersOnList, false);
	}

	private void OnFilterChanged(WidgetCommonFilter.ButtonInfo info)
	{
		buttonInfo = info;
		RecreatePlayerList(playersOnList, false);
	}

	/// <summary>
	/// Filtered by the filter's group and sorted by its key (oldest first by default).
	/// </summary>
	private Player[] FilterAndSort(Player[] players)
	{
		IEnumerable<Player> list = players;
		// Before InitVisuals sets buttonInfo, players keep the order they were given.
		if (buttonInfo == null)
		{
			return players;
		}
		// Filter index 0 means no group filter; any other index keeps only players that
		// PlayerProxy lists under that group id.
		if (buttonInfo.filterIndex > 0)
		{
			HashSet<int> inGroup = new HashSet<int>(SingletonMono<PlayerProxy>.instance.GetLocalPlayersWithGroupId(buttonInfo.filterIndex).Select(p => p.inventoryId));
			list = list.Where(p => inGroup.Contains(p.inventoryId));
		}
		// Sort indexes 7 to 11 map onto this array in order; for example sortIndex 9 reads
		// parameters[2], SHOOT.
		ConfigPlayerPrimaryParameter[] parameters = { ConfigPlayerPrimaryParameter.DRIBBLE, ConfigPlayerPrimaryParameter.PASS,
			ConfigPlayerPrimaryParameter.SHOOT, ConfigPlayerPrimaryParameter.DEFENSE, ConfigPlayerPrimaryParameter.PHYSICAL };
		int sortIndex = buttonInfo.sortIndex;
		System.Func<Player, long> key = p =>
		{
			switch (sortIndex)
			{
				case 2: return p.potentialRating;
				case 3: return p.rarity;
				case 4: return p.level;
				case 6: return p.limitBreaks;
				// Covers indexes 0, 1, 5 and 12 or more, and stat indexes whose stat is missing;
				// all of them fall back to inventoryId, so sortIndex 5 sorts by inventory order.
				default:
					int value;
					return sortIndex >= 7 && sortIndex < 12 && p.parameters != null && p.parameters.parameters != null
						&& p.parameters.parameters.TryGetValue(parameters[sortIndex - 7], out value) ? value : p.inventoryId;
			}
		};
		// Ties are broken by inventoryId in the same direction, which keeps the card order the
		// same across rebuilds.
		list = buttonInfo.ascendant ? list.OrderBy(key).ThenBy(p => p.inventoryId) : list.OrderByDescending(key).ThenByDescending(p => p.inventoryId);
		return list.ToArray();
	}

	public void RecreatePlayerList(Player[] players, bool clearChecked = true)
	{
		// OnFilterChanged and InitVisuals pass playersOnList itself with clearChecked false, so
		// the set and its checks stay as they are.
		SetPlayersOnList(players, clearChecked);
		// Stays false while cards are destroyed and rebuilt, so callers can wait for the list to
		// finish.
		isPlayerItemsLoaded = false;
		items.ForEach(item => GameObjectHelper.SafeDestroy(item.gameObject));
		items.Clear();
		shownPlayers = FilterAndSort(playersOnList);
		UIGrid grid = GetComponentInChildren<UIGrid>(true);
		GameObject parent = grid != null ? grid.gameObject : gameObject;
		foreach (Player player in shownPlayers)
		{
			BasePlayerItem item = PlayerItemFlat.Create(parent, player);
			item.IconSetup = _iconSetup;
			item.SetTapCallback(OnItemTapped);
			ApplyTapMode(item);
			items.Add(item);
		}
		if (grid != null)
		{
			grid.Reposition();
		}
		// Must follow card creation, because checks are applied to the cards in items.
		RefreshChecks();
		if (widgetCommonFilter != null)
		{
			// Based on shownPlayers, so a group filter that excludes everyone shows the empty
			// state even when playersOnList is not empty.
			widgetCommonFilter.ShowEmpty(shownPlayers.Length == 0);
		}
		isPlayerItemsLoaded = true;
	}

	/// <summary>
	/// Shows the given records (as after training or a deck change) on the cards.
	/// </summary>
	public void RefreshPlayerIconsWithPlayersList(Player[] players)
	{
		RecreatePlayerList(players, false);
	}

	private void ApplyTapMode(BasePlayerItem item)
	{
		item.SetTapMode(_tapMode);
		// Drag wiring is applied only in drag-and-drop mode and only once at least one delegate
		// has been set.
		if (_tapMode == TapMode.DRAG_N_DROP && (dragDelegate != null || swapDelegate != null))
		{
			item.SetupDragDropPlayer(dragDelegate, swapDelegate, null);
		}
	}

	public void SetDragEventDelegate(PlayerItemDragDrop.DragDelegate dragDelegate)
	{
		this.dragDelegate = dragDelegate;
		items.ForEach(item => ApplyTapMode(item));
	}

	public void SetSwapEventDelegate(PlayerItemDragDrop.SwapDelegate swapDelegate)
	{
		this.swapDelegate = swapDelegate;
		items.ForEach(item => ApplyTapMode(item));
	}

	public void SetPlayerWindowCallback(WidgetTeamPlayerWindow.ButtonPressed callback)
	{
		playerWindowCallback = callback;
	}

	/// <summary>
	/// A single tap selects the player (and opens the player window when one is wired); checking
	/// toggles the player while the maximum allows.
	/// </summary>
	private void OnItemTapped(BasePlayerItem item, TapMode mode)
	{
		// Cards disabled by DisablePlayers ignore taps completely; neither lastTouchedItem nor
		// tapActionCallback is touched.
		if (!item.IsPlayerEnabled)
		{
			return;
		}
		lastTouchedItem = item.player;
		if (mode == TapMode.CHECKING)
		{
			// Looked up by inventoryId, so a card whose Player record differs from the checked one
			// can still be unchecked.
			Player checkedPlayer = playersChecked.Find(p => p.inventoryId == item.InventoryId);
			if (checkedPlayer != null)
			{
				playersChecked.Remove(checkedPlayer);
			}
			else if (!IsMaxSelectableReached())
			{
				playersChecked.Add(item.player);
			}
			// Unchecked card below the maximum: added, so it shows checked. Checked card: removed,
			// shows unchecked. Unchecked card at the maximum: not added, so it stays unchecked.
			item.SetChecked(checkedPlayer == null && playersChecked.Contains(item.player));
		}
		else if (mode == TapMode.SINGLE_TAP && playerWindowCallback != null)
		{
			var options = new WidgetTeamPlayerWindow.Options();
			options.playerItem = item;
			options.buttonPressed = playerWindowCallback;
			// The window is created under the UI of the scene that is current at tap time.
			WidgetTeamPlayerWindow.Create(SceneManager.instance.GetNowSceneUI(), options);
		}
		if (tapActionCallback != null)
		{
			tapActionCallback(mode);
		}
	}
	#endregion

	#region parts
	public WidgetCommonFilter GetWidgetCommonFilter()
	{
		return widgetCommonFilter;
	}

	public Transform GetInfoHeader()
	{
		return transform.FindChild(INFO_HEADER);
	}

	public CarouselControl GetCarouselControl()
	{
		return GetComponentInChildren<CarouselControl>(true);
	}

	public void SetCarouselControlEnabled(bool enabled)
	{
		GetCarouselControl().IsSwipeEnabled = enabled;
	}

	public void SetLineAndPagerPositionY(float y)
	{
		GetCarouselControl().SetPagerControlYPosition(y);
	}

	private T HeaderPart<T>(string name) where T : Component
	{
		Transform header = GetInfoHeader();
		Transform part = header == null ? null : header.FindChild(name);
		return part == null ? null : part.GetComponent<T>();
	}

	private void SetLabel(string name, string text)
	{
		UILabel label = HeaderPart<UILabel>(name);
		if (label != null)
		{
			label.text = text;
		}
	}

	private void ShowPart(string name, bool show)
	{
		Transform header = GetInfoHeader();
		Transform part = header == null ? null : header.FindChild(name);
		if (part != null)
		{
			part.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// A cost is shown as TP to pay, anything else as TP to get.
	/// </summary>
	public void SetTPValue(int value, bool isCost = true)
	{
		// SetTPValue(300) shows "-300", SetTPValue(300, false) shows "300"; zero shows "0" with no
		// sign in either case.
		SetLabel("tpValue", (isCost && value > 0 ? "-" : "") + value.ToString());
	}

	public void SetTPLabelColor(Color color)
	{
		UILabel label = HeaderPart<UILabel>("tpValue");
		if (label != null)
		{
			label.color = color;
		}
	}

	public void SetSuccessRate(float rate)
	{
		// The rate is a fraction: 0.8 shows "80%".
		SetLabel("successRate", Mathf.RoundToInt(rate * 100.0f) + "%");
	}

	public void ShowInfoLabels(List<InfoPanelItems> panelItems, bool show = true)
	{
		foreach (InfoPanelItems item in panelItems)
		{
			// The part names are the enum names, so InfoHeader needs children called "cost" and
			// "successRate".
			ShowPart(item.ToString(), show);
		}
	}

	public void SetExperienceValue(float experience)
	{
		SetLabel("experience", Mathf.RoundToInt(experience).ToString());
	}

	public void SetLevelUpText(int from, int to, bool maxLevelReached)
	{
		// At maximum level the target is left out, giving e.g. "12 ▶ ", and the maxLevel part is
		// shown instead.
		SetLabel("levelUp", from + " ▶ " + (maxLevelReached ? "" : to.ToString()));
		ShowMaxLevelText(maxLevelReached);
	}

	public void ShowLvText(bool show)
	{
		ShowPart("lvText", show);
	}

	public void ShowMaxLevelText(bool show)
	{
		ShowPart("maxLevel", show);
	}

	public void SetPlayerPosition(string spriteName, bool show)
	{
		UISprite sprite = HeaderPart<UISprite>("position");
		if (sprite != null)
		{
			sprite.spriteName = spriteName;
			// An empty sprite name hides the sprite even when show is true.
			sprite.gameObject.SetActive(show && !string.IsNullOrEmpty(spriteName));
		}
	}

	public void ShowListMessage(string message)
	{
		// Unlike the header parts, Message is a direct child of the window.
		Transform part = transform.FindChild("Message");
		if (part != null)
		{
			part.gameObject.SetActive(true);
			part.GetComponent<UILabel>().text = message;
		}
	}

	public void SetInfoButton()
	{
		ShowInfoButton(true);
	}

	public void HideInfoButton()
	{
		ShowInfoButton(false);
	}

	private void ShowInfoButton(bool show)
	{
		Transform button = transform.FindChild("InfoButton");
		if (button != null)
		{
			button.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// The pop-up grows from nothing; closing shrinks it and then deactivates the window, which
	/// is how its opener learns it closed.
	/// </summary>
	public void AnimateOpening()
	{
		gameObject.SetActive(true);
		TweenScale tween = TweenScale.Begin(gameObject, ANIMATION_TIME, Vector3.one);
		tween.from = Vector3.zero;
		// Clearing removes the deactivation a previous AnimateClosing added; without it, reopening
		// during or after a close would switch the window off when the tween ends.
		tween.onFinished.Clear();
	}

	public void AnimateClosing()
	{
		// An inactive window jumps straight to the closed state at scale zero instead of starting
		// a tween.
		if (!gameObject.activeInHierarchy)
		{
			transform.localScale = Vector3.zero;
			gameObject.SetActive(false);
			return;
		}
		TweenScale tween = TweenScale.Begin(gameObject, ANIMATION_TIME, Vector3.zero);
		// Clears callbacks left by earlier tweens so only this deactivation runs when the shrink
		// finishes.
		tween.onFinished.Clear();
		EventDelegate.Add(tween.onFinished, () => gameObject.SetActive(false));
	}
	#endregion
}
