/*
 * Extension helpers for button prefabs. GetOrCreate reuses or adds a SimpleButtonBase subclass and
 * always runs Init, while the other helpers reach fixed children named "Button" or "Label"
 * directly.
 */
using UnityEngine;

namespace Torravan
{
	public static class SimpleButtonUtility
	{
		public static T GetOrCreate<T>(this GameObject go, SimpleButtonBase.buttonCallBack clickCallback, object param = null) where T : SimpleButtonBase
		{
			T button = go.GetComponent<T>();
			if(button == null)
			{
				button = go.AddComponent<T>();
			}

			// Init runs even on an existing component, replacing its callback and param and
			// rebinding the handlers.
			button.Init(clickCallback, param);

			return button;
		}

		public static UIWidget GetButtonWidget(this GameObject go)
		{
			// Needs a child named "Button"; without one, the .gameObject access throws.
			GameObject btnSprObj = go.transform.FindChild("Button").gameObject;
			UIWidget btnWidget = btnSprObj.GetComponent<UIWidget>();
			return btnWidget;
		}

		public static void SetLabelText(this GameObject go, string text)
		{
			GameObject labelobj = go.transform.FindChild("Label").gameObject;
			UILabel label = labelobj.GetComponent<UILabel>();
			label.text = text;
		}

		/// <summary>
		/// Not an extension method. The collider is turned off only for the Disabled state and
		/// turned on for every other state.
		/// </summary>
		public static void SetState(GameObject go, UIButtonColor.State state)
		{
			GameObject btnObj = go.transform.FindChild("Button").gameObject;
			UIButton btn = btnObj.GetComponent<UIButton>();
			btn.SetState(state, true);
			btn.gameObject.GetComponent<BoxCollider>().enabled = (state == UIButtonColor.State.Disabled) ? false : true;
		}
	}
}
