/*
 * Scroll view component for a list of debug-menu button objects. It hands the buttons to
 * ScrollViewBase and clips them every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torravan
{
    public class DebugMenuScrollView : ScrollViewBase 
    {
	    public static DebugMenuScrollView Create(GameObject go, List<GameObject> btnList)
	    {
		    var scrollView = go.AddComponent<DebugMenuScrollView>();
		    // Init runs right after AddComponent returns, so the buttons are registered before
		    // Unity calls Update on the new component.
		    scrollView.Init(btnList);

		    return scrollView;
	    }

	    private void Init(List<GameObject> btnList)
	    {
            //親クラスのInitを呼ぶ
            base.Init(btnList, true);
	    }
	    
	    // Update is called once per frame
	    public override void Update () 
	    {
		    ClipSimpleButton();
	    }
    }
}
