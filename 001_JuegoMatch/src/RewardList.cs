/*
 * Fills a reward window with up to nine slots, item rewards first and then player rewards, and
 * reveals the slots one after another. Init finds the title labels, the button and every slot of
 * the 3-, 6- and 9-slot layouts. It then builds the rewards and plays the intro animation for the
 * layout the reward count selects. Update drains events collected from the Animator: "showNavi"
 * opens a navigation message, and "showItems" starts revealing one slot per SHOW_ITEM_WAIT_SEC.
 * Once every slot is shown, the button appears and the state becomes Done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Torravan;
using FOX3api;

public class RewardList : MonoBehaviour {
  /// <summary>
  /// This is the slot count of the largest layout; rewards beyond it are never displayed.
  /// </summary>
  public const int DISPLAY_COUNT_MAX = 9;
  public static readonly string TITLE_OBJECT = "Label_Reward";
  public static readonly string TITLE_EFFECT_OBJECT = "Label_Rewardadd";
  public static readonly string BUTTON_OBJECT = "ButtonPanel/Button";
  /// <summary>
  /// Slot paths per layout, indexed by rewardTypeIndex, with 3, 6 and 9 entries. Each path's parent
  /// is the wrapper that Update activates to reveal the slot.
  /// </summary>
  public static readonly List<List<string>> ITEM_ROOT_OBJECTS = new List<List<string>> {
    new List<string> {
      "RewardWindow/ItemPosition3/GetItemEffectWrap00/Item",
      "RewardWindow/ItemPosition3/GetItemEffectWrap01/Item",
      "RewardWindow/ItemPosition3/GetItemEffectWrap02/Item",
    },
    new List<string> {
      "RewardWindow/ItemPosition6/GetItemEffectWrap00/Item",
      "RewardWindow/ItemPosition6/GetItemEffectWrap01/Item",
      "RewardWindow/ItemPosition6/GetItemEffectWrap02/Item",
      "RewardWindow/ItemPosition6/GetItemEffectWrap03/Item",
      "RewardWindow/ItemPosition6/GetItemEffectWrap04/Item",
      "RewardWindow/ItemPosition6/GetItemEffectWrap05/Item",
    },
    new List<string> {
      "RewardWindow/ItemPosition9/GetItemEffectWrap00/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap01/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap02/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap03/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap04/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap05/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap06/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap07/Item",
      "RewardWindow/ItemPosition9/GetItemEffectWrap08/Item",
    },
  };
  /// <summary>
  /// One intro clip per layout, indexed like ITEM_ROOT_OBJECTS; the skip list below matches it
  /// entry by entry.
  /// </summary>
  public static readonly List<string> ANIMATION_NAMES = new List<string> {
    "ResultRewardAnime01",
    "ResultRewardAnime02",
    "ResultRewardAnime03",
  };
  public static readonly List<string> ANIMATION_SKIP_NAMES = new List<string> {
    "ResultRewardAnime01_Skip",
    "ResultRewardAnime02_Skip",
    "ResultRewardAnime03_Skip",
  };
  private const float SHOW_ITEM_WAIT_SEC = 0.1f;
  private const float PLAYER_ITEM_AMOUNT_X = 55f;
  private const float PLAYER_ITEM_AMOUNT_Y = -54f;

  private UILabel titleLabel;
  private UILabel titleEffect;
  private GameObject buttonObject;
  private AnimationEventCollector animationEventCollector;
  private List<List<GameObject>> itemRootObjectsList;
  private int rewardCount;
  private int rewardTypeIndex;
  private State state = State.WaitBoxOpen;
  /// <summary>
  /// This holds the time of Init or of the last slot reveal, and Update waits SHOW_ITEM_WAIT_SEC
  /// after it.
  /// </summary>
  private DateTime showTime;
  private Menu.MenuNavi menuNavi;
  private string naviMessage;

  public GameObject ButtonObject {
    get { return buttonObject; }
  }

  /// <summary>
  /// Returns the slots of the layout chosen by setRewardCount; it is valid only after Init has
  /// filled itemRootObjectsList.
  /// </summary>
  private List<GameObject> itemRootObjects {
    get { return itemRootObjectsList[rewardTypeIndex]; }
  }

	/// <summary>
	/// Looks up both title labels, gives them the same text, and then runs the shared setup.
	/// </summary>
	public void Init(string title, string naviMessage, List<int> items, List<PlayerReturnType> configPlayerIds) {
    titleLabel = gameObject.transform.Find(TITLE_OBJECT).GetComponent<UILabel>();
    titleEffect = gameObject.transform.Find(TITLE_EFFECT_OBJECT).GetComponent<UILabel>();
    setTitle(title);

    Init(naviMessage, items, configPlayerIds);
	}

  public void Init(string naviMessage, List<int> items, List<PlayerReturnType> configPlayerIds) {
    buttonObject = gameObject.transform.Find(BUTTON_OBJECT).gameObject;
    animationEventCollector = GetComponent<AnimationEventCollector>();
    this.showTime = DateTime.Now;
    this.naviMessage = naviMessage;

    // Slots of every layout are resolved here, because the layout is only chosen afterwards by
    // setRewards.
    itemRootObjectsList = new List<List<GameObject>>();
    for (int i = 0; i < ITEM_ROOT_OBJECTS.Count; ++i) {
      List<GameObject> itemRootObjects = new List<GameObject>();
      List<string> paths = ITEM_ROOT_OBJECTS[i];
      foreach (string path in paths) {
        itemRootObjects.Add(gameObject.transform.Find(path).gameObject);
      }
      itemRootObjectsList.Add(itemRootObjects);
    }

    // This must run before UpdateAnimationState, because it sets the rewardTypeIndex that picks
    // the clip.
    setRewards(items, configPlayerIds);
    UpdateAnimationState();
    GameObjectHelper.ChangeLayer(gameObject, (int)LayerDef.Layer.NGUITOP);
    state = State.WaitBoxOpen;
  }

  /// <summary>
  /// Counts items plus players, capped at DISPLAY_COUNT_MAX, to choose the layout. It then fills
  /// slots in order through one shared index. Example: 4 items and 3 players give a count of 7 and
  /// layout 2, with items in slots 0–3 and players in slots 4–6.
  /// </summary>
  private void setRewards(List<int> items, List<PlayerReturnType> configPlayerIds) {
    int count = 0;
    int index = 0;
    if (items != null && 0 < items.Count) {
      count += items.Count;
    }
    if (configPlayerIds != null && 0 < configPlayerIds.Count) {
      count += configPlayerIds.Count;
    }
    if (DISPLAY_COUNT_MAX <= count) {
      DebugUtils.LogWarning("Too many reward count " + count);
      count = DISPLAY_COUNT_MAX;
    }
    setRewardCount(count);

    if (items != null && 0 < items.Count) {
      GameObject baseObject = null;
      for (int i = 0; i < items.Count; ++i) {
        // Rewards past the last slot are skipped quietly.
        if (index >= DISPLAY_COUNT_MAX) {
          continue;
        }
        int itemId = items[i];
        ItemProxy.ItemInformation itemInformation = ItemProxy.instance.GetInformationById(itemId);
        // An unknown id is logged and skipped without consuming a slot, so the next reward takes
        // this slot.
        if (itemInformation == null) {
          DebugUtils.LogError("Not found item information. id=" + itemId);
          continue;
        }
        GameObject itemRootObject = itemRootObjects[index];

        if (itemInformation.configItem is ConfigPlayerItem) {
          // 選手アイテム
          ConfigPlayerItem configPlayerItem = itemInformation.configItem as ConfigPlayerItem;
          ConfigPlayer configPlayer = PlayerProxy.instance.PlayersById[configPlayerItem.typeId];
          Player player = PlayerAPIUtility.ConvertConfigPlayerToPlayer(configPlayer, configPlayerItem.rarity);
          PlayerItem item = PlayerItem.Create(itemRootObject, player);
          // タップしても何も起きないように固定
          item.SetTapMode(PlayerListWindow.TapMode.NONE);

          // 所持数ラベル
          GameObject prefab = Torravan.BundleResource.Load<GameObject>(
            "Prefabs/SceneUI/Common/WidgetPlayerIconAmountLabel.prefab");
          // The amount label is added next to the player icon inside the slot, shifted right by 55
          // and down by 54.
          GameObject labelObj = NGUITools.AddChild(itemRootObject, prefab);
          UILabel label = labelObj.GetComponent<UILabel>();
          labelObj.transform.localPosition = new Vector3(PLAYER_ITEM_AMOUNT_X, PLAYER_ITEM_AMOUNT_Y, 0);
          label.text = string.Format(LocalizationProxy.instance.GetKey("Common.Amount"), configPlayerItem.amount);
        } else {
          // 選手以外のアイテム
          if (baseObject == null) {
            // The prefab is loaded on the first non-player item and reused for the rest of this
            // loop.
            baseObject = Torravan.BundleResource.Load<GameObject>(
              "Init/Prefabs/SceneUI/SceneMatchTop/MatchGradeRewardItem2.prefab");
          }
          GameObject itemObject = NGUITools.AddChild(itemRootObject, baseObject);
          Transform top = itemObject.transform.FindChild("Top");
          Transform iconObject = top.FindChild("Icon");
          WidgetCommonItem.Options itemOptions;
          itemOptions = new WidgetCommonItem.Options{itemId = itemId};
          WidgetCommonItem.Create(iconObject.gameObject, itemOptions);
          Transform label = top.FindChild("Label");
          UILabel itemLabel = label.GetComponent<UILabel>();
          itemLabel.text = LocalizationProxy.instance.GetKey(
            "Match.Quest.League.GradeReward", itemInformation.configItem.description);
        }
        
        ++index;
      }
    }
    
    if (configPlayerIds != null && 0 < configPlayerIds.Count) {
      GameObject baseObject = null;
      for (int i = 0; i < configPlayerIds.Count; ++i) {
        if (index >= DISPLAY_COUNT_MAX) {
          continue;
        }

        PlayerReturnType prt = configPlayerIds[i];
        // Player rewards are resolved by player id; a missing one is logged and skipped, like an
        // unknown item.
        ConfigPlayer configPlayer = PlayerProxy.instance.GetPlayerByConfigId(prt.player.playerId);
        if (configPlayer == null) {
          DebugUtils.LogError("Not found configPlayer. id=" + prt.player.playerId);
          continue;
        }

        if (baseObject == null) {
          baseObject = Torravan.BundleResource.Load<GameObject>(
            "Init/Prefabs/SceneUI/SceneMatchTop/MatchGradeRewardPlayer2.prefab");
        }
        GameObject itemRootObject = itemRootObjects[index];
        GameObject itemObject = NGUITools.AddChild(itemRootObject, baseObject);
        Transform top = itemObject.transform.FindChild("Top");
        Transform iconObject = top.FindChild("Icon");
        PlayerItem item = PlayerItem.Create(iconObject.gameObject, PlayerAPIUtility.ConvertPlayerRewardToPlayer(prt.player));
        // タップしても何も起きないように固定
        item.SetTapMode(PlayerListWindow.TapMode.NONE);

        Transform label = top.FindChild("Label");
        UILabel itemLabel = label.GetComponent<UILabel>();
        itemLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.GradeReward", configPlayer.name);
        ++index;
      }
    }
  }

  private void setTitle(string title) {
    titleLabel.text = title;
    titleEffect.text = title;
  }

  /// <summary>
  /// Counts 1–3 (and 0) select layout 0, counts 4–6 select layout 1, and counts 7–9 select layout
  /// 2.
  /// </summary>
  private void setRewardCount(int count) {
    rewardCount = count;
    if (6 < rewardCount) {
      rewardTypeIndex = 2;
    } else if (3 < rewardCount) {
      rewardTypeIndex = 1;
    } else {
      rewardTypeIndex = 0;
    }
  }

  public void UpdateAnimationState() {
    string animationName = ANIMATION_NAMES[rewardTypeIndex];
    Animator animator = gameObject.GetComponent<Animator>();
    // Layer -1 with time 0 restarts the named state from its beginning.
    animator.Play(animationName, -1 , 0f);
  }

  public void UpdateAnimationStateForSkip() {
    string animationName = ANIMATION_SKIP_NAMES[rewardTypeIndex];
    Animator animator = gameObject.GetComponent<Animator>();
    animator.Play(animationName, -1 , 0f);
  }

  public void Update() {
    checkAnimationEvent();

    switch (state) {
      case State.ShowItems:
        // At most one slot is revealed per pass: the first hidden wrapper is activated and the
        // timer restarts, so slots appear at least 0.1 s apart.
        if ((DateTime.Now - showTime).TotalSeconds > SHOW_ITEM_WAIT_SEC) {
          for (int i = 0; i < rewardCount; ++i) {
            GameObject itemRootObject = itemRootObjects[i];
            if (!itemRootObject.transform.parent.gameObject.activeSelf) {
              itemRootObject.transform.parent.gameObject.SetActive(true);
              showTime = DateTime.Now;
              break;
            }
          }

          // This is checked in the same pass, so the button appears as soon as the last slot
          // activates. With zero rewards it appears on the first pass after showItems.
          if (isfinishedShowAllItems()) {
            buttonObject.SetActive(true);
            state = State.Done;
          }
        }
        break;
      default:
        break;
    }
  }

  private bool isfinishedShowAllItems() {
    for (int i = 0; i < rewardCount; ++i) {
      GameObject itemRootObject = itemRootObjects[i];
      if (!itemRootObject.transform.parent.gameObject.activeSelf) {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Events are handled in arrival order and each is removed, so several events queued in one frame
  /// are each handled once. Unknown names are dropped.
  /// </summary>
  private void checkAnimationEvent() {
    if (animationEventCollector != null) {
      List<string> animationEvents = animationEventCollector.animationEvents;
      while (0 < animationEvents.Count) {
        string animationEvent = animationEvents[0];
        DebugUtils.LogInfo("event " + animationEvent);
        animationEvents.RemoveAt(0);
        switch (animationEvent) {
          case "showNavi":
            showNavi();
            break;
          case "showItems":
            state = State.ShowItems;
            break;
        }
      }
    }
  }

  private void showNavi() {
    // Without a message, no navi is created.
    if (string.IsNullOrEmpty(naviMessage)) {
      return;
    }

    Menu.MenuNavi.Options naviOptions = new Menu.MenuNavi.Options();
    menuNavi = Menu.MenuNavi.Create(gameObject, naviOptions, Menu.MenuNavi.Mode.Common);
    menuNavi.ShowByConditionName("COMMON_NAVI");
    menuNavi.SetMessage(naviMessage);
    menuNavi.Open();
    // The navi is given the same NGUITOP layer that Init gives the window.
    GameObjectHelper.ChangeLayer(menuNavi.gameObject, (int)LayerDef.Layer.NGUITOP);
  }

  /// <summary>
  /// WaitBoxOpen lasts until the "showItems" event, ShowItems lasts while slots are revealed, and
  /// Done is set once all slots are visible and the button is on.
  /// </summary>
  private enum State {
    WaitBoxOpen,
    ShowItems,
    Done,
  }
}
