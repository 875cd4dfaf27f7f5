/*
 * Shows a one-button list dialog of the rewards for a rank, building one row per reward item id
 * and one per reward player, all from a shared row prefab. Create adds the component and loads
 * that prefab, so Show depends on Create having run. The rows are added from the dialog's init
 * callback, items first and then players, and table sorting is turned off so that order is kept.
 * An item that is a player card gets a player icon with an amount label; any other item gets a
 * common item widget.
 */
using UnityEngine;
using Torravan;
using System;
using FOX3api;

public class LeagueRankRewardDialog : MonoBehaviour 
{
	/// <summary>
	/// Local offset of the amount label from the player icon it is attached to.
	/// </summary>
	private const float PLAYER_ITEM_AMOUNT_X			= 55f;
	private const float PLAYER_ITEM_AMOUNT_Y			= -54f;
	/// <summary>
	/// Formatted with a single argument, the reward's description or the player's name.
	/// </summary>
	private const string GradeRewardLocalizationKey		= "Match.Quest.League.GradeReward";
	private GameObject m_ItemPrefab;

	public static LeagueRankRewardDialog Create(GameObject go)
	{
		LeagueRankRewardDialog leagueRankRewardDialog = go.AddComponent<LeagueRankRewardDialog>();
		leagueRankRewardDialog.Init ();
		return leagueRankRewardDialog;
	}

	private void Init()
	{
		m_ItemPrefab = BundleResource.Load<GameObject> ("Init/Prefabs/SceneUI/SceneMatchTop/MatchGradeRewardItem.prefab");
	}

	public void Show(
		string titleKey, // ダイアログのタイトル
		PlayersAndItemsReward reward, // ランクごとの報酬
		Action onCloseCallback = null)
	{
		// The close handler closes the current dialog before calling onCloseCallback. The init
		// handler receives the dialog's GameObject and fills its list.
		var param = ListDialog.InitParam.Create(
			DialogBase.ButtonType.One, ListDialog.InitParam.defaultSize,
			SingletonMono<LocalizationProxy>.instance.GetKey (titleKey),
			string.Empty, 
			null,
			SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
			null,
			delegate(object closeParam)
			{
				DialogBase.CurrentClose();
				if (onCloseCallback != null){
					onCloseCallback();
				}
			},
			delegate(object initParam){
				this.OnRewardDialogListInit((GameObject)initParam, reward);
			});
		var dialog = ListDialog.Create(this.gameObject, param);
			dialog.ChangeParentResident ();
	}
	private void OnRewardDialogListInit(GameObject go, PlayersAndItemsReward reward)
	{
		// The table must sit at this exact path inside the dialog, or the lookup fails.
		var table = go.transform.FindChild("Dialog/Scroll/ScrollView/Table").GetComponent<UITable>();
		if (reward.items != null){
			for (int i = 0, max = reward.items.Count; i < max; i ++){
				AddItem(table.gameObject, m_ItemPrefab, reward.items[i]);
			}
		}
		if (reward.configPlayerIds != null){
			for (int i = 0, max = reward.configPlayerIds.Count; i < max; i ++){
				AddPlayer(table.gameObject, m_ItemPrefab, reward.configPlayerIds[i]);
			}
		}

		
		// With sorting off, Reposition lays the rows out in the order they were added.
		table.sorting = UITable.Sorting.None;
		table.Reposition ();
	}
	
	/// <summary>
	/// The row label always uses the item's description, whichever icon branch is taken.
	/// </summary>
	private static void AddItem(GameObject parent, GameObject prefab, int id)
	{
		var configItem = SingletonMono<ItemProxy>.instance.GetConfigItemById(id);
		var go = NGUITools.AddChild(parent, prefab);
		var baseTrans = go.transform.FindChild("Top");
		var itemTrans = baseTrans.FindChild("Icon");
		if (configItem is ConfigPlayerItem)
		{
			AddPlayerItem(itemTrans, configItem as ConfigPlayerItem);
		}
		else
		{
			AddCommonItem(itemTrans, configItem);
		}

		var label = baseTrans.FindChild("Label").GetComponent<UILabel>();
		label.text = SingletonMono<LocalizationProxy>.instance.GetKey(GradeRewardLocalizationKey, new string[]{ configItem.description });
	}

	private static void AddPlayerItem(Transform itemTrans, ConfigPlayerItem configPlayerItem)
	{
		// The card's typeId is looked up in the proxy's player table, and the card's rarity is
		// applied when converting it to a player.
		var configPlayer = SingletonMono<PlayerProxy>.instance.PlayersById[configPlayerItem.typeId];
		var player = PlayerAPIUtility.ConvertConfigPlayerToPlayer(configPlayer, configPlayerItem.rarity);
		var playerItem = PlayerItem.Create(itemTrans.gameObject, player);
		playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

		// The amount label prefab is loaded for each player-card row and formatted with the card's
		// amount through the Common.Amount text.
		var playerAmountOriginal = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetPlayerIconAmountLabel.prefab");
		var playerAmountObj = NGUITools.AddChild(playerItem.gameObject, playerAmountOriginal);
		var playerAmountLabel = playerAmountObj.GetComponent<UILabel>();
		playerAmountObj.transform.localPosition = new Vector3(PLAYER_ITEM_AMOUNT_X, PLAYER_ITEM_AMOUNT_Y, 0);
		playerAmountLabel.text = string.Format(SingletonMono<LocalizationProxy>.instance.GetKey("Common.Amount"), configPlayerItem.amount);
	}

	private static void AddCommonItem(Transform itemTrans, IConfigItem configItem)
	{
		var options = new WidgetCommonItem.Options();
		{
			options.itemId = configItem.id;
			// Collision is left enabled on the item widget.
			options.disableCollision = false;
		}
		WidgetCommonItem.Create(itemTrans.gameObject, options);
	}
	
	/// <summary>
	/// If the config player is not found, the error is logged and no row is created, so no empty
	/// row appears. The icon is built from the reward data, while the label uses the config
	/// player's name.
	/// </summary>
	private static void AddPlayer(GameObject parent, GameObject prefab, PlayerReturnType playerReturnType)
	{
		var configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(playerReturnType.player.playerId);
		if (configPlayer == null){
			DebugUtils.LogError<string>("Not found the configPlayer: id=" + playerReturnType.player.playerId, DebugUtils.Hockey.SEND_ALWAYS);
			return;
		}
		
		var go = NGUITools.AddChild(parent, prefab);
		var baseTrans = go.transform.FindChild("Top");
		
		var itemTrans = baseTrans.FindChild("Icon");
		
		var player = PlayerAPIUtility.ConvertPlayerRewardToPlayer(playerReturnType.player);
		var playerItem = PlayerItem.Create(itemTrans.gameObject, player);
		playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
		
		var label = baseTrans.FindChild("Label").GetComponent<UILabel>();
		label.text = SingletonMono<LocalizationProxy>.instance.GetKey(GradeRewardLocalizationKey, new string[]{ configPlayer.name });
	}


}
