/*
 * Builds a one-button dialog from its own prefab that shows up to three ability slots. Each slot
 * either shows an ability icon, its description and an optional acquired marker, or switches to
 * its disabled look. InitParam.Create packs the ability ids and callbacks, and Create attaches the
 * component and runs Init. Init lets the base dialog build its UI, fills the slots under the
 * "Dialog" child, and then hands the finished dialog to callbackInit.
 */
using FOX3api;
using UnityEngine;
using Torravan;

using System.Collections.Generic;

public class AbilityDroppableDialog : DialogBase {
    /// <summary>
    /// Carries the ids to show and an extra callback that runs after the slots are filled; a null
    /// abilityIds list leaves all three slots disabled.
    /// </summary>
    public class InitParam : DialogBase.InitParam {

        public static readonly Vector2 defaultSize = new Vector2(660.0f,980.0f);
        public SimpleButtonBase.buttonCallBack callbackInit = null;

        public List<int> abilityIds = null;

        public static InitParam Create(List<int> abilityIds, string title, string buttonCenter
            , SimpleButtonBase.buttonCallBack callback
            , SimpleButtonBase.buttonCallBack _callbackInit = null
            , SimpleButtonBase.buttonCallBack startDialogInCallback = null) {
            return new InitParam() {
                buttonType = DialogBase.ButtonType.One,
                size = DialogBase.InitParam.defaultSize,
                title = title,
                buttonCenter = buttonCenter,
                callback = callback,
                bodyName = "Normal",
                customPrefab = BundleResource.Load<GameObject>("Assets/AssetBundles/Init/Prefabs/Common/Dialog/AbilityDroppableDialog.prefab"),
                callbackInit = _callbackInit,
                startDialogInCallback = startDialogInCallback,
                abilityIds = abilityIds
            };
        }

    }

    private InitParam _initParam;

    public static AbilityDroppableDialog Create(GameObject go, InitParam initParam) {
        AbilityDroppableDialog script = go.AddComponent<AbilityDroppableDialog>();
        script.Init(initParam);
        return script;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init(InitParam initParam) {
        _initParam = initParam;
        // base.Init must run first because it creates the dialog object whose "Dialog" child is
        // searched next.
        base.Init(initParam);
        GameObject dg = dialog.gameObject;
        Transform tDialog = dg.transform.FindChild("Dialog");

        InitDroppableAbilities(tDialog, _initParam.abilityIds);

        // Runs last so the callback sees the slots already filled.
        if (_initParam.callbackInit != null) {
            _initParam.callbackInit(dialog);
        }
    }

    private const int MaxAbilityCounts = 3;

    /// <summary>
    /// アビリティリングに所持させたいアビリティIDの一覧から、
    /// ダイアログ内に配置されたアビリティリングエリアへのアビリティ設定を行う
    /// </summary>
    private void InitDroppableAbilities(Transform dialog, List<int> abilityIds) {
        Transform abilityRoot = dialog.FindChild("Ability");

        // Filled slots come first and the rest are padded with -1; for ids [5, 8], slots 1 and 2
        // show abilities 5 and 8 and slot 3 is disabled.
        int num = 0;
        // With a null list the bound is 0, so every slot is left for the loop below.
        // Otherwise extra ids past three are ignored.
        for (int c = (abilityIds != null) ? Mathf.Min(abilityIds.Count, MaxAbilityCounts) : 0; num < c; num++) {
            InitDroppableAbility(num, abilityRoot, abilityIds[num]);
        }
        for (; num < MaxAbilityCounts; num++) {
            InitDroppableAbility(num, abilityRoot, -1);
        }
    }

    /// <summary>
    /// 各アビリティスロットへの表示設定を行う
    /// </summary>
    private void InitDroppableAbility(int index, Transform abilityRoot, int abilityId) {
        // Index 0 becomes "Ability01" and index 2 becomes "Ability03"; a slot object the prefab
        // lacks is skipped without error.
        Transform ability = abilityRoot.FindChild("Ability" + (index + 1).ToString("D2"));    // 連番
        if (ability != null) {
            Transform enabled = ability.FindChild("Enabled");
            Transform disabled = ability.FindChild("Disabled");
            // -1 is the empty-slot marker, so every other id shows the enabled view.
            if (abilityId != -1) {
                enabled.gameObject.SetActive(true);
                disabled.gameObject.SetActive(false);
                {
                    Transform icon = enabled.FindChild("AbilityIcon");
                    KadaiItem item = KadaiItem.Create(icon.gameObject, abilityId);
                    {
                        item.AdjustDepth(10);

                        // アビリティ説明文
                        ConfigKadaiItem configKadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(abilityId);
                        UILabel abilityText = enabled.FindChild("DetailText").GetComponent<UILabel>();
                        abilityText.text = configKadaiItem.description;

                        // 獲得済み
                        if(KadaiProxy.instance.IsDroppedAbility(abilityId)) {
                            UnityEngine.Transform get = ability.FindChild("Get");
                            get.gameObject.SetActive(true);
                        }
                    }
                }
            } else {
                enabled.gameObject.SetActive(false);
                disabled.gameObject.SetActive(true);
            }
        }
    }

    public override void Start() {
        base.Start();
    }
}
