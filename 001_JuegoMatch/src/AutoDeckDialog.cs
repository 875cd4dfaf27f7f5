/*
 * Shows a list dialog with one button for each automatic deck-building type and reports the chosen
 * OptimizationType to the caller. InitParam.Create fills in the localized title, message, close
 * label and custom prefab. Create attaches the component, and Init swaps the caller's callbacks
 * for the dialog's own handlers before it passes the parameters to ListDialog. When the base
 * dialog runs OnAutoDialogInit, the buttons are created in the list table. Each press closes the
 * dialog first and only then calls the stored callback.
 */
using UnityEngine;
using System;
using Torravan;
using FOX3api;

/// <summary>
/// 自動編成選択ダイアログ.
/// ChangedDeckDialogから処理を変えて独立したクラスに
/// </summary>
public class AutoDeckDialog : ListDialog 
{
    /// <summary>
    /// 押下ボタンコールバック
    /// </summary>
    public delegate void AutoDeckDialogCallback(OptimizationType autoType);

    /// <summary>
    /// 押下ボタンインデックスタイプ.
    /// </summary>
	enum AutoButtonType 
    {
        /// <summary>
        /// The member names double as child object names under "Button/", so renaming them breaks
        /// the lookups in OnAutoDialogInit.
        /// </summary>
        Single,  // シングル      
        Double,  // ダブル       
    }

    /// <summary>
    /// バックボタンコールバック
    /// </summary>
    private Torravan.SimpleButtonBase.buttonCallBack backButtonCallback;
    
    /// <summary>
    /// 押下ボタンコールバック.
    /// </summary>
    private AutoDeckDialogCallback autoTypeCallback;

    /// <summary>
    /// UI構築用パラメータクラス.
    /// </summary>
    public new class InitParam : ListDialog.InitParam
    {
        public AutoDeckDialogCallback autoTypeCallback; //押下ボタンコールバック

        public static new InitParam Create(
            Torravan.SimpleButtonBase.buttonCallBack backButtonCallback,
            AutoDeckDialogCallback autoTypeCallback = null
        )
        {
            InitParam ret = new InitParam();
            ret.size = InitParam.defaultSize;

            ret.title 
                = Torravan.SingletonMono<LocalizationProxy> .instance.GetKey("AutoDeckDialog.Title");
            ret.message 
                = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("AutoDeckDialog.Message");
            ret.buttonCenter 
                = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close");
            ret.bodyName = "Normal";
            ret.customPrefab 
                = BundleResource.Load<GameObject> ("Init/Prefabs/Common/Dialog/AutoDeckDialog.prefab");
            // Left null here because Init replaces it with OnAutoDialogInit.
            ret.callbackInit = null;

            ret.autoTypeCallback = autoTypeCallback;
            // Held in the generic dialog callback slot only until Init moves it into
            // backButtonCallback.
            ret.callback = backButtonCallback;
            
            return ret;
        }
	}

	public AutoDeckDialog()
	{
    }

    /// <summary>
    /// クリエートする.
    /// </summary>
    /// <param name="go">ゲームオブジェクト</param>
    /// <param name="initParam">ダイアログ構築用パラメータ</param>
    /// <returns>自動編成選択ダイアログ</returns>
    public static AutoDeckDialog Create(GameObject go, InitParam initParam)
    {
        // Reuses the component if the object already has one, then initializes it.
        AutoDeckDialog ret = GameObjectHelper.TryAddComponent<AutoDeckDialog>(go);
        ret.Init(initParam);
        
        return ret;
    }

    /// <summary>
    /// 戻るボタン押下時の処理.
    /// </summary>
    /// <param name="param">パラメータクラス</param>
    private void OnBackDialogPressed(object param)
    {
        //backButtonCallbackはClose後に処理を行う必要がある為、Closeコールバック時に処理
        DialogBase.CurrentClose((obj) => {
            // The back callback receives null, not the pressed button's parameter.
            if(backButtonCallback != null) {
                backButtonCallback(null);
            }
        });
    }

    /// <summary>
    /// 初期化コールバック.
    /// </summary>
    /// <param name="param"></param>
    private void OnAutoDialogInit(object param)
    {
        GameObject listTable = tableTrans.gameObject;
        UITable tableComponent = listTable.GetComponent<UITable>();
        // With sorting off, children keep the order in which they are added, which is the order of
        // autoTypes below.
        tableComponent.sorting = UITable.Sorting.None;

        //表示するボタン順
        OptimizationType[] autoTypes = new OptimizationType[]{
            OptimizationType.Element,
            OptimizationType.Tribe,
            OptimizationType.Kind,
            OptimizationType.Element,
        };

        //2つ目のメッセージはサーバで
        ConfigKadaiManager kadaiManager =
            SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(
                SingletonMono<KadaiProxy>.instance.currentKadaiManagerId
                );
        // Every button gets the same second line, which comes from the configuration of the
        // current kadai manager.
        string doubleText = kadaiManager.formationMessage;

        //プレハブ読み込み
        GameObject childPrefab = BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneTeamDeck/WidgetAutoDeckBtn.prefab");
        //順に配置
        for(int i = 0; i < autoTypes.Length; ++i)
        {
            GameObject childObj = NGUITools.AddChild(listTable, childPrefab);

            GameObject buttonRoot = childObj.transform.FindChild("DeckBtn").gameObject;

            OptimizationType type = autoTypes[i];
            //二段表示のボタン以外はシングル
            AutoButtonType typeIndex = (type == OptimizationType.Element) ? AutoButtonType.Double : AutoButtonType.Single;
            bool visibleSingle = typeIndex == AutoButtonType.Single;

            //ボタン表示切り替え
            buttonRoot.transform.FindChild("Button/" + AutoButtonType.Single.ToString()).gameObject.SetActive(visibleSingle);
            // Exactly one of the two layouts stays active on each button.
            buttonRoot.transform.FindChild("Button/" + AutoButtonType.Double.ToString()).gameObject.SetActive(!visibleSingle);
            
            //ローカライズキー取り出し : AutoDeckDialog.elements等
            string buttonLocalizeKeyText = "AutoDeckDialog." + type.ToString().ToLower();

            string buttonLocalizeText = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey(buttonLocalizeKeyText);
            UILabel buttonLocalizeTextLabel = buttonRoot.transform.FindChild("Button/" + typeIndex.ToString() + "/BtnText01").GetComponent<UILabel>();
            // The Double second label is filled on every button, including single ones where that
            // object has just been hidden.
            UILabel doubleTextLabel = buttonRoot.transform.FindChild("Button/" + AutoButtonType.Double.ToString() + "/BtnText02").GetComponent<UILabel>();

            //ボタンのラベル指定
            buttonLocalizeTextLabel.text = buttonLocalizeText;
            doubleTextLabel.text = doubleText;


            //ボタンの設定
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
                buttonRoot, OnAutoButtonClicked, type);
        }
        //位置調整
        tableComponent.repositionNow = true;
        // Lays out the added children now instead of waiting for the table's own update.
        tableComponent.Reposition();

        //Nguiパレントをパレント済のパレントに変更
        ChangeParentResident();
    }
    
    /// <summary>
    /// Init..
    /// </summary>
    /// <param name="initParam"></param>
    private void Init(InitParam initParam) 
    {
        // The caller's callbacks are copied into fields because the next lines overwrite them on
        // the same InitParam object.
        autoTypeCallback = initParam.autoTypeCallback;
        backButtonCallback = initParam.callback;

        initParam.callback = OnBackDialogPressed;
        initParam.callbackInit = OnAutoDialogInit;
        // Forces the one-button layout whatever the caller set.
        initParam.buttonType = DialogBase.ButtonType.One;

        base.Init(initParam);
    }

    /// <summary>
    /// 項目ボタン 押下時処理
    /// </summary>
    /// <param name="param">インデックス</param>
    private void OnAutoButtonClicked(object param)
    {
        //autoTypeCallbackはClose後に処理を行う必要がある為、Closeコールバック時に処理
        Close((obj) => {
            // The button parameter is the OptimizationType registered in OnAutoDialogInit,
            // converted through int back to the enum.
            if(autoTypeCallback != null) {
                //渡ってくるTypeは値そのまま
                autoTypeCallback((OptimizationType)((int)param));
            }
        });
    }
}
