/*
 * Shows a two-button modal where the player picks a deck slot from a combo box, then reports that
 * choice through a callback. Create uses a static flag to refuse a second instance, closes any
 * open global menu dialog, attaches the component and runs Init. Init builds the base dialog,
 * seeds the selected slot, fills the combo box and then sets button enablement from tutorial
 * state. Combo box clicks overwrite currentSlotId. Confirming hands that slot to the caller's
 * callback, cancelling hands INVALID_ID, and both clear the static flag.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public class DialogDeckSave : DialogBase
{
    //===================================
    // LOGIC CONST START
    //===================================
    public const int INVALID_ID = -1;
    //===================================
    // LOGIC CONST END
    //===================================
    
	public struct Options
	{
		public Deck deckToSave;
		/// <summary> フォーメーション数 </summary>
		public int deckCounts;
		/// <summary> フォーメーション名 </summary>
		public string[] deckNames;
		/// <summary> 使用しているデッキインデックス </summary>
		public int chosenDeckSlot;
		/// <summary> 決定ボタン押下時の挙動 </summary>
		public Torravan.SimpleButtonBase.buttonCallBack buttonPressed;
	}

	private Options options;
	/// <summary>
	/// Starts as options.chosenDeckSlot and is overwritten by each combo box click; it is read only
	/// when the dialog is confirmed.
	/// </summary>
	private int currentSlotId;
 
    WidgetComboBox comboBox;
    
	/// <summary>
	/// Shared by all instances and private, so only this class changes it: Create sets it, and only
	/// OnNoClick and OnYesClick clear it, which lets Create open a new dialog again.
	/// </summary>
	private static bool dialogOpened = false;

	new public class InitParam : DialogBase.InitParam
	{
		/// <summary>
		/// Loads the custom prefab and sets a two-button layout with Cancel on the left and Yes on
		/// the right; the click callbacks are attached later in Init.
		/// </summary>
		public new static InitParam Create()
		{
			InitParam param = new InitParam();
			param.customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneTeamDeck/DialogDeckSave.prefab");
			param.buttonType = ButtonType.Two;
			param.buttonLeft = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Cancel");
			param.buttonRight  = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes");
			return param;
		}
	}

	public static DialogDeckSave Create(GameObject go, Options options)
	{
		// Returns null when this dialog is already open or a player detail widget is showing, so
		// callers must handle a null result.
		if (dialogOpened || WidgetPlayerListDetail.CurrentWidget != null)
		{
			DebugUtils.LogWarning("An instance for WidgetTeamPlayerWindow is already opened. It can't be opened twice.", DebugUtils.Hockey.SEND_NEVER);
			return null;
		}

		GlobalMenuDialog.CloseCurrent();
		
		var dialog = GameObjectHelper.TryAddComponent<DialogDeckSave>(go);
		dialog.Init(options);
		dialogOpened = true;
		return dialog;
	}

	private void Init(Options _options)
	{
		options = _options;
		InitParam param = InitParam.Create();
		// Both callbacks must be on param before base.Init consumes it: callback is the confirm
		// handler and callback2 the cancel handler.
		param.callback = OnYesClick;
		param.callback2 = OnNoClick;
		base.Init(param);

		currentSlotId = options.chosenDeckSlot;

		// Must run before CheckTutorialAndDisableButtons, which dereferences comboBox.
		InitComboBox();
		
		CheckTutorialAndDisableButtons();
	}
	
	private void CheckTutorialAndDisableButtons()
	{
		SimpleSpriteButton yesButton = dialogButton[ButtonPosition.Left];
		bool isTutorialFinished = Torravan.SingletonMono<TutorialProxy>.instance.IsTutorialFinished;
		yesButton.SetEnable(isTutorialFinished, true, false);
		// Until the tutorial is finished the combo box main button stays disabled, so the slot
		// cannot be changed from its initial value.
		comboBox.SetMainButtonEnabled(isTutorialFinished);
	}

	private void InitComboBox()
	{
		WidgetComboBox.Options op = new WidgetComboBox.Options();
		op.itemsAmount = options.deckCounts;
		op.itemsText = options.deckNames;
        op.currentIndex = options.chosenDeckSlot;
		op.itemClickCallback = ComboButtonCallback;

        // The lookup relies on base.Init having already built dialog and its child hierarchy.
        comboBox = dialog.transform.FindChild("Dialog/WidgetComboBox").GetComponent<WidgetComboBox>();
		comboBox.Init(op);
	}
    
    private void ComboButtonCallback(int slotIndex)
    {
        currentSlotId = slotIndex;
    }

    private struct DeckButtonConfig
	{
		public int slotId;
		public GameObject buttonObj;
	}

	private void OnNoClick(object param)
	{
		// Cancel closes before notifying, while confirm notifies before closing.
		CurrentClose();
		dialogOpened = false;
		if (options.buttonPressed != null)
		{
			options.buttonPressed(INVALID_ID);
		}
	}

	private void OnYesClick(object param)
	{
		if (options.buttonPressed != null)
		{
			// Passes the last clicked slot, or chosenDeckSlot when the combo box was never used.
			options.buttonPressed(currentSlotId);
		}
		CurrentClose();
		dialogOpened = false;
	}
}
