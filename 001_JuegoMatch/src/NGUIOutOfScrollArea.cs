/*
 * Watches whether an object inside a clipped scroll panel lies within the panel's visible range
 * along Y, and notifies a callback when it scrolls out. Create adds the component at most once per
 * object and returns any existing one unchanged. Init stores the size, panel, clip region and
 * callback, and Update then recomputes the state every frame.
 */
using UnityEngine;

public class NGUIOutOfScrollArea : MonoBehaviour {
	public enum Stat{
		None,
		Into,
		OutBottom,
		OutTop
	}

	public delegate void OutDelegate(Stat stat,GameObject obj,object param);

	private bool bSetParam;
	private Vector3 mySize;
	private float halfSize;
	private Vector4 clipRegion;
	private UIPanel myPanel;

	public Stat stat = Stat.None;

	private OutDelegate callback;
	private object param;

	public static NGUIOutOfScrollArea Create(GameObject go,Vector3 _size,UIPanel _panel,OutDelegate _callback,
	                                 object _param){

		if( go == null ){
			return null;
		}

		if( _panel == null ){
			return null;
		}

		NGUIOutOfScrollArea area = go.GetComponent<NGUIOutOfScrollArea>();
		if( area != null ){
			return area;
		}

		area = go.AddComponent<NGUIOutOfScrollArea>();
		area.Init(_size,_panel,_callback,_param);
		return area;
	}

	private void Init(Vector3 _size,UIPanel _panel,OutDelegate _callback,
	                 object _param){

		if( _panel == null ){
			return;
		}

		myPanel = _panel;
		mySize = _size;
		halfSize = mySize.y / 2.0f;
		// The clip height is read only here, while Calc reads the clip offset live each frame.
		clipRegion = myPanel.finalClipRegion;

		callback = _callback;
		param = _param;

		bSetParam = true;

		stat = Stat.None;

		Calc();
	}

	private void Calc(){
		Vector2 co = myPanel.clipOffset;
		float localPosY = gameObject.transform.localPosition.y;
		float topY = localPosY + halfSize;
		float btmY = localPosY - halfSize;

		float clipTopY = co.y;
		// The window runs from the offset's y down by the clip height w. E.g. offset -100 with w
		// 400 spans -100 to -500, so an object at -600 with halfSize 50 has its top at -550 and is
		// OutBottom.
		float clipBtmY = co.y-clipRegion.w;

		Stat old = stat;

		if( clipBtmY > topY ){
			stat = Stat.OutBottom;
		}else if( clipTopY < btmY ){
			stat = Stat.OutTop;
		}else{
			stat = Stat.Into;
		}

		// The first computed state only sets the baseline; afterwards only a change into OutBottom
		// or OutTop calls back, and a return to Into is silent.
		if( old != Stat.None ){
			if( stat != old ){
				if( stat == Stat.OutBottom || stat == Stat.OutTop ){
					if( callback != null ){
						callback(stat,gameObject,param);
					}
				}
			}
		}
	}


	void Update(){
		if( ! bSetParam ){
			return;
		}

		Calc();
	}
}
