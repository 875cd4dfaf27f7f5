/*
 * Turns the abstract swipe detector's hooks into three optional public delegates, so an owner can
 * react to drag movement, a finished swipe and a cancelled swipe without subclassing. Each hook
 * passes its arguments on only when its delegate has been set. CheckTouch returns a flag that the
 * owner can toggle with SetCheckTouch.
 */
using UnityEngine;

/// <summary>
/// フッター部分のエリア
/// </summary>
public class SwipeFooterArea : NGUIDetectSwipe
{
    // コールバック登録
    public CallbackMove callbackMove;
    public CallbackSwipe callbackSwipe;
    public CallbackCancel callbackCancel;


	// タッチの状態確認用フラグ
	bool bCheckTouch = true;

    /// <summary>
    /// タッチ状態確認用フラグを返す
    /// </summary>
	public bool GetCheckTouch() {
		return bCheckTouch;
	}

    /// <summary>
    /// タッチ状態確認用フラグ操作用
    /// </summary>
	public void SetCheckTouch(bool sw) {
		bCheckTouch = sw;
	}
	
	#region implemented abstract members of NGUIDetectSwipe

	protected override bool CheckTouch ()
	{
        return bCheckTouch;
	}

	/// <summary>
	/// The start of a swipe does nothing here, so only move, end and cancel reach the owner.
	/// </summary>
	protected override void OnStartSwipe ()
	{
        
	}

	protected override void OnCancelSwipe ()
	{
        if (callbackCancel != null) { 
            callbackCancel();
		}



    }

    protected override void OnSwipe (Direction dir, Vector3 delta)
	{
        if (callbackSwipe != null)
        {
            callbackSwipe(dir, delta);
		}
	}

	protected override void OnMove (Vector3 delta)
	{

        if (callbackMove != null)
        {
            callbackMove(delta);
		}
	}
	
	// コールバック関数　中止
	public delegate void CallbackCancel();

	// コールバック関数　移動
	public delegate void CallbackMove(Vector3 delta);

	// コールバック関数　スワイプ終了
	public delegate void CallbackSwipe(Direction dir, Vector3 delta);

	#endregion
}
