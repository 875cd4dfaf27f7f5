/*
 * Shows a one-button list dialog listing the items and players in a PlayersAndItemsReward. Create
 * adds the component to an existing GameObject, and Init loads the row prefab once. Show builds
 * the ListDialog, whose init callback passes back the dialog's GameObject so
 * OnRewardDialogListInit can fill its table. Items are added before players, and the table keeps
 * that order.
 */
using FOX3api;
using System;
using UnityEngine;
using Torravan;

namespace PvpLeague {
  public class PvpLeagueRewardDialog : MonoBehaviour {
    private const string GradeRewardLocalizationKey = "Match.Quest.League.GradeReward";

    /// <summary>
    /// Row prefab used for both item and player rows; Init must load it before Show's list callback
    /// runs.
    /// </summary>
    private GameObject m_ItemPrefab = null;

    public static PvpLeagueRewardDialog Create(GameObject go) {
      PvpLeagueRewardDialog rewardDialog = go.AddComponent<PvpLeagueRewardDialog>();
      rewardDialog.Init();
      return rewardDialog;
    }

    private void Init() {
      m_ItemPrefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneMatchTop/MatchGradeRewardItem.prefab");
    }

    public void Show(PlayersAndItemsReward reward, Action onCloseCallback = null) {
      ListDialog.InitParam param = ListDialog.InitParam.Create(
        DialogBase.ButtonType.One,
        ListDialog.InitParam.defaultSize,
        SingletonMono<LocalizationProxy>.instance.GetKey("PvP.Dialog.RewardTitle"),
        SingletonMono<LocalizationProxy>.instance.GetKey("PvP.Dialog.RewardMessage"),
        buttonLeft: null,
        buttonCenter: SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
        buttonRight: null,
        callback: delegate (object closeParam) {
          // The OK button closes the current dialog first, then runs onCloseCallback if one was
          // given.
          DialogBase.CurrentClose();
          if (onCloseCallback != null) {
            onCloseCallback();
          }
        },
        _callbackInit: (initParam) => { OnRewardDialogListInit((GameObject)initParam, reward); }
        );

      ListDialog listDialog = ListDialog.Create(this.gameObject, param);
      listDialog.ChangeParentResident();
    }

    private void OnRewardDialogListInit(GameObject go, PlayersAndItemsReward reward) {
      UITable table = go.transform.FindChild("Dialog/Scroll/ScrollView/Table").GetComponent<UITable>();
      // Null lists are skipped, so a reward with neither items nor players gives an empty table.
      if (reward.items != null) {
        for (int i = 0, i_max = reward.items.Count; i < i_max; i++) {
          AddItem(table.gameObject, m_ItemPrefab, reward.items[i]);
        }
      }

      if (reward.configPlayerIds != null) {
        for (int i = 0, max = reward.configPlayerIds.Count; i < max; i++) {
          AddPlayer(table.gameObject, m_ItemPrefab, reward.configPlayerIds[i]);
        }
      }

      // With Sorting.None the rows stay in the order they were added, items then players.
      // Reposition applies the layout once all rows exist.
      table.sorting = UITable.Sorting.None;
      table.Reposition();
    }

    private static void AddItem(GameObject parent, GameObject prefab, int id) {
      // データの取得
      ItemProxy.ItemInformation info = SingletonMono<ItemProxy>.instance.GetInformationById(id);

      // リストに乗せていく
      GameObject target = NGUITools.AddChild(parent, prefab);
      Transform top = target.transform.FindChild("Top");
      Transform icon = top.FindChild("Icon");
      WidgetCommonItem.Options options = new WidgetCommonItem.Options();
      options.itemId = info.configItem.id;
      WidgetCommonItem.Create(icon.gameObject, options);
      UILabel content = top.FindChild("Label").GetComponent<UILabel>();
      // アイテムの説明はポイントリワードでは改行を含んだ別の説明をセットするためここでオーバーライド
      content.text = SingletonMono<LocalizationProxy>.instance.GetKey(GradeRewardLocalizationKey, info.configItem.description);
    }

    private static void AddPlayer(GameObject parent, GameObject prefab, PlayerReturnType playerReturnType) {
      ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(playerReturnType.player.playerId);
      // A reward player missing from the config is logged and left out of the list, and the
      // remaining players are still added.
      if (configPlayer == null) {
        DebugUtils.LogError("Not found the configPlayer: id=" + playerReturnType.player.playerId);
        return;
      }

      // リストに乗せていく
      GameObject target = NGUITools.AddChild(parent, prefab);
      Transform top = target.transform.FindChild("Top");
      Transform icon = top.FindChild("Icon");
      // PlayerReturntypeのアイテムは厳密には配布されているプレイヤーと異なるのでボタンが効かない
      Player player = PlayerAPIUtility.ConvertPlayerRewardToPlayer(playerReturnType.player);
      PlayerItem playerItem = PlayerItem.Create(icon.gameObject, player);
      playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

      UILabel content = top.FindChild("Label").GetComponent<UILabel>();
      content.text = SingletonMono<LocalizationProxy>.instance.GetKey(GradeRewardLocalizationKey, configPlayer.name);
    }
  }
}
