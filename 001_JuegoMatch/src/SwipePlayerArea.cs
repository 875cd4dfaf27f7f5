/*
 * Forwards swipe events from NGUIDetectSwipe to optional callbacks that a caller assigns.
 * bCheckTouch gates touch detection through CheckTouch and also stops the move and swipe
 * callbacks, while cancels are always forwarded.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// プレイヤー情報エリアのスワイプ処理部
/// </summary>
public class SwipePlayerArea : NGUIDetectSwipe
{
	public delegate void CallbackCancel();
	public delegate void CallbackMove( Vector3 delta );
	public delegate void CallbackSwipe( NGUIDetectSwipe.Direction dir, Vector3 delta );

	public CallbackCancel callbackCancel;
	public CallbackMove callbackMove;
	public CallbackSwipe callbackSwipe;

	/// <summary>
	/// Starts true and is toggled from outside through SetCheckTouch.
	/// </summary>
	bool bCheckTouch = true;

    public bool GetCheckTouch()
    {
		return bCheckTouch;
    }
    public void SetCheckTouch(bool sw)
    {
		bCheckTouch = sw;
    }

    /// <summary>
	/// タッチ可能かどうかを検出し、必要ならサブクラスで実装する。
	/// 基底クラスはスクロール中なら true, アクティブでないなら false 
	/// </summary>
	/// <returns>The touch.</returns>
	override protected bool CheckTouch()
	{
		return bCheckTouch;
	}

	/// <summary>
	/// スワイプ開始
	/// </summary>
	override protected void OnStartSwipe()
	{
	}

	/// <summary>
	/// スワイプキャンセル
	/// Pressが正しく検出できなかった場合や、スワイプ判定を行わずに指で移動した場合にコールされる
	/// </summary>
	override protected void OnCancelSwipe()
	{
		// Not gated by bCheckTouch, so a cancel reaches the caller even while touch is off.
		if( callbackCancel != null )
		{
			callbackCancel();
		}
	}

	/// <summary>
	/// スワイプ検出時
	/// </summary>
	/// <param name="dir"></param>
	/// <param name="delta"></param>
	override protected void OnSwipe( NGUIDetectSwipe.Direction dir, Vector3 delta )
	{
		if( bCheckTouch == false ) 
		{
			return;
		}
		if( callbackSwipe != null )
		{
			callbackSwipe(dir,delta);
		}
	}

	override protected void OnMove( Vector3 delta ) 
	{
		// NGUIDetectSwipeはポジションを一切変更しませんので、
		// 継承クラスは必要に応じてこの関数をオーバライドしてください。
		if( bCheckTouch == false ) 
		{
			return;
		}
		if( callbackMove != null )
		{
			callbackMove( delta );
		}
	}
}
