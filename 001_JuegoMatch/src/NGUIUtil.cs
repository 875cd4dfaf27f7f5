/*
 * Holds shared NGUI helpers and one per-frame job. The instance made by Create lives on the
 * UIManager's UI camera and converts the mouse position to world space each Update; hover and
 * long-tap components read it through MouseWorldPos. The static methods test a point against a
 * collider or widget rectangle, convert between NGUI virtual coordinates and screen or world
 * points, measure a widget's world extent, set anchors and parent new objects with a reset
 * transform.
 */
using UnityEngine;

public class NGUIUtil : MonoBehaviour {
	/// <summary>
	/// Set only by Create, which does nothing once an instance exists.
	/// </summary>
	public static NGUIUtil instance;

	public Camera myCam;
	private Vector3 mouseWorldPos;
	public Vector3 MouseWorldPos{
		get{ return mouseWorldPos; }
	}

	public static void Create(){
		if( instance == null ){
			GameObject go = Torravan.SingletonMono<Torravan.UIManager>.instance.uiCamera.gameObject;
			instance = go.AddComponent<NGUIUtil>();
			instance.myCam = go.GetComponent<Camera>();
		}
	}

	// Update is called once per frame
	void Update () {
		if( myCam != null ){
			// Input.mousePosition has z 0, so the resulting point lies in the camera's own plane.
			mouseWorldPos = myCam.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	// pos はGameObjectの親ローカル座標を指定
	public static bool CheckRectInBox(GameObject obj,Vector3 pos,BoxCollider coli = null){
		// The rectangle is the collider center offset by the object's local position and sized by
		// the collider, ignoring scale and rotation; edges count as inside. E.g. position (100,
		// 0), center zero and size 50x30 accept x from 75 to 125 and y from -15 to 15.
		if( coli == null ){
			coli = obj.GetComponent<BoxCollider>();
		}

		Vector3 colliderPos = coli.center + obj.transform.localPosition;
		float left = colliderPos.x - (coli.size.x/2.0f);
		float right = colliderPos.x + (coli.size.x/2.0f);
		float top = colliderPos.y + (coli.size.y/2.0f);
		float buttom = colliderPos.y - (coli.size.y/2.0f);
		
		if( pos.x < left ){
			return false;
		}
		if( pos.x > right ){
			return false;
		}

		if( pos.y > top ){
			return false;
		}
		if( pos.y < buttom ){
			return false;
		}

		return true;
	}

	/// <summary>
	/// The widget is treated as centered on its local position. width and height are ints, so
	/// halving them truncates, e.g. a width of 51 gives a half-width of 25.
	/// </summary>
	public static bool CheckRectInBox(GameObject obj,Vector3 pos,UIWidget widget = null){
		if( widget == null ){
			widget = obj.GetComponent<UIWidget>();
		}

		Vector3 myPos = obj.transform.localPosition;
		float left = myPos.x - (widget.width/2);
		float right = myPos.x + (widget.width/2);
		float top = myPos.y + (widget.height/2);
		float buttom = myPos.y - (widget.height/2);
		
		if( pos.x < left ){
			return false;
		}
		if( pos.x > right ){
			return false;
		}
		
		if( pos.y > top ){
			return false;
		}
		if( pos.y < buttom ){
			return false;
		}

		return true;
	}

	/// <summary>
	/// pos2d is in NGUI virtual units centered on the screen; it is scaled to pixels and shifted to
	/// a bottom-left origin, and its z passes through as the camera distance. E.g. manualHeight 640
	/// on a 1280x720 screen gives a virtual width of about 1137.8, so x 100 becomes 100 * 1280 /
	/// 1137.8 + 640 ≈ 752.5.
	/// </summary>
	public static Vector3 ScreenToWorldPoint(Camera camera,Vector3 pos2d,Vector3? offset = null){

		float width = Screen.width;
		float height = Screen.height;

		float nguiHeight =  Torravan.SingletonMono<Torravan.UIManager>.instance.uiRoot.manualHeight;
		float nguiWidth = (float)Screen.width/(float)Screen.height * nguiHeight;

		pos2d.x = pos2d.x * width/nguiWidth + width*0.5f;
		pos2d.y = pos2d.y * height/nguiHeight + height*0.5f;

		Vector3 pos3d = camera.ScreenToWorldPoint(pos2d);

		if( offset != null ){
			pos3d += offset.Value;
		}

		return pos3d;
	}

	/// <summary>
	/// Maps the other way, scaling by uiRoot.activeHeight rather than manualHeight. The screen
	/// point is recentered on the screen middle, converted to virtual units and shifted by offset,
	/// and z stays the camera distance.
	/// </summary>
	public static Vector3 WorldToScreenPoint(Camera camera,Vector3 pos3d,Vector2? offset = null,bool is_limit = false,Vector2? size = null){
		Vector3 pos2d = camera.WorldToScreenPoint (pos3d);

		float width = Screen.width;
		float height = Screen.height;

		float nguiHeight =  Torravan.SingletonMono<Torravan.UIManager>.instance.uiRoot.activeHeight;
		float nguiWidth = (float)Screen.width/(float)Screen.height * nguiHeight;

		float addX = 0.0f;
		float addY = 0.0f;
		if(offset != null)
		{
			addX = offset.Value.x;
			addY = offset.Value.y;
		}

		pos2d.x = (pos2d.x - width * 0.5f) * (nguiWidth / width) + addX;
		pos2d.y = (pos2d.y - height * 0.5f) * (nguiHeight / height) + addY;

		// With is_limit the point is clamped so that a box of the given size stays on screen, e.g.
		// a virtual width of 1138 with a size width of 200 limits x to -469 through 469.
		if( is_limit ) {//画面内からに出ないようにする処理

			float dispHalfWidth = nguiWidth / 2.0f;
			float dispHalfheight = nguiHeight / 2.0f;

			float sizeHalfWidth = 0.0f;
			float sizeHalfHeight = 0.0f;
			if(size != null){
				sizeHalfWidth = size.Value.x / 2.0f;
				sizeHalfHeight = size.Value.y / 2.0f;
			}

			float posLeft = -dispHalfWidth + sizeHalfWidth;
			float posRight = dispHalfWidth - sizeHalfWidth;
			float posBottom = -dispHalfheight + sizeHalfHeight;
			float posTop = dispHalfheight - sizeHalfHeight;

			if( pos2d.x < posLeft){
				pos2d.x = posLeft;
			}
			else if( pos2d.x > posRight){
				pos2d.x = posRight;
			}

			if( pos2d.y < posBottom){
				pos2d.y = posBottom;
			}
			else if( pos2d.y > posTop){
				pos2d.y = posTop;
			}
		}

		return pos2d;
	}

	public static Vector2 GetWidgetSize(UIWidget w){
		Vector2 topLeft = new Vector2(float.MaxValue,float.MaxValue);
		Vector2 rightBottom = new Vector2(float.MinValue,float.MinValue);

		// topLeft gathers the minimum X and Y of the four corners and rightBottom the maximum, so
		// their difference is the world-space bounding size.
		Vector3[] corner = w.worldCorners;
		for( int i=0;i<4;i++ ){
			Vector3 pos = corner[i];
			if( pos.x > rightBottom.x ){
				rightBottom.x = pos.x;
			}
			if( pos.y > rightBottom.y ){
				rightBottom.y = pos.y;
			}
			if( pos.x < topLeft.x ){
				topLeft.x = pos.x;
			}
			if( pos.y < topLeft.y ){
				topLeft.y = pos.y;
			}
		}

		return rightBottom - topLeft;
	}

	/**
	 * @param rect アンカーを設定したいUIRect
	 * @param anchor アンカーとして設定したいTransform
	 */
	public static void SetAnchor(UIRect rect,Transform anchor,UIRect.AnchorUpdate anchorUpdate=UIRect.AnchorUpdate.OnEnable){
		rect.SetAnchor(anchor);
		rect.updateAnchors = anchorUpdate;
	}

	public static GameObject AddChild (GameObject parent)
	{
		return AddChild(parent,true);
	}
	
	/// <summary>
	/// Add a new child game object.
	/// </summary>
	
	public static GameObject AddChild (GameObject parent, bool undo)
	{
		// With a null parent the new object stays at the scene root with its default transform.
		GameObject go = new GameObject();
		if( parent != null ){
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}
	
	/// <summary>
	/// Instantiate an object and add it to the specified parent.
	/// </summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		// The instance is reparented only when both it and parent exist, then its local position,
		// rotation and scale are reset so it sits at the parent's origin.
		GameObject go = Instantiate(prefab) as GameObject;
		
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}
}
