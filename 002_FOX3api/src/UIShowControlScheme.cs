/*
 * Shows or hides target according to NGUI's current control scheme, using the mouse, touch and
 * controller flags. It subscribes and applies the current scheme at once on enable, and
 * unsubscribes on disable.
 */
using UnityEngine;

public class UIShowControlScheme : MonoBehaviour
{
	public GameObject target;
	public bool mouse = false;
	public bool touch = false;
	public bool controller = true;

	void OnEnable () { UICamera.onSchemeChange += OnScheme; OnScheme(); }
	void OnDisable () { UICamera.onSchemeChange -= OnScheme; }
	
	void OnScheme ()
	{
		if (target != null)
		{
			switch(UICamera.currentScheme)
			{
				case UICamera.ControlScheme.Mouse : 
					target.SetActive (mouse);
				break;
				case UICamera.ControlScheme.Touch : 
					target.SetActive (touch);
				break;
				case UICamera.ControlScheme.Controller : 
					target.SetActive (controller);
				break;
			}
		}
	}
}
