/*
 * Shows earned achievements one at a time as popups spawned from a prefab, with each popup's text
 * and reward icon taken from the event and item proxies. Init stores the id-to-stage map and
 * registers for this object's "showMessage" animator event, which spawns the first popup. After
 * that, each continue press spawns the next popup. The button stays disabled while a popup
 * animates and is re-enabled by that popup's "finish" event. Once every entry has been shown, a
 * press raises OnFinishEvent instead.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Torravan;
using FOX3api;

public class AchievementList : MonoBehaviour
{
    public static readonly string BUTTON_OBJECT_PATH = "ContinueBtn";
    public static readonly string MESSAGE_ROOT_OBJECT_PATH = "RewardWindow/ItemPosition";
    public static readonly string MESSAGE_LABEL_OBJECT_PATH = "Label_AchieveName";
    public static readonly string MESSAGE_ICON_OBJECT_PATH = "Item";

    public Action OnFinishEvent;

    private SimpleSpriteButton button;

    private Dictionary<int, int> achievements;
    private List<GameObject> messages;

    /// <summary>
    /// Index of the next entry to show; it always equals the number of popups created, so
    /// messages[showId - 1] is the newest.
    /// </summary>
    private int showId = 0;

    public void Init(Dictionary<int, int> achievements)
    {
        this.achievements = achievements;

        this.messages = new List<GameObject>();

        GameObject buttonObject = transform.FindChild(BUTTON_OBJECT_PATH).gameObject;
        this.button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObject, OnButtonPressed);
        this.button.SetEnable(false);

        var animationEventHelper = this.gameObject.GetComponent<AnimatorEventHelper>();
        animationEventHelper.AddEvent("showMessage", this.showMessage);
    }

    private void showMessage()
    {
        // Keys and Values of one unchanged dictionary enumerate in matching order, so the same
        // index gives an achievement id and its stage.
        var achievementIds = new List<int>(this.achievements.Keys);
        var stages = new List<int>(this.achievements.Values);

        // 表示メッセージ情報取得
        var achievementId = achievementIds[this.showId];
        var stage = stages[this.showId];
        var achievementEvents = SingletonMono<EventProxy>.instance.GetAchievementEvents();
        var achievement = achievementEvents.Find(x => x.id == achievementId);
        // The dictionary value is used as an index into that achievement's stages list.
        var achievementStage = achievement.stages[stage];

        // メッセージ表示用オブジェクト取得
        GameObject rootObject = transform.FindChild(MESSAGE_ROOT_OBJECT_PATH).gameObject;
        GameObject viewObject = BundleResource.Load<GameObject>("Init/AnimationData/Achievement/AchievGetItemEffect.prefab");
        GameObject message = NGUITools.AddChild(rootObject, viewObject);
        // Adding the running index draws later popups above earlier ones: the first keeps the
        // prefab depth, the third gets +2.
        message.GetComponent<UIPanel>().depth += this.showId;

        UILabel messageLabel = message.transform.FindChild(MESSAGE_LABEL_OBJECT_PATH).gameObject.GetComponent<UILabel>();
        GameObject iconObject = message.transform.FindChild(MESSAGE_ICON_OBJECT_PATH).gameObject;

        // メッセージ設定
        messageLabel.text = achievementStage.description;
        var rewardItem = SingletonMono<ItemProxy>.instance.GetConfigItemById(achievementStage.rewardId);
        if (rewardItem != null)
        {
            WidgetCommonItem.Options iconOptions = new WidgetCommonItem.Options();
            iconOptions.itemId = rewardItem.id;
            iconOptions.disableCollision = true;
            WidgetCommonItem.Create(iconObject, iconOptions);
        }

        // アニメーションイベント登録
        var animationEventHelper = message.GetComponent<AnimatorEventHelper>();
        animationEventHelper.AddEvent("removePreviousMessage", this.OnCloseAnimation);
        animationEventHelper.AddEvent("finish", this.OnFinishAnimation);

        this.messages.Add(message);

        this.showId++;

        this.button.SetEnable(false);
    }

    private void OnCloseAnimation()
    {
        // This runs for the newest popup after showId was advanced, so showId - 2 is the previous
        // popup. For example, while the third popup plays, showId is 3 and index 1 is hidden. The
        // first popup has no predecessor, hence showId > 1.
        if (this.showId > 1 && this.messages.Count > this.showId - 2)
        {
            this.messages[this.showId - 2].SetActive(false);
        }
    }

    private void OnFinishAnimation()
    {
        this.button.SetEnable(true);
    }

    private void OnButtonPressed(object param)
    {
        if (this.achievements.Count <= this.showId)
        {
            if (this.OnFinishEvent != null)
            {
                this.OnFinishEvent();
            }
            return;
        }

        this.showMessage();
    }
}
