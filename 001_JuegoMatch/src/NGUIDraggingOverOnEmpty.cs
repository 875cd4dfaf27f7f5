/*
 * Reports when the pointer hovers over this object's box collider, but only while nothing is
 * draggable, no dialog is visible and the menu collision mask is off. Update reads the mouse world
 * position from the NGUIUtil found at Start above the parent, maps it into the parent's local
 * space and tests it against the collider rectangle.
 */
using UnityEngine;
using Torravan;
using Menu;

/// <summary>
/// コライダーの切替は、Onで対象のコライダーをOff、Offで対象をOnするようにしてください。
/// </summary>
public class NGUIDraggingOverOnEmpty : MonoBehaviour {
	private BoxCollider coli;
	private GameObject myParent;
	private NGUIUtil util;
	private bool bFirst;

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

	// Use this for initialization
	public virtual void Start () {
		coli = GetComponent<BoxCollider>();

		myParent = transform.parent.gameObject;

		util = NGUITools.FindInParents<NGUIUtil>(myParent);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if( coli != null ){
			if( !NGUIDragDropManager.CheckDraggable() && CheckEnable() && !checkShowDialog() && !checkCollisionMask() ){
				Vector3 worldPos = util.MouseWorldPos;
				Vector3 localPos = myParent.transform.InverseTransformPoint(worldPos);
				bool bHit = NGUIUtil.CheckRectInBox(gameObject,localPos,coli);
				if( bHit ){
					// isFirst is true only on the first hit frame after a miss; bFirst then
					// records that a hover is in progress.
					OnOver(!bFirst);

					bFirst = true;
				}else{
					if( bFirst ){
						OffOver();
					}

					bFirst = false;
				}
			}else{
				// A blocked frame ends any active hover with a single OffOver call, just as moving
				// the pointer away would.
				if( bFirst ){
					OffOver();
				}

				bFirst = false;
			}
		}
	}

	protected virtual bool CheckEnable()
	{
		return true;
	}

	protected virtual void OffOver()
	{
		Debug.Log("NGUIDraggingOverOnEmpty:OffOver");
	}

	protected virtual void OnOver( bool isFirst )
	{
		Debug.Log("NGUIDraggingOverOnEmpty:OnOver:"+isFirst);
	}
}
