/*
 * Wraps a UIToggle that sits on a required child named "Back". Init sets the toggle's starting
 * value and routes its onChange to OnChange, which passes the new value to the change callback
 * while this component is enabled. OnEnable and OnDisable copy this component's enabled state onto
 * the toggle.
 */
using UnityEngine;
namespace Torravan
{
	public class SimpleToggleButtonBase : MonoBehaviour
	{
		public delegate void buttonCallBack(bool value);

		private buttonCallBack changeCallback;

		public UIToggle toggleButton { get; protected set; }

		public static SimpleToggleButtonBase Create(GameObject go, buttonCallBack changeCallback, bool initValue) {
			SimpleToggleButtonBase toggleButton = go.AddComponent<SimpleToggleButtonBase>();
			toggleButton.Init(changeCallback, initValue);
			return toggleButton;
		}

		public virtual void Init(buttonCallBack changeCallback, bool initValue)
		{
			this.changeCallback = changeCallback;

			// Needs a child named "Back"; without one, the .gameObject access throws.
			GameObject back = this.transform.FindChild("Back").gameObject;
			toggleButton = back.GetComponent<UIToggle>();
			toggleButton.value = initValue;

			UIEventTrigger trigger = toggleButton.gameObject.GetComponent<UIEventTrigger>();
			if (trigger == null)
			{
				trigger = toggleButton.gameObject.AddComponent<UIEventTrigger>();
			}
			// Bound by method name, so renaming OnChange breaks the binding.
			EventDelegate ed = new EventDelegate(this, "OnChange");
			toggleButton.onChange.Clear();
			toggleButton.onChange.Add(ed);
		}
		public virtual void Start() { }

		public virtual void Update()
		{
		}

		public void OnChange()
		{
			// While this component is disabled, changes are not reported to the callback.
			if (false == enabled)
			{
				return;
			}

			if (null != changeCallback)
			{
				changeCallback(toggleButton.value);
			}
		}
		public void SetChangeCallback(buttonCallBack callback)
		{
			changeCallback = callback;
		}

		void OnDisable()
		{
			if (toggleButton)
			{
				toggleButton.enabled = false;
			}
		}
		void OnEnable()
		{
			if (toggleButton)
			{
				toggleButton.enabled = true;
			}
		}
	}
}
