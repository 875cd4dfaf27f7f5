/*
 * Builds a one-button dialog that lists adventure win conditions. InitParam.Create packs the
 * achievement list, callbacks and custom prefab. Create adds the component to a GameObject and
 * runs Init, which stretches the background, adds one list row per achievement and lays the rows
 * out. Conditions cleared for the first time start out drawn as not cleared, and
 * PlayAchievedAnimations later plays their clear animations. It looks rows up by index, so items
 * must stay aligned with achievements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdventureWinConditionDialog : DialogBase
{
    public new class InitParam : DialogBase.InitParam
    {
        public static readonly Vector2 defaultSize = new Vector2(660, 980);
        public Torravan.SimpleButtonBase.buttonCallBack callbackInit = null;
        public List<FOX3api.MiniAchievement> achievements = null;

        public static InitParam Create(List<FOX3api.MiniAchievement> achievements, string title, string buttonCenter, Torravan.SimpleButtonBase.buttonCallBack callback
            , Torravan.SimpleButtonBase.buttonCallBack _callbackInit, Torravan.SimpleButtonBase.buttonCallBack startDialogInCallback = null)
        {
            InitParam param = new InitParam();
            param.buttonType = DialogBase.ButtonType.One;
            param.size = DialogBase.InitParam.defaultSize;
            param.title = title;
            param.buttonCenter = buttonCenter;
            param.callback = callback;
            param.callback2 = callback;
            param.bodyName = "Normal";
            param.customPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/AdventureWinConditionDialog.prefab");
            param.callbackInit = _callbackInit;
            param.startDialogInCallback = startDialogInCallback;
            param.achievements = achievements;

            return param;
        }
    }

    private const int DEFAULT_CONDITION_NUM = 3;
    private const int CONDITION_ONE_HEIGHT = 90;
    private InitParam _initParam = null;

    private List<AdventureWinConditionList01> items = new List<AdventureWinConditionList01>();

    public AdventureWinConditionDialog()
    {
    }
    public static AdventureWinConditionDialog Create(GameObject go, InitParam initParam)
    {
        AdventureWinConditionDialog dialog = go.AddComponent<AdventureWinConditionDialog>();
        dialog.Init(initParam);

        return dialog;
    }

    private void Init(InitParam initParam)
    {
        _initParam = initParam;
        base.Init(initParam);

        GameObject goDialog = dialog.gameObject;

        // 条件が3つより多ければ背景を延長
        int achivementsCount = _initParam.achievements.Count;
        // For example, 5 achievements give plusNum 2 and the background grows by 180; 3 or fewer
        // leave it unchanged, since it never shrinks.
        int plusNum = achivementsCount - DEFAULT_CONDITION_NUM;

        if (plusNum > 0) {
            Transform back = goDialog.transform.FindChild("Dialog/Back");
            UIWidget backUiWidget = back.GetComponent<UIWidget>();
            backUiWidget.height += plusNum * CONDITION_ONE_HEIGHT;
        }


        Transform gridWinConditionListTransform = goDialog.transform.FindChild("Dialog/Grid_WinConditionList");
        // 条件リストを生成
        GameObject winConditionListPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/AdventureWinConditionList01.prefab");
        for (int i = 0; i < achivementsCount; ++i) {
            GameObject addedItem = NGUITools.AddChild(gridWinConditionListTransform.gameObject, winConditionListPrefab);
            // Rows are named item0, item1 and so on, matching their achievement index.
            addedItem.name = "item" + i;

            AdventureWinConditionList01 item = addedItem.GetComponent<AdventureWinConditionList01>();
            FOX3api.MiniAchievement achievement = _initParam.achievements[i];
            string desc = achievement.description;

            // First-time clears are checked before cleared, so they start as not cleared and only
            // switch when the coroutine plays their animation; earlier clears show as cleared at
            // once.
            if (achievement.firstTimeCleared) {
                item.SetNotClear(desc);
            } else if (achievement.cleared) {
                item.SetClear(desc);
            } else {
                item.SetNotClear(desc);
            }

            items.Add(item);
        }

        // The init callback runs after all rows exist but before the grid is repositioned.
        if (_initParam.callbackInit != null) {
            _initParam.callbackInit(dialog);
        }

        // Rows are only laid out if the grid object carries a UIGrid component.
        UIGrid grid = gridWinConditionListTransform.GetComponent<UIGrid>();
        if (grid != null) {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Call this only after Create, because the coroutine reads items, which Init fills.
    /// </summary>
    public void PlayAchievedAnimations() {
        StartCoroutine(PlayAchievedAnimationsCoroutine());
    }

    // ポップアップ起動後の一定時間待ってからに合格したものからアニメーションを再生
    private IEnumerator PlayAchievedAnimationsCoroutine() {
        yield return new WaitForSeconds(0.3f);

        int i = 0;
        int len = _initParam.achievements.Count;
        while (i < len) {
            FOX3api.MiniAchievement achievement = _initParam.achievements[i];
            AdventureWinConditionList01 item = items[i];

            // Only first-time clears animate, each followed by a 0.2 second gap. For example, if
            // conditions 0 and 2 are first-time clears, they start at 0.3 and 0.5 seconds, and
            // condition 1 is skipped without waiting.
            if (achievement.firstTimeCleared) {
                item.PlayClearAnimation();
                // アニメーション中に先のアニメーションが始まってしまわないように待つ
                yield return new WaitForSeconds(0.2f);
            }

            i++;
        }
    }

    public override void Start() {
        base.Start();
    }
}
