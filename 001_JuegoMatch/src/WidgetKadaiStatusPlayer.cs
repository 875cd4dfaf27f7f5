/*
 * Shows one player's six training-card slots next to the player's icon. Init rebuilds the player
 * icon and then, for slots 1 to 6 in order, asks IsShowTraining whether that slot should show the
 * special training entry and calls UpdateSlot. IsShowTraining shares the showedTraining flag
 * across those six calls, so the order of the calls decides which slot gets the training entry.
 */
using UnityEngine;

using Torravan;
using FOX3api;

public class WidgetKadaiStatusPlayer : MonoBehaviour {

	private GameObject playerItem;

	/// <summary>
	/// Stored from Options; Init reads the player, the six slots, the training slot and the usable
	/// slot count from it.
	/// </summary>
	private KadaiProxy.PlayerKadaiSlots playerKadaisBySlotId;
	private bool showedTraining;

	//==============================================================
	// types

	// 練習カード表示オプション
	public struct Options
	{
		public KadaiProxy.PlayerKadaiSlots playerKadaisBySlotId;
	};

	//==============================================================
	// methods

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Options options)
	{
		this.playerKadaisBySlotId = options.playerKadaisBySlotId;

		// Destroying the previous icon first keeps one player icon under PlayerIcon across
		// repeated Init calls.
		if(playerItem != null)
		{
			GameObject.Destroy(playerItem);
		}

		PlayerItem p = PlayerItem.Create(transform.FindChild("PlayerIcon").gameObject, playerKadaisBySlotId.player);
		p.SetTapMode(PlayerListWindow.TapMode.NONE);
		p.AddDragScrollView();

		playerItem = p.gameObject;

		// Must be reset before the slot loop, or a second Init would find the flag set and show no
		// training entry.
		showedTraining = false;

		// If slot 1 has no card, it shows slotTraining instead of its own empty data.
		bool isDisp = IsShowTraining(playerKadaisBySlotId.slot1);
		UpdateSlot(1, (isDisp ? playerKadaisBySlotId.slotTraining : playerKadaisBySlotId.slot1), isDisp, playerKadaisBySlotId.numKadaiSlot);
		
		isDisp = IsShowTraining(playerKadaisBySlotId.slot2);
		UpdateSlot(2, (isDisp ? playerKadaisBySlotId.slotTraining : playerKadaisBySlotId.slot2), isDisp, playerKadaisBySlotId.numKadaiSlot);
		
		isDisp = IsShowTraining(playerKadaisBySlotId.slot3);
		UpdateSlot(3, (isDisp ? playerKadaisBySlotId.slotTraining : playerKadaisBySlotId.slot3), isDisp, playerKadaisBySlotId.numKadaiSlot);
		
		isDisp = IsShowTraining(playerKadaisBySlotId.slot4);
		UpdateSlot(4, (isDisp ? playerKadaisBySlotId.slotTraining : playerKadaisBySlotId.slot4), isDisp, playerKadaisBySlotId.numKadaiSlot);
		
		isDisp = IsShowTraining(playerKadaisBySlotId.slot5);
		UpdateSlot(5, (isDisp ? playerKadaisBySlotId.slotTraining : playerKadaisBySlotId.slot5), isDisp, playerKadaisBySlotId.numKadaiSlot);
		
		isDisp = IsShowTraining(playerKadaisBySlotId.slot6);
		UpdateSlot(6, (isDisp ? playerKadaisBySlotId.slotTraining : playerKadaisBySlotId.slot6), isDisp, playerKadaisBySlotId.numKadaiSlot);
	}

	// 特訓スロットを表示するかどうか
	private bool IsShowTraining(KadaiProxy.PlayerKadai playerKadai)
	{
		// A slot holding a card always shows that card, never the training entry.
		bool isKadaiExist = (playerKadai.kadai != null);
		if(isKadaiExist)
		{
			return false;
		}

		if(this.showedTraining)
		{
			return false;
		}

		// Only the first empty slot claims the training entry; for example, if slot 1 has a card
		// and slots 2 and 3 are empty, slot 2 gets it and slot 3 stays empty.
		this.showedTraining = true;
		return true;
	}

	// スロットの表示状態を更新
	private bool UpdateSlot(int slot, KadaiProxy.PlayerKadai playerKadai, bool isTraining, int numKadaiSlot)
	{
		// カードが存在して、かつ達成している場合は表示しない
		if(playerKadai.kadai != null && playerKadai.kadai.achieved)
		{
			// An achieved card does not count as training, so its slot is then shown only within
			// the usable slot count.
			isTraining = false;
		}

		// スロットノードを取得
		Transform node = transform.FindChild("Slot" + slot);

		// 空スロットかどうかチェック
		// (カードが設定されていなく、かつ通常スロット=カード設定可能) => 空スロット
		bool isHaveCard = (playerKadai.kadai != null);
		// With numKadaiSlot at 3, slots 1 to 3 are shown, and slot 4 or higher only when it
		// carries the training entry.
		bool isVisible = (isTraining || (slot <= numKadaiSlot));

		Transform iconNode = node.FindChild("Icon");
		node.FindChild("KadaiIconNone").gameObject.SetActive(!isHaveCard && isVisible);
		node.FindChild("KadaiNamePlate01").gameObject.SetActive(isVisible);

		iconNode.gameObject.SetActive(isVisible);

		// アイコン更新
		Transform oldKadaiItem = iconNode.FindChild("KadaiItem");
		// Any icon from an earlier update is destroyed first so each slot holds at most one card
		// icon.
		if(oldKadaiItem != null)
		{
			GameObjectHelper.SafeDestroy(oldKadaiItem.gameObject);
		}

		// 練習カードが存在したら
		if(isHaveCard)
		{
			// コンポーネント設定
			ConfigKadaiItem config = playerKadai.configKadaiItem;
			node.FindChild("name").gameObject.GetComponent<UILabel>().text = config.name;
			KadaiItem.Create(iconNode.gameObject, playerKadai, false, false);
			// The in-training marker follows the card's inChallenge flag.
			node.FindChild("InTraining").gameObject.SetActive(playerKadai.kadai.inChallenge);
		}
		else
		{
			// カードなし
			node.FindChild("name").gameObject.GetComponent<UILabel>().text = string.Empty;
			node.FindChild("InTraining").gameObject.SetActive(false);
		}

		// Returns whether a card was placed in this slot.
		return isHaveCard;
	}
}
