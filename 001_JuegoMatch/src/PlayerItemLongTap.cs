/*
 * On a long tap over a valid player, opens the player detail widget and keeps the tapped item in a
 * static field for a later ResetDragDrop call.
 */
using UnityEngine;
using FOX3api;

public class PlayerItemLongTap : NGUILongTap {

	static private BasePlayerItem lastTappedPlayerItem = null;
	/// <summary>
	/// Captured at tap time; ResetDragDrop restores drag-drop and the tap collider only when the
	/// item was enabled then.
	/// </summary>
	static private bool isLastTappedPlayerEnabled = false;

	protected override void OnLongTap() {
		BasePlayerItem basePlayerItem = GetComponent<BasePlayerItem>();
		if( !basePlayerItem.player.IsPlayerValid() ) return;
		base.OnLongTap();
		WidgetPlayerListDetail.Create( basePlayerItem.player, null );
		lastTappedPlayerItem = basePlayerItem;
		isLastTappedPlayerEnabled = lastTappedPlayerItem.IsPlayerEnabled;
	}

	public static void ResetDragDrop()
	{
		if (null != lastTappedPlayerItem && null != lastTappedPlayerItem.gameObject && isLastTappedPlayerEnabled) {
			lastTappedPlayerItem.ResetDragDrop();
			lastTappedPlayerItem.EnableTapCollider( true );
		}
	}
}
