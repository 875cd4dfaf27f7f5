/*
 * Acts as a dropdown. Init checks the options, creates one label line per item under the preset
 * button parents, and puts the current item's text on the main button. Clicking the main button
 * toggles the open list. Picking a line copies its text to the main label, closes the list and
 * passes the line's index to itemClickCallback. InitVisuals sizes the background and frame to the
 * item count.
 */
using System;
using UnityEngine;
using Torravan;

public class WidgetComboBox : WidgetItem {

    public struct Options
    {
        public int itemsAmount;

        public int currentIndex;

        public string[] itemsText;

        public string comboLabelText;

        public Action<int> itemClickCallback;
    }

    [SerializeField]
    private Vector2 itemSize;

    [SerializeField]
    private GameObject buttonObject;

    [SerializeField]
    private GameObject buttonOpen;

    [SerializeField]
    private UISprite background;

    [SerializeField]
    private UISprite frame;

    [SerializeField]
    private UILabel containerLabel;

    [SerializeField]
    private UILabel mainLabel;

    [SerializeField]
    private UIButton mainButton;

    [SerializeField]
    private UILabel mainButtonLabel;

    [SerializeField]
    private System.Collections.Generic.List<GameObject> buttonParentsList;

    private Options options;

    private SimpleSpriteButton mainButtonObj;

    public void Init(Options options)
    {
        // Null texts, or fewer texts than itemsAmount, are logged and stop setup, leaving the
        // buttons, callbacks and sizes untouched.
        if (options.itemsText == null || options.itemsText.Length < options.itemsAmount)
        {
            DebugUtils.LogError("There are no items in this box", DebugUtils.Hockey.SEND_ALWAYS);
            return;
        }

        this.options = options;
        InitButtons();
        InitVisuals();
    }

    private void InitButtons()
    {
        // Lines are capped by the number of button parents, so items beyond that count get no
        // line.
        int amount = Math.Min(options.itemsAmount, buttonParentsList.Count);
        for(int i = 0; i < amount; i++)
        {
            GameObject buttonParent = buttonParentsList[i];
            LabelLine line = LabelLine.Create(buttonParent, options.itemsText[i], i, "Init/Prefabs/SceneUI/Common/ComboLabelLine.prefab");
            line.SetLabelLineCallback(LabelLineCallback);
        }

        // currentIndex is capped at the last text: with 3 texts and index 5, the label shows text
        // 2.
        int mainButtonIndex= Math.Min(options.itemsText.Length-1, options.currentIndex);
        mainButtonLabel.text = options.itemsText[mainButtonIndex];

        mainButtonObj = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
            buttonObject, OnMainButtonClicked, buttonObject);
    }

    private void LabelLineCallback(string name, int indexId)
    {
        int index = indexId;
        mainButtonLabel.text = name;
        buttonOpen.SetActive(false);
        if (options.itemClickCallback != null)
            options.itemClickCallback(index);
    }

    private void InitVisuals()
    {
        // The cast binds first: an itemSize.y of 40.5 with 3 items gives 40*3-1 = 119.
        int dimensionY = (int)itemSize.y * options.itemsAmount - 1;
        // The frame's extra height over the background is measured before resizing so the margin
        // is kept. For example, a frame of 130 over a background of 100 keeps 30, giving 119+30 =
        // 149.
        int frameHeight = frame.height - background.height;

        background.height = dimensionY;
        frame.height = dimensionY + frameHeight;

    }

    private void OnMainButtonClicked(object param)
    {
        buttonOpen.SetActive(!buttonOpen.activeSelf);
    }

    public void SetMainButtonEnabled(bool enabled)
    {
        // mainButtonObj exists only after a successful Init.
        mainButtonObj.SetEnable(enabled, true, false);
    }
}
