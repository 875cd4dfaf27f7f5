/*
 * Builds and shows a one-button list dialog of rewards. Create attaches the component and loads
 * the row prefab, and it must run before Show, because the list-init callback clones m_ItemPrefab
 * for every entry. Show passes ListDialog a close handler and a content-init callback. When the
 * list content is initialised, each config id is classified as an item or a player. A row with an
 * icon and a localized label is added for it, and then the table is laid out.
 */
using FOX3api;
using System.Collections.Generic;
using Torravan;
using UnityEngine;

public class GachaOmakeItemsDialog : MonoBehaviour {

	/// <summary>
	/// Format key shared by item and player rows; the item description or the player name is passed
	/// as its argument.
	/// </summary>
	private const string GradeRewardLocalizationKey = "Match.Quest.League.GradeReward";
	private GameObject m_ItemPrefab;

	public static GachaOmakeItemsDialog Create(GameObject go)
	{
		GachaOmakeItemsDialog dialog = go.AddComponent<GachaOmakeItemsDialog>();
		dialog.Init();
		return dialog;
	}

	private void Init()
	{
		m_ItemPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchTop/MatchGradeRewardItem.prefab");
	}

	public void Show(List<ConfigItem> items, System.Action onCloseCallback)
	{
		ListDialog.InitParam param = ListDialog.InitParam.Create(
			DialogBase.ButtonType.One,
			ListDialog.InitParam.defaultSize,
			SingletonMono<LocalizationProxy>.instance.GetKey("Gacha.Omake.Dialog.RewardTitle"),
			SingletonMono<LocalizationProxy>.instance.GetKey("Gacha.Omake.Dialog.RewardMessage"),
			null,

			SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
			null,
			(closeParam) => 
			{
				// The dialog is closed before the caller's callback runs, and a null callback is
				// skipped.
				DialogBase.CurrentClose();

				if (onCloseCallback != null)
				{
					onCloseCallback ();
				}
			},

			// コンテンツ初期化
			(initParam) =>
			{
				OnRewardDialogListInit((GameObject) initParam, items);
			},
			"Normal",//背景がNormalサイズ
			null
		);

		var dialog = ListDialog.Create(gameObject, param);
		dialog.ChangeParentResident();
	}

	/// <summary>
	/// リストが初期化された後に呼ばれるメソッド
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnRewardDialogListInit(GameObject go, List<ConfigItem> configItems)
	{
		UITable uiTable = go.transform.FindChild("Dialog/Scroll/ScrollView/Table").GetComponent<UITable>();

		for(int i = 0, length = configItems.Count; i < length; i++)
		{
			int id = configItems[i].id;
			// Item ids are checked first, so an id known to both proxies becomes an item row; ids
			// known to neither are logged and get no row.
			if (SingletonMono<ItemProxy>.instance.IsConfigItem(id))
			{
				AddItem(uiTable.gameObject, m_ItemPrefab, id);
			}
			else if (SingletonMono<PlayerProxy>.instance.IsConfigPlayer(id))
			{
				AddPlayer(uiTable.gameObject, m_ItemPrefab, id);
			}
			else
			{
				DebugUtils.LogError("Not found the omakeItem: id=" + id, DebugUtils.Hockey.SEND_ALWAYS);
			}
		}

		// Sorting is turned off so that Reposition keeps the rows in the order of the input list.
		uiTable.sorting = UITable.Sorting.None;
		uiTable.Reposition();
	}

	private static void AddItem(GameObject parent, GameObject prefab, int id)
	{
		var item = SingletonMono<ItemProxy>.instance.GetInformationById(id);

		var addItem = NGUITools.AddChild(parent, prefab);
		var top = addItem.transform.FindChild("Top");

		var icon = top.FindChild("Icon");

		WidgetCommonItem.Create(icon.gameObject, new WidgetCommonItem.Options
		{
			itemId = item.configItem.id,
		});

		var label = top.FindChild("Label").GetComponent<UILabel>();
		label.text = SingletonMono<LocalizationProxy>.instance.GetKey(GradeRewardLocalizationKey, item.configItem.description);
	}

	private static void AddPlayer(GameObject parent, GameObject prefab, int id)
	{
		var player = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(id);

		var addItem = NGUITools.AddChild(parent, prefab);
		var top = addItem.transform.FindChild("Top");

		var icon = top.FindChild("Icon");

		// Player rows always show the converted player at level 1.
		const int playerItemLevel = 1;
		var playerResult = PlayerAPIUtility.ConvertConfigPlayerToPlayer(player, playerItemLevel);
		var playerItem = PlayerItem.Create(icon.gameObject, playerResult);
		playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

		var label = top.FindChild("Label").GetComponent<UILabel>();
		label.text = SingletonMono<LocalizationProxy>.instance.GetKey(GradeRewardLocalizationKey, player.name);
	}
}
