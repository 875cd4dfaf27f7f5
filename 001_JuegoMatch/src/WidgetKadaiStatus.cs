/*
 * Shows up to two training cards side by side in children "Widget1" and "Widget2". Init stores
 * both PlayerKadai values and passes each one to PopulateKadai, which hides the side when it has
 * no card config and otherwise rebuilds its name, player icon and card icon. Tapping a side opens
 * a detail widget for that side's PlayerKadai.
 */
using UnityEngine;

using Torravan;
using FOX3api;

public class WidgetKadaiStatus : MonoBehaviour {

	/// <summary>
	/// Per-side objects made by the last Init, passed by ref so PopulateKadai can destroy and
	/// replace the right side's items.
	/// </summary>
	private GameObject kadaiItem1;
	private GameObject playerItem1;
	private GameObject kadaiItem2;
	private GameObject playerItem2;

	/// <summary>
	/// Read by OnClickNext at tap time, so a tap always uses the values from the most recent Init.
	/// </summary>
	private KadaiProxy.PlayerKadai playerKadai1;
	private KadaiProxy.PlayerKadai playerKadai2;
	private KadaiProxy.PlayerKadai playerKadai;

	//==============================================================
	// types

	// 練習カード表示オプション
	public struct Options
	{
		public KadaiProxy.PlayerKadai playerKadai1;
		public bool isHidePlayer1;
		public KadaiProxy.PlayerKadai playerKadai2;
		public bool isHidePlayer2;
	};

	//==============================================================
	// methods

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Options options)
	{
		this.playerKadai1 = options.playerKadai1;
		this.playerKadai2 = options.playerKadai2;

		// The true or false passed as isLeft becomes the tap parameter that OnClickNext uses to
		// choose side 1 or side 2.
		PopulateKadai(transform.FindChild("Widget1"), options.playerKadai1, options.isHidePlayer1, true, ref kadaiItem1, ref playerItem1);
		PopulateKadai(transform.FindChild("Widget2"), options.playerKadai2, options.isHidePlayer2, false, ref kadaiItem2, ref playerItem2);
	}

	/// <summary>
	/// 練習カード更新
	/// </summary>
	private void PopulateKadai(Transform widget, KadaiProxy.PlayerKadai playerKadai, bool isHidePlayer, bool isLeft, ref GameObject kadaiItem, ref GameObject playerItem)
	{
		// コンポーネント非表示設定
		bool isActive = (playerKadai.configKadaiItem != null);
		// A side with no card config is hidden and returns early, keeping any items it made
		// before.
		widget.gameObject.SetActive(isActive);

		if(!isActive)
		{
			return;
		}

		DebugUtils.Assert(playerKadai.configKadaiItem != null, "widget kadai needs player kadai");

		Player player = playerKadai.player;
		ConfigKadaiItem configKadaiItem = playerKadai.configKadaiItem;

		// 練習名
		UILabel name = widget.FindChild("TapArea/Name").gameObject.GetComponent<UILabel>();
		name.text = LocalizationProxy.instance.GetKey("Kadai.Title", configKadaiItem.name);

		// 選手アイコン
		GameObject playerIcon = widget.FindChild("TapArea/PlayerIcon").gameObject;
		// The old player icon is removed even when no new one will be made, so a hidden player
		// leaves the slot empty.
		if(playerItem != null)
		{
			GameObject.Destroy(playerItem);
		}

		if(player != null && !isHidePlayer)
		{
			PlayerItem p = PlayerItem.Create(playerIcon.gameObject, player);
			p.SetTapMode(PlayerListWindow.TapMode.NONE);
			p.AddDragScrollView();

			playerItem = p.gameObject;
		}

		// カードアイコン
		GameObject icon = widget.FindChild("TapArea/Icon").gameObject;
		if(kadaiItem != null)
		{
			GameObject.Destroy(kadaiItem);
		}

		// The card icon is always rebuilt for a shown side and its depth is raised by 2.
		KadaiItem i = KadaiItem.Create(icon, playerKadai, false, false);
		i.AdjustDepth(2);

		kadaiItem = i.gameObject;

		// タップエリア
		SimpleSpriteButton spriteButton = widget.FindChild("TapArea").gameObject.GetComponent<SimpleSpriteButton>();
		// The button is added only once; later Inits keep the first handler and its isLeft value.
		if(spriteButton == null)
		{
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(widget.FindChild("TapArea").gameObject, OnClickNext, isLeft);
		}
	}

	//==============================================================
	// callbacks

	/// <summary>
	/// 項目をタップ
	/// </summary>
	public void OnClickNext(object param)
	{
		// The parameter is the isLeft value bound in PopulateKadai: true picks the first card and
		// false the second.
		KadaiProxy.PlayerKadai playerKadai = (bool)param ? this.playerKadai1 : this.playerKadai2;
		WidgetHeadCoachKadaiDetail.Create(SingletonMono<SceneManager>.instance.GetNowSceneUI(), playerKadai);
	}
}
