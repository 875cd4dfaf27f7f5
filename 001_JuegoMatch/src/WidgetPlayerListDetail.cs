/*
 * Shows a full-screen detail view for one player and undoes its changes to the screen when closed.
 * It swaps the shared menu background and builds several parts: the large player card, a flag or
 * club emblem, the level and rating labels, the stats pentagon, formation positions, and the skill
 * and training-slot views. The static CurrentWidget tracks the open widget; Create replaces it and
 * OnClickBack destroys it. Tapping the card or its magnify icon tweens the card between its slot
 * here and a larger view under the UI root, and magnified and isMagnifyTweening hold that state. A
 * boost button opens a dialog listing the boost results computed in Init.
 */
using System.Collections.Generic;
using System;

using Torravan;

using Menu;

using FOX3api;

using UnityEngine;

public class WidgetPlayerListDetail : MonoBehaviour
{
	/// <summary>
	/// Holds the open detail widget. IsActive tests it, Create destroys any earlier one before
	/// replacing it, and OnClickBack destroys it.
	/// </summary>
	public static GameObject CurrentWidget;

	private const int DETAIL_PAGE = 0;
	private const int KADAI_PAGE = 1;

	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private WidgetPlayerDetailMagnification pdm;

	[SerializeField]
	private CarouselControl carousel;

	private Action onCloseCallback;
	private Player player;
	private SkillsPentagon pentagon;
	private bool isKadaiLoaded;
	private PlayerItemBig playerItem;

	/// <summary>
	/// True once the card's scale tween into the enlarged view has finished. Only
	/// OnScaleIconFinished flips it, so it still shows the old state while a tween runs.
	/// </summary>
	private bool magnified;
	/// <summary>
	/// Set while a magnify or shrink tween runs, so another tap or back key press during it is
	/// ignored.
	/// </summary>
	private bool isMagnifyTweening;
	/// <summary>
	/// Local position of the card's parent, read right after the card is created and used as the
	/// target when shrinking back.
	/// </summary>
	private Vector3 originalPosition;

	private float tweenDuration = 0.2f;
	private float scaleDownFactor = 0.68f;

	private string previousBackground;
	/// <summary>
	/// Overwritten in Init with the background's current size, then passed by OnClickBack as width
	/// (index 0) and height (index 1).
	/// </summary>
	private int[] previousBGDimension = { 960, 1280 };

	private WidgetKadaiSwipe swipe;

	/// <summary>
	/// The three serialized lists are indexed by the same skill index in InitSkillList, so entry i
	/// of each list belongs to one skill slot.
	/// </summary>
	[SerializeField]
	private List<int> kadaiDepths = new List<int>();

	[SerializeField]
	private List<GameObject> noneKadais = new List<GameObject>();

	[SerializeField]
	private List<GameObject> kadaiIcons = new List<GameObject>();

	/// <summary>
	/// Filled in Init and read when the boost dialog builds its rows, one row per entry.
	/// </summary>
	private List<PlayerProxy.PlayerBoostResult> playerBoostResultList = new List<PlayerProxy.PlayerBoostResult>();

	public static bool IsActive()
	{
		return CurrentWidget != null;
	}

	/// <summary>
	/// Destroys any earlier widget so that a single one stays open, then adds the prefab beside the
	/// current scene UI under the same parent. It pushes the scene UI to z 10000 until OnClickBack
	/// sets it back to 0. Init runs before the component is returned.
	/// </summary>
	public static WidgetPlayerListDetail Create(Player player, Action onCloseCallback = null)
	{
		if (CurrentWidget != null)
		{
			UnityEngine.Object.Destroy(CurrentWidget);
		}

		GameObject original = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/ScenePlayerList/WidgetPlayerListDetail.prefab");

		Transform SceneUI = SceneManager.instance.GetNowSceneUI().transform;
		CurrentWidget = NGUITools.AddChild(SceneUI.parent.gameObject, original);
		SceneUI.localPosition = new Vector3(0.0f, 0.0f, 10000.0f);

		WidgetPlayerListDetail component = CurrentWidget.GetComponent<WidgetPlayerListDetail>();

		component.Init(player, onCloseCallback);

		return component;
	}

	/// <summary>
	/// Saves the current background and its size before switching to the common one, so OnClickBack
	/// can restore both. The boost button is shown only when CalcPlayerBoost for the deck being
	/// edited returns at least one result; otherwise it is hidden.
	/// </summary>
	public void Init(Player player, Action onCloseCallback)
	{
		this.onCloseCallback = onCloseCallback;

		// Show the common background. Variables to revert back to original.
		this.previousBackground = MenuBG.instance.CurrentBG;
		this.previousBGDimension = MenuBG.instance.GetDimension();
		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png");

		this.player = player;
		isKadaiLoaded = false;

		InitVisuals();

		Transform boostButton = transform.FindChild("Tabs/PlayerBoostButton");

		if (boostButton != null)
		{
			Deck localDeck = DeckProxy.instance.GetLocalDeck(DeckProxy.instance.EditingDeckId);

			playerBoostResultList = PlayerProxy.instance.CalcPlayerBoost(localDeck, player);

			if (playerBoostResultList != null && playerBoostResultList.Count > 0)
			{
				boostButton.gameObject.SetActive(true);

				boostButton.gameObject.GetOrCreate<SimpleSpriteButton>(OnBoostDialog, false);
			}
			else
			{
				boostButton.gameObject.SetActive(false);
			}

		}

		pdm.SetPlayerDetails(player);

		// Clears the player's new flag once the detail has been opened.
		player.SetPlayerAsNew(false);

	}
	/// <summary>
	/// Order matters: InitPlayerData creates playerItem and pentagon, which InitMagnitudeIcon and
	/// InitKadais then use.
	/// </summary>
	private void InitVisuals()
	{
		InitPlayerData();
		InitFormationData();
		InitMagnitudeIcon();
		InitKadais();

	}
	/// <summary>
	/// Adds a release handler to the magnify icon beside the card. OnMagnifyIconPressed clears the
	/// handlers and OnScaleIconFinished calls this again, so one handler is registered per cycle.
	/// </summary>
	private void InitMagnitudeIcon()
	{
		UIEventTrigger pressIconTrigger = playerItem.transform.parent.Find("MagnifyIcon").GetComponent<UIEventTrigger>();

		pressIconTrigger.onRelease.Add(new EventDelegate(OnMagnifyIconPressed));
	}

	/// <summary>
	/// Chooses every target from the current magnified value. Enlarging reparents the card's parent
	/// to the UI root and moves it to the UI camera's local position, with the card at scale 1 and
	/// y 162. Shrinking puts it back under this widget at originalPosition with scale 0.68. The
	/// icon, background, detail panel and swipe switch at once.
	/// </summary>
	private void OnMagnifyIconPressed()
	{
		if (isMagnifyTweening)
		{
			return;
		}
		isMagnifyTweening = true;

		UIEventTrigger pressIconTrigger = playerItem.transform.parent.Find("MagnifyIcon").GetComponent<UIEventTrigger>();

		//remove event trigger until new values have been set.
		pressIconTrigger.onRelease.Clear();

		//variables to animate transform
		Vector3 playerFinalParentPos = Vector3.zero;
		Vector3 playerFinalPos = Vector3.zero;
		Vector3 playerFinalScale = Vector3.zero;

		// Passing the old state hides the icon on the way up (false) and shows it again on the way
		// back (true).
		playerItem.transform.parent.Find("MagnifyIcon").gameObject.SetActive(magnified);

		// Bigger player item
		if (!magnified)
		{
			//reparent to uiroot
			playerItem.transform.parent.parent = SingletonMono<UIManager>.instance.uiRoot.transform;

			//set cooridinates and scales to animate
			playerFinalParentPos = SingletonMono<UIManager>.instance.uiCamera.transform.localPosition;
			playerFinalScale = Vector3.one;
			playerFinalPos.y = 162;

		}
		// Smaller player item
		else
		{
			//reparent to this transform
			playerItem.transform.parent.parent = transform;

			playerFinalParentPos = originalPosition;
			// The shrunken state uses 0 for z scale, while the enlarged state uses Vector3.one.
			playerFinalScale = new Vector3(scaleDownFactor, scaleDownFactor, 0);
		}

		// toggle background
		playerItem.transform.parent.Find("Background").gameObject.SetActive(!magnified);

		// toggle player details widget
		pdm.gameObject.SetActive(!magnified);

		// Set swipe ability
		swipe.EnableSwipe(magnified);

		//animate tweens
		TweenPosition.Begin(playerItem.transform.parent.gameObject, tweenDuration, playerFinalParentPos);
		TweenPosition.Begin(playerItem.gameObject, tweenDuration, playerFinalPos);
		TweenScale scale = TweenScale.Begin(playerItem.gameObject, tweenDuration, playerFinalScale);

		// Only the scale tween reports completion; all three tweens use tweenDuration, so they end
		// together.
		scale.AddOnFinished(new EventDelegate.Callback(OnScaleIconFinished));
	}
	/// <summary>
	/// Runs when the scale tween ends. It commits the new state, allows the next toggle and
	/// re-registers the icon handler that was cleared at the start.
	/// </summary>
	private void OnScaleIconFinished()
	{
		magnified = !magnified;
		isMagnifyTweening = false;

		InitMagnitudeIcon();
	}
	private void TabCallback(string tabName, int tabIndex)
	{
		// Builds the training slots the first time the second tab is chosen; isKadaiLoaded stops
		// later selections from building them again.
		if (tabIndex == KADAI_PAGE && !isKadaiLoaded)
		{
			InitKadais();
			isKadaiLoaded = true;
		}
	}
	/// <summary>
	/// Calls SetDisp(true) before creating the card, and PlayerItemBigLoaded calls SetDisp(false)
	/// once it has loaded. Labels come from the player's config master and rarity.
	/// </summary>
	private void InitPlayerData()
	{
		// Playerを描画するとき三角の表示をOFFに変更
		SingletonMono<CommMarkPanel>.instance.SetDisp(true);

		// The card starts at 0.68 scale, the same value as scaleDownFactor, which the shrink tween
		// returns to.
		playerItem = PlayerItemBig.Create(transform.FindChild("PlayerBig").gameObject, player, true, new Vector2(0.68f, 0.68f), PlayerItemBigLoaded);

		// Tapping the card also toggles magnification and shares the isMagnifyTweening guard with
		// the icon.
		playerItem.AddTapCallback(new EventDelegate.Callback(OnMagnifyIconPressed));

		// Read after the card exists; this is the return point for the shrink tween.
		originalPosition = playerItem.transform.parent.localPosition;

		ConfigPlayer master = PlayerProxy.instance.GetPlayerByConfigId(player.id);

		bool isCoach = PlayerProxy.isPlayerCoach(master);

		var teamBonus = GetLabelWithName("PlayerInfo/Text/TeamBonus");
		teamBonus.text = LocalizationProxy.instance.GetKey("Player.TeamBonus");

		ConfigRarity rarity = PlayerProxy.instance.GetConfigRarityForId(player.rarity);

		// Coaches get no emblem. Other players show a 67 by 67 nationality flag when on a national
		// team, otherwise a club icon using the rarity's emblem type.
		if (!isCoach)
		{
			if (master.nationalTeam)
			{
				var options = new WidgetCommonFlag.Options();
				options.nationalityId = master.nationalityId;
				options.width = 67;
				options.height = 67;
				WidgetCommonFlag.Create(
						transform.FindChild("PlayerInfo/Icon/Flag").gameObject,
						options);
			}
			else
			{
				var options = new WidgetCommonLeagueClubIcon.Options(-1, master.teamId, rarity.iconEmblemType);

				WidgetCommonLeagueClubIcon.Create(
						transform.FindChild("PlayerInfo/Icon/ClubIcon").gameObject,
						options);
			}
		}


		pentagon = transform.FindChild("SkillsPentagon").gameObject.GetComponent<SkillsPentagon>();
		pentagon.Init();

		// Level is raised to at least MIN_PLAYER_LEVEL: with a minimum of 1 and a max level of 50,
		// a level 0 player reads "Lv.1/50".
		transform.FindChild("Tabs/LevelText").GetComponent<UILabel>().text   = "Lv." + Mathf.Max(PlayerProxy.instance.MIN_PLAYER_LEVEL, player.level) + "/" + rarity.maxLevel;
		transform.FindChild("Tabs/PotentialText").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Player.PotentialRate");
		transform.FindChild("Tabs/PotentialLabel").GetComponent<UILabel>().text   = PlayerProxy.instance.GetPlayerFinalRating(player).ToString();

		transform.FindChild("Tabs/LimitbreakText").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Player.Limitbreak");
		// Rebirth count is shown as a Roman numeral.
		transform.FindChild("Tabs/LimitbreakLabel").GetComponent<UILabel>().text    = player.rebirths.ToRomanString();

		transform.FindChild("SpecialKadai/Group 29/skillKadai").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Player.Skill");

		transform.FindChild("Title/Stamina/Text").gameObject.GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Kadai.Stamina");
		transform.FindChild("Title/Mental/Text").gameObject.GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Kadai.Mental");

		transform.FindChild("Title/Stamina/Label").gameObject.GetComponent<UILabel>().text =
			player.parameters.subParams[ConfigPlayerSubParameter.STAMINA].ToString();
		transform.FindChild("Title/Mental/Label").gameObject.GetComponent<UILabel>().text =
			player.parameters.subParams[ConfigPlayerSubParameter.CONCENTRATION].ToString();

		// The back button is passed as the click parameter, which OnClickBack ignores.
		backButton.gameObject.GetOrCreate<SimpleSpriteButton>(OnClickBack, backButton);
		backButton.transform.Find("Label").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Common.Back");

		// Player Name
		transform.FindChild("DetailHeader/PlayerName").gameObject.GetComponent<UILabel>().text = master.name;

		// Rarity icons
		PlayerItemTextureLoader.instance.GetRarityIconTexture(rarity.stars, (texture) =>
		{
			transform.FindChild("DetailHeader/RarityStar").gameObject.GetComponent<UITexture>().mainTexture = texture;
		});
	}

	private void PlayerItemBigLoaded(PlayerItemBig playerItemBig)
	{
		// Playerを描画するとき三角の表示をONに変更
		SingletonMono<CommMarkPanel>.instance.SetDisp(false);
	}

	/// <summary>
	/// Builds the skill icons, then the training-slot swipe. InitPlayerKadaiList also fills the
	/// pentagon, so InitPlayerData must have created it first.
	/// </summary>
	private void InitKadais()
	{
		List<KadaiProxy.PlayerKadai> skills = KadaiProxy.instance.GetSkillsFromPlayer(player);

		InitSkillList(skills);

		InitPlayerKadaiList(skills.Count > 0);
	}

	/// <summary>
	/// For each skill i, fills kadaiIcons[i] at depth kadaiDepths[i], shows it, hides noneKadais[i]
	/// and makes it clickable with the skill as parameter. Slots past the skill count keep their
	/// prefab state.
	/// </summary>
	private void InitSkillList(List<KadaiProxy.PlayerKadai> kadais)
	{
		for (int i = 0; i < kadais.Count; ++i)
		{
			var kadaiItem = KadaiItem.Create(kadaiIcons[i], kadais[i], false, false);
			kadaiItem.AdjustDepth(kadaiDepths[i]);
			kadaiItem.WithKadaiNameLabel(kadais[i].configKadaiItem.name, false);

			kadaiIcons[i].SetActive(true);
			noneKadais[i].SetActive(false);
			kadaiIcons[i].GetOrCreate<SimpleSpriteButton>(OnSkillClicked, kadais[i]);
		}
	}

	/// <summary>
	/// parameter is the PlayerKadai bound in InitSkillList. While the opened detail widget exists,
	/// OnClickBack refuses to close this one.
	/// </summary>
	private void OnSkillClicked(object parameter)
	{
		WidgetHeadCoachKadaiDetail.Create(SceneManager.instance.GetNowSceneGameObject(), (KadaiProxy.PlayerKadai)parameter);
	}

	private PlayerStats GetKadaiRewardValue(KadaiProxy.PlayerKadai playerKadai, PlayerStats stats)
	{
		return KadaiProxy.instance.GetKadaiRewardValue(player, playerKadai, stats);
	}

	/// <summary>
	/// Shows at most five plates: 6 slots give 5, 3 give 3. The pentagon shows raw parameters when
	/// no slot holds a kadai or only passive ones do, unless the player is boosted. Otherwise each
	/// slot's reward is folded in order 1 to 6 and compared against the non-boosted parameters in
	/// the bonus color.
	/// </summary>
	private void InitPlayerKadaiList(bool hasKadai)
	{
		KadaiProxy.PlayerKadaiSlots kadaiSlots = KadaiProxy.instance.GetPlayerKadaiSlotsForPlayer(player);
		int numSlot = kadaiSlots.numKadaiSlot;

		var options = new WidgetKadaiSwipe.Options()
		{
			playerKadaiSlots	= kadaiSlots,
			numWidgets			= numSlot,
			startSlot			= 0,
			dispPlateNum		= (numSlot > 5) ? 5 : numSlot,
			trainingKadaiSlotId = KadaiProxy.instance.SearchSlotIdTrainingKadai(kadaiSlots, numSlot),
		};

		swipe = WidgetKadaiSwipe.Create(transform.FindChild("WidgetKadaiSwipe").gameObject, options);

		bool hasKadais = (options.playerKadaiSlots.slot1.kadai != null || options.playerKadaiSlots.slot2.kadai != null || options.playerKadaiSlots.slot3.kadai != null || options.playerKadaiSlots.slot4.kadai != null || options.playerKadaiSlots.slot5.kadai != null || options.playerKadaiSlots.slot6.kadai != null);
		bool hasPassiveKadaisOnly = KadaiProxy.instance.HasPassiveKadaiOnly(options.playerKadaiSlots);

		if (!hasKadais || hasPassiveKadaisOnly)
		{
			if (!PlayerExtensions.IsBoosted(player))
			{
				pentagon.SetParameters(player.parameters);
				return;
			}
		}

		// Works on the result of CloneStats rather than player.parameters; each reward call takes
		// the previous result and returns the next.
		var adjustedParams = player.parameters.CloneStats();

		adjustedParams = GetKadaiRewardValue(options.playerKadaiSlots.slot1, adjustedParams);
		adjustedParams = GetKadaiRewardValue(options.playerKadaiSlots.slot2, adjustedParams);
		adjustedParams = GetKadaiRewardValue(options.playerKadaiSlots.slot3, adjustedParams);
		adjustedParams = GetKadaiRewardValue(options.playerKadaiSlots.slot4, adjustedParams);
		adjustedParams = GetKadaiRewardValue(options.playerKadaiSlots.slot5, adjustedParams);
		adjustedParams = GetKadaiRewardValue(options.playerKadaiSlots.slot6, adjustedParams);

		// ボーナスの最大値(max)は独立させて設定する
		pentagon.PentagonColor2 = pentagon.BonusColor;
		pentagon.SetParametersCompare(
			player.GetNonBoostedParameters(),
			adjustedParams,
			true,
			false);
	}

	/// <summary>
	/// Highlights up to four positions and does nothing when position1 is below 0. The primary
	/// position stays fully opaque; positions 2 to 4 show only when above -1, at half alpha. Child
	/// names come from the index, so position 3 maps to "Position/Position3" and
	/// "TextPosition/text3".
	/// </summary>
	private void InitFormationData()
	{
		Transform formation = transform.FindChild("Formation");

		ConfigPlayer master = PlayerProxy.instance.GetPlayerByConfigId(player.id);

		if(master.position1 < 0)
		{
			return;
		}

		formation.FindChild("Position/Position" + master.position1).gameObject.SetActive(true);

		formation.FindChild("TextPosition/text" + master.position1).GetComponent<UILabel>().color = Color.black;

		if(master.position2 > -1)
		{
			formation.FindChild("Position/Position" + master.position2).gameObject.SetActive(true);
			formation.FindChild("Position/Position" + master.position2).GetComponent<UISprite>().alpha = 0.5f;
			formation.FindChild("TextPosition/text" + master.position2).GetComponent<UILabel>().color = Color.black;
		}

		if (master.position3 > -1)
		{
			formation.FindChild("Position/Position" + master.position3).gameObject.SetActive(true);
			formation.FindChild("Position/Position" + master.position3).GetComponent<UISprite>().alpha = 0.5f;
			formation.FindChild("TextPosition/text" + master.position3).GetComponent<UILabel>().color = Color.black;
		}

		if (master.position4 > -1)
		{
			formation.FindChild("Position/Position" + master.position4).gameObject.SetActive(true);
			formation.FindChild("Position/Position" + master.position4).GetComponent<UISprite>().alpha = 0.5f;
			formation.FindChild("TextPosition/text" + master.position4).GetComponent<UILabel>().color = Color.black;
		}

	}

	private UILabel GetLabelWithName(string name)
	{
		return transform.FindChild(name).gameObject.GetComponent<UILabel>();
	}

	/// <summary>
	/// Does nothing while a skill detail widget is open. Otherwise it undoes Create and Init:
	/// restores the background and its size, returns the scene UI to z 0, destroys the widget,
	/// resets drag-drop and then calls onCloseCallback.
	/// </summary>
	public void OnClickBack(object param)
	{
		// If a skill detail widget is active, do not close this widget.
		if (WidgetHeadCoachKadaiDetail.CurrentWidget != null)
		{
			return;
		}

		// Return to default background and dimension
		MenuBG.instance.ShowBackground(this.previousBackground);
		MenuBG.instance.SetDimension(this.previousBGDimension[0], this.previousBGDimension[1]);

		Transform SceneUI = SceneManager.instance.GetNowSceneUI().transform;
		SceneUI.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		Destroy(CurrentWidget);
		PlayerItemLongTap.ResetDragDrop();


		if (onCloseCallback != null)
			onCloseCallback();
	}


	/// <summary>
	/// On the back key, closes with the decide sound when the card is normal. When it is enlarged,
	/// the press shrinks the card instead.
	/// </summary>
	private void Update()
	{
		if (DetectBackKey.IsBackKey())
		{
			if (!magnified)
			{
				SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
				OnClickBack(null);
			} else {
				OnMagnifyIconPressed ();
			}
		}
	}

	/// <summary>
	/// Returns without a dialog when DetectBackKey.CheckEnable is false. The dialog is one-button,
	/// 720 wide at the default height, and OnPlayerBoostEffectDialogListInit fills its list.
	/// </summary>
	private void OnBoostDialog(object param)
	{
		if (player != null)
		{
			bool isContinueBackKey = DetectBackKey.CheckEnable();
			if (!isContinueBackKey)
			{
				return;
			}

			PlayerBonusEffectDialog.InitParam dialogInitParam = PlayerBonusEffectDialog.InitParam.Create(
			   DialogBase.ButtonType.One,
			   new Vector2(720, PlayerBonusEffectDialog.InitParam.defaultSize.y),
			   LocalizationProxy.instance.GetKey("Deck.Dialog.BoostEffect.Title"),
			   null,
			   LocalizationProxy.instance.GetKey("Common.Close"),
			   LocalizationProxy.instance.GetKey("Common.Close"),
			   LocalizationProxy.instance.GetKey("Common.Close"),
			   OnPlayerBoostEffectDialogPressed,
			   OnPlayerBoostEffectDialogListInit
			);
			PlayerBonusEffectDialog.Create(this.gameObject, dialogInitParam);
		}
	}

	/// <summary>
	/// param is the dialog's GameObject. Moves it to y -247, hides the title background if present
	/// and the no-data message, and adds one bonus item per boost result. Reposition then lays out
	/// the table.
	/// </summary>
	private void OnPlayerBoostEffectDialogListInit(object param)
	{
		GameObject dialogObject = (GameObject)param;
		Transform dialog = dialogObject.transform.FindChild("Dialog");
		dialogObject.transform.localPosition = new Vector3(dialogObject.transform.localPosition.x, -247f, dialogObject.transform.localPosition.z);

		Transform back = dialog.FindChild("Back");

		Transform titleBg = back.FindChild("TitleBg01");
		if (titleBg != null)
		{
			titleBg.gameObject.SetActive(false);
		}

		// Create Widget Player Boost
		Transform scrollView = dialog.FindChild("Scroll/ScrollView");
		GameObject noData = scrollView.FindChild("NoDataMessage").gameObject;
		noData.SetActive(false);
		var table = scrollView.FindChild("Table").gameObject;
		var tableUi = table.GetComponent<UITable>();

		GameObject widgetPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetBonusItem.prefab");
		int len = playerBoostResultList.Count;

		for (var i = 0; i < len; i++)
		{
			var itemObj = NGUITools.AddChild(table, widgetPrefab);
			WidgetBonusItem boostWidget = itemObj.GetComponent<WidgetBonusItem>();
			WidgetBonusItem.Options options = new WidgetBonusItem.Options();
			options.dispMode = WidgetBonusItem.DispMode.Boost;
			options.boostResult = this.playerBoostResultList[i];
			options.player = player;

			boostWidget.Setup(options);
		}

		tableUi.Reposition();
	}

	private void OnPlayerBoostEffectDialogPressed(object param)
	{
		DialogBase.CurrentClose();
	}

	/// <summary>
	/// The card's parent is destroyed explicitly because while enlarged it sits under the UI root,
	/// outside this widget. Destroy(pdm) removes only that component.
	/// </summary>
	private void OnDestroy()
	{
		Destroy(playerItem.gameObject);
		Destroy(pdm);
		Destroy(playerItem.transform.parent.gameObject);
	}
}
