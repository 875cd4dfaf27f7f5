/*
 * Drives a two-button dialog where the player picks a candy rebirth target level above the current
 * one. Create refuses to open while another instance or the player list detail widget is open.
 * Init builds the dialog, finds its child widgets by path and wires the buttons. Each level change
 * reruns UpdateUIs, which refreshes candy costs, level textures, bonus points and button states. A
 * back, edit or execute click records which button was pressed. After the close finishes, that
 * choice is reported to the caller's delegate along with the player and the target level.
 */
using FOX3api;
using JetBrains.Annotations;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class WidgetCandyRebirthSetting : DialogBase
{
    /// <summary>
    /// Receives the pressed button, the player shown and the chosen target level once closing has
    /// finished.
    /// </summary>
    public delegate void ButtonPressed(ButtonType buttonType, FOX3api.Player player, int target);

    public enum ButtonType
    {
        CLOSE,

        CANDY_REBIRTH,

        /// <summary>
        /// ポイント振り分けボタン
        /// </summary>
        EDIT,
    }

    /// <summary>
    /// Binds the dialog base to this widget's prefab from the asset bundle; Init adds the callbacks
    /// and the button layout.
    /// </summary>
    public class InitParam : DialogBase.InitParam
    {
        public static InitParam Create()
        {
            return new InitParam()
            {
                customPrefab = BundleResource.Load<GameObject>("Assets/AssetBundles/Init/Prefabs/SceneUI/ScenePlayerCandyRebirth/WidgetCandyRebirthSetting.prefab"),
            };
        }
    }

    /// <summary>
    /// Holds the caller's player and the delegate to notify on close; buttonPressed may be null.
    /// </summary>
    public struct Options
    {
        public FOX3api.Player player;

        public ButtonPressed buttonPressed;
    }

    private SimpleSpriteButton incrementSimpleBtn;
    private SimpleSpriteButton decrementSimpleBtn;
    private SimpleSpriteButton executeSimpleBtn;
    private SimpleSpriteButton editSimpleBtn;

    private List<GameObject> itemPlateObjects;

    private UITexture levelFromTexture;
    private UITexture levelToTexture;
    private UILabel pointLabel;

    private UILabel divisionPointLabel;
    private GameObject divisionPointRoot;

    /// <summary>
    /// levelFrom is the player's current candy rebirth count and levelTo is the target.
    /// Decrementing never takes levelTo below levelFrom + 1, and incrementing stops at
    /// MAX_CANDY_REBIRTH_LEVEL.
    /// </summary>
    private int levelFrom;
    private int levelTo;

    private Options options;
    /// <summary>
    /// Set by the first closing click, so back, edit and execute together can start only one close.
    /// </summary>
    bool isClickBacked;
    ButtonType pressedButtonType;

    /// <summary>
    /// Stays false until the base dialog calls EndDialogInCallback; every click handler ignores
    /// input until then.
    /// </summary>
    private bool isEndDialogIn;

    /// <summary>
    /// This flag is static and shared across instances. Create sets it and ExtendClose clears it,
    /// which blocks a second dialog while one is open.
    /// </summary>
    private static bool dialogOpened = false;

    [UsedImplicitly]
    public static WidgetCandyRebirthSetting Create(
        [NotNull]GameObject go,
        Options options
        )
    {
        // Returns null instead of a widget when a dialog is already showing, so callers must
        // handle null.
        if (dialogOpened || WidgetPlayerListDetail.CurrentWidget != null)
        {
            DebugUtils.LogWarning("An instance for WidgetTeamPlayerWindow is already opened. It can't be opened twice.");
            return null;
        }

        // Any open global menu dialog is closed before this one is set up.
        GlobalMenuDialog.CloseCurrent();

        var newWidget = GameObjectHelper.TryAddComponent<WidgetCandyRebirthSetting>(go);

        newWidget.Init(options);

        dialogOpened = true;
        return newWidget;
    }

    private void EndDialogInCallback(object param)
    {
        isEndDialogIn = true;
    }

    private void Init(Options options)
    {
        this.options = options;
        this.levelFrom = options.player.candyRebirths;
        // The target starts one level above the current count. For example, 2 candy rebirths gives
        // a choice from 2 to 3.
        this.levelTo = this.levelFrom + 1;

        var initParam = InitParam.Create();
        // The dialog base's first callback runs candy rebirth and the second goes back.
        initParam.callback = OnClickCandyRebirth;
        initParam.callback2 = OnClickBack;
        initParam.endDialogInCallback = EndDialogInCallback;
        initParam.buttonType = DialogBase.ButtonType.Two;
        base.Init(initParam);

        // These lookups depend on the prefab's child names. A renamed child makes FindChild return
        // null, and the following .gameObject then throws.
        var dialogTransform = dialog.transform.FindChild("Dialog");

        var executeGO = dialogTransform.FindChild("Button/ButtonRight").gameObject;
        // Only the existing SimpleSpriteButton is fetched here, so UpdateButtons can enable or
        // disable execute.
        executeSimpleBtn = executeGO.GetComponent<SimpleSpriteButton>();

        var editGO = dialogTransform.FindChild("ChoiceButton/ButtonCenter").gameObject;
        editSimpleBtn = CreateButton(editGO, OnClickEdit);
			
        var incrementGO = dialogTransform.FindChild("RankGroup/ButtonPlus").gameObject;
        var decrementGO = dialogTransform.FindChild("RankGroup/ButtonMinus").gameObject;

        itemPlateObjects = new List<GameObject>();
        // The three plates map in order to candy class title ids 1, 2 and 3 in UpdateItemPlate.
        itemPlateObjects.Add(dialogTransform.FindChild("CandyRebirth1").gameObject);
        itemPlateObjects.Add(dialogTransform.FindChild("CandyRebirth2").gameObject);
        itemPlateObjects.Add(dialogTransform.FindChild("CandyRebirth3").gameObject);

        levelFromTexture = dialogTransform.FindChild("RankGroup/Before").gameObject.GetComponent<UITexture>();
        levelToTexture = dialogTransform.FindChild("RankGroup/After").gameObject.GetComponent<UITexture>();
        pointLabel = dialogTransform.FindChild("PointGroup/LabelPointCount").gameObject.GetComponent<UILabel>();

        this.divisionPointRoot = dialogTransform.FindChild("DivisionPointGroup").gameObject;
        this.divisionPointLabel = dialogTransform.FindChild("DivisionPointGroup/LabelDivisionPointCount").gameObject.GetComponent<UILabel>();

        incrementSimpleBtn = CreateButton(incrementGO, OnClickIncrement);
        decrementSimpleBtn = CreateButton(decrementGO, OnClickDecrement);

        // The UI is filled only after every reference above is resolved, since UpdateUIs reads all
        // of them.
        UpdateUIs();

        ChangeParentResident();
    }

    private void UpdateUIs()
    {
        UpdateItemPlate();
        UpdateLevelTexture();
        UpdatePoints();
        UpdateButtons();
    }

    private void UpdateItemPlate()
    {
        var database = ServerMasterData.GetDatabase();
        var itemPlateList = database.ConfigCandyRebirth.configCandyRebirthClassTitle;
		// Conditions are fetched once for the whole levelFrom to levelTo range, then split per
		// plate by classTitleId.
		var candyRebirthRequirementCondition = SingletonMono<PlayerProxy>.instance.GetCandyRebirthRequirementConditions(levelFrom, levelTo);
        // titleId walks 1, 2 and 3 alongside the plates. It is also cast to CandyItemTitleId to
        // pick the item and its owned amount.
        var titleId = 1;
        foreach (var itemPlateObject in itemPlateObjects)
        {
			var itemPlate = itemPlateList.Find(x => x.classId == titleId);
			var itemPlateRequirementConditions = candyRebirthRequirementCondition.FindAll(x=>x.classTitleId == titleId);
			// A missing title config leaves the plate's title empty instead of failing.
			var title = string.Empty;
			if(itemPlate != null)
			{
				title = itemPlate.title;
			}
            
            var itemTitleLabel = itemPlateObject.transform.FindChild("LabelCandyRebirthRarity").gameObject.GetComponent<UILabel>();
            var itemPossessionLabel = itemPlateObject.transform.FindChild("LabelPossession/LabelPossessionCount").gameObject.GetComponent<UILabel>();
            var itemConsumptionLabel = itemPlateObject.transform.FindChild("LabelConsumption/LabelConsumptionCount").gameObject.GetComponent<UILabel>();

            var iconParent = itemPlateObject.transform.FindChild("IconCandyRebirth").gameObject;

            itemTitleLabel.text = title;
            var itemId = SingletonMono<ItemProxy>.instance.GetItemIdByCandyItemTitleId((ItemProxy.CandyItemTitleId)titleId);

            WidgetCommonItem.Options options;
            options = new WidgetCommonItem.Options();
            options.amountText = string.Empty;
            options.itemId = itemId;

            WidgetCommonItem.Create(iconParent, options);

			var consumption = 0;
			// Consumption sums candyCount over this class's conditions; with no conditions it
			// stays 0.
			foreach(var data in itemPlateRequirementConditions)
			{
				consumption+=data.candyCount;
			}

			itemConsumptionLabel.text = consumption.ToString();

            var possessioned = SingletonMono<ItemProxy>.instance.GetCandyItemAmount((ItemProxy.CandyItemTitleId)titleId);
            // The possession label shows what would remain after consuming, not the amount owned.
            // For example, 5 owned and 8 needed shows -3 in red.
            var remains = possessioned-consumption;
            itemPossessionLabel.text = remains.ToString();

			if (remains < 0)
			{
			    itemPossessionLabel.color = Color.red;
			}
			else
			{
				itemPossessionLabel.color = Color.white;
			}

            titleId++;
        }
    }

    private void UpdateLevelTexture()
    {
		SingletonMono<PlayerItemTextureLoader>.instance.GetRebirthCountTexture (levelFrom, (texture) => {
			levelFromTexture.mainTexture = texture;
		});

		SingletonMono<PlayerItemTextureLoader>.instance.GetRebirthCountTexture (levelTo, (texture) => {
			levelToTexture.mainTexture = texture;
		});
    }

    private void UpdatePoints()
    {
        var totalPoint = 0;
        // The points label shows the total distributionBonus over the selected range, while the
        // division label shows the player's unspent candy bonus points.
        var requirementCondition = SingletonMono<PlayerProxy>.instance.GetCandyRebirthRequirements(levelFrom, levelTo);
        foreach (var requirement in requirementCondition)
        {
            totalPoint += requirement.distributionBonus;
        }

        pointLabel.text = totalPoint.ToString();
        this.divisionPointLabel.text = options.player.candyBonusPointLeft.ToString();
    }

    private void UpdateButtons()
    {
        // Plus is disabled at the maximum target and minus at the lowest target, levelFrom + 1;
        // between those, both are enabled.
        if (levelTo == CandyRebirthProxy.MAX_CANDY_REBIRTH_LEVEL)
        {
            incrementSimpleBtn.SetEnable(false, false);
            decrementSimpleBtn.SetEnable(true, false);
        }
        else if(levelFrom+1 == levelTo)
        {
            incrementSimpleBtn.SetEnable(true, false);
            decrementSimpleBtn.SetEnable(false, false);
        }
        else
        {
            incrementSimpleBtn.SetEnable(true, false);
            decrementSimpleBtn.SetEnable(true, false);
        }

        // The edit button and the unspent-points group appear only while the player has candy
        // bonus points left.
        if(options.player.candyBonusPointLeft > 0)
        {
            editSimpleBtn.gameObject.SetActive(true);
            this.divisionPointRoot.SetActive(true);
        }
        else
        {
            editSimpleBtn.gameObject.SetActive(false);
            this.divisionPointRoot.SetActive(false);
        }

        // Execute is enabled only when PlayerProxy allows this player to reach the chosen target
        // level.
        if (SingletonMono<PlayerProxy>.instance.CanCandyRebirth(options.player, levelTo))
        {
            executeSimpleBtn.SetEnable(true, false);
        }
        else
        {
            executeSimpleBtn.SetEnable(false, false);
        }
    }

    private void DecrementLevel()
    {
        // For example, from a current level of 2 the target cannot drop below 3. The UI refreshes
        // only when the level actually changes.
        if (levelFrom < levelTo-1)
        {
            levelTo--;
            UpdateUIs();
        }
    }

    private void IncrementLevel()
    {
        // Stops at MAX_CANDY_REBIRTH_LEVEL, and refreshes only when the level actually changes.
        if (levelTo < CandyRebirthProxy.MAX_CANDY_REBIRTH_LEVEL)
        {
            levelTo++;
            UpdateUIs();
        }
    }

    private SimpleSpriteButton CreateButton(GameObject go, SimpleButtonBase.buttonCallBack clickCallback)
    {
        var simpleBtn = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
                    go,
                    clickCallback,
                    null
        );

        var button = simpleBtn.button;
        button.defaultColor = Color.white;

        return simpleBtn;
    }

    /// <summary>
    /// Unlike the click handlers, this passes no completion callback to Close.
    /// </summary>
    public void Hide()
    {
        Close();
    }

    private void OnCloseFinished(object param)
    {
        // When the delegate is present, it receives the recorded button type and the final target
        // level.
        if (options.buttonPressed != null)
        {
            options.buttonPressed(pressedButtonType, options.player, levelTo);
        }
    }

    protected override void ExtendClose()
    {
        base.ExtendClose();
        // Clearing the static flag here lets Create open a new dialog after this one closes.
        dialogOpened = false;
    }

    #region Callback
    [UsedImplicitly]
    public void OnClickBack(object param)
    {
        // Input is ignored until the opening has ended, and isClickBacked lets only the first of
        // back, edit or execute take effect.
        if (isEndDialogIn == false)
        {
            return;
        }

        if (isClickBacked)
            return;

        isClickBacked = true;
        pressedButtonType = ButtonType.CLOSE;
        Close(OnCloseFinished);
    }

    [UsedImplicitly]
    public void OnClickDecrement(object param)
    {
        if (isEndDialogIn == false)
        {
            return;
        }

        DecrementLevel();
    }

    [UsedImplicitly]
    public void OnClickIncrement(object param)
    {
        if (isEndDialogIn == false)
        {
            return;
        }

        IncrementLevel();
    }

    [UsedImplicitly]
    public void OnClickEdit(object param)
    {
        if (isEndDialogIn == false)
        {
            return;
        }

        if (isClickBacked)
            return;

        isClickBacked = true;
        // EDIT is reported to the caller after the close, and the delegate decides what follows.
        pressedButtonType = ButtonType.EDIT;
        Close(OnCloseFinished);
    }

    [UsedImplicitly]
    public void OnClickCandyRebirth(object param)
    {
        if (isEndDialogIn == false)
        {
            return;
        }

        if (isClickBacked)
            return;

        isClickBacked = true;
        // This dialog does not perform the rebirth; the caller receives CANDY_REBIRTH together
        // with levelTo.
        pressedButtonType = ButtonType.CANDY_REBIRTH;
        Close(OnCloseFinished);
    }
    #endregion
}
