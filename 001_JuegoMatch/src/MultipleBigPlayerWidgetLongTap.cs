/*
 * Raises a flag on long tap; MultipleBigPlayerWidget's Update reads and clears it.
 */
using UnityEngine;
using FOX3api;

public class MultipleBigPlayerWidgetLongTap : NGUILongTap
{
	public Player player;
	public bool IsLongTap = false;	// 親の親ウィジェットが見て判定する

	protected override void OnLongTap()
	{
		base.OnLongTap();

		IsLongTap = true;
	}
}
