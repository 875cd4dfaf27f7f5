/*
 * Detects a long press on this object. OnPress starts a timer, and Update adds frame time while
 * the pointer stays inside the collider, dragging is allowed and no collision mask, swipe mask or
 * dialog is active. Reaching longTapThreshold seconds fires OnLongTap once. Until then
 * PressLongTap reports progress, and a failed check or a release cancels through OffLongTap.
 */
using UnityEngine;
using Torravan;
using Menu;

public class NGUILongTap : GameBehaviour {

	public const float longTapThreshold = 0.7f;

	private BoxCollider coli;

	private float tapTime = 0.0f;
	private bool onTap = false;

	// Use this for initialization
	void Start () {
		coli = GetComponent<BoxCollider>();
	}

	bool checkSwipeMask(){
		return NGUIDetectSwipe.IsMask();
	}

	private bool checkShowDialog(){
		if( SingletonMono<NGUIDialogManager>.instance == null ){
			return false;
		}
		
		return SingletonMono<NGUIDialogManager>.instance.IsVisible();
	}

	private bool checkCollisionMask(){
		if( SingletonMono<MenuCollisionMask>.instance == null ){
			return false;
		}
		
		return SingletonMono<MenuCollisionMask>.instance.IsOn();
	}

	void Update(){
		if( onTap ){
			Vector3 worldPos = NGUIUtil.instance.MouseWorldPos;
			Vector3 localPos = GetTransform().parent.InverseTransformPoint(worldPos);
			bool bHit = NGUIUtil.CheckRectInBox(gameObject,localPos,coli);
			if( bHit && NGUIDragDropManager.CheckDraggable() && !checkCollisionMask() && !checkSwipeMask() && !checkShowDialog() ){
				tapTime += Time.deltaTime;
				if( tapTime >= NGUILongTap.longTapThreshold ){
					// onTap is cleared before OnLongTap so the same press cannot fire again; the
					// later release then calls OffLongTap with false.
					onTap = false;

					OnLongTap();

					tapTime = 0.0f;
				}else{
					// rate is the fraction of the threshold elapsed, e.g. holding for 0.35 s gives
					// 0.35 / 0.7 = 0.5.
					PressLongTap(tapTime,(tapTime/NGUILongTap.longTapThreshold));
				}
			}else{
				cancelTap();
			}
		}
	}

	protected virtual void OffLongTap(bool pressing)
	{
		DebugUtils.Log(("NGUILongTap:OffLongTap:"+pressing),DebugUtils.Hockey.SEND_NEVER);
	}

	protected virtual void PressLongTap(float totalTapTime,float rate)
	{
	}

	protected virtual void OnLongTap()
	{
		DebugUtils.Log(("NGUILongTap:OnLongTap"),DebugUtils.Hockey.SEND_NEVER);
	}
	private void cancelTap(){
		OffLongTap(onTap);

		tapTime = 0.0f;

		onTap = false;
	}

	public void OnPress(bool onoff)
	{
		if( onoff )
		{
			onTap = true;

			tapTime = 0.0f;
		}
		else
		{
			cancelTap();
		}
	}
}
