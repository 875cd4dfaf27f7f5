/*
 * Dialog component that lists bonus item ids in a label, built on the shared DialogBase behaviour.
 * Create attaches or reuses the component, runs Init with the given parameters and then records
 * the selfDestruct flag. A caller can register a callback for presses outside the dialog, which
 * CancelAreaCallback forwards. Once the dialog's objects exist, SetBonusItems fills the item
 * label.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class BonusDialog : DialogBase
{
    /// <summary>
    /// Create sets this only after Init has run, so it still holds false during Init.
    /// </summary>
    public bool selfDestruct;
    private Torravan.SimpleButtonBase.buttonCallBack cancelButtonCallback;

    public new class InitParam : DialogBase.InitParam
    {
        /// <summary>
        /// Extra objects carried to the dialog; Create leaves it null unless they are given.
        /// </summary>
        public GameObject[] visualComponents;

        public static new InitParam Create(
            ButtonType buttonType,
            Vector2 size,
            string title,
            string message,
            string buttonLeft,
            string buttonCenter,
            string buttonRight,
            Torravan.SimpleButtonBase.buttonCallBack callback,
            Torravan.SimpleButtonBase.buttonCallBack callback2 = null,
            string bodyName = "Normal",
            GameObject customPrefab = null,
            GameObject[] visualComponents = null
            )
        {
            InitParam ret = new InitParam()
            {
                buttonType = buttonType,
                size = size,
                title = title,
                message = message,
                bodyName = bodyName,
                customPrefab = customPrefab,
                visualComponents = visualComponents,
                buttonCenter = buttonCenter,
                buttonLeft = buttonLeft,
                buttonRight = buttonRight,
                callback = callback,
                callback2 = callback2,
            };

            return ret;
        }
    }

    public BonusDialog()
    {
    }


    public static BonusDialog Create(GameObject go, InitParam initParam, bool selfDestruct = false)
    {
        BonusDialog ret = GameObjectHelper.TryAddComponent<BonusDialog>(go);
        ret.Init(initParam);
        ret.selfDestruct = selfDestruct;
        return ret;
    }

    private void Init(InitParam initParam)
    {
        base.Init(initParam);

        InitVisuals(initParam);
    }

    private void InitVisuals(InitParam initParam)
    {
    }


    /** ダイアログ以外の領域を押した時のコールバックを設定する。 */
    public void SetOutsideAreaCallback(SimpleButtonBase.buttonCallBack callback)
    {
        // Passing null clears the callback, and CancelAreaCallback then does nothing.
        cancelButtonCallback = callback;
    }

    /** ダイアログ以外の領域を押した事を検知するコールバック  */
    private void CancelAreaCallback()
    {
        if (null != cancelButtonCallback)
        {
            // The callback receives null as its parameter.
            cancelButtonCallback(null);
        }
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public void SetBonusItems(List <int> itemsId)
    {
        // Needs a child named BonusDialog with a Dialog/ItemsLabel label, or else the chained
        // lookup throws.
        var nowOpenDialog = gameObject.transform.FindChild("BonusDialog").gameObject;
        var label = nowOpenDialog.transform.FindChild("Dialog/ItemsLabel").GetComponent<UILabel>();

        label.text = "You got this items ids: \n";
        // For example, ids [3, 7] produce the header line followed by "3,7,".
        itemsId.ForEach(obj => label.text += (obj.ToString() + ","));
    }
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
}
