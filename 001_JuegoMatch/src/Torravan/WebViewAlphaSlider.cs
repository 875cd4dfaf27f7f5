/*
 * Keeps a UISlider's value between 0.1 and 1 and returns it through GetAlpha, showing it with
 * three decimals on the "LabelValue" child. A "ButtonReset" child sets the value back to 1. Create
 * must be used so that Init clamps the starting value and wires up the slider, label and button.
 */
using UnityEngine;

namespace Torravan
{
	public class WebViewAlphaSlider : SingletonMono<WebViewAlphaSlider>
	{
		private UISlider slider;

		private UILabel labelValue;

		private readonly float minAlpah = 0.1f;
		private readonly float maxAlpah = 1.0f;

		public static WebViewAlphaSlider Create(GameObject go)
		{
			WebViewAlphaSlider controller = go.AddComponent<WebViewAlphaSlider>();
			controller.Init();
			return controller;
		}

		private void Init()
		{
			slider = this.gameObject.GetComponent<UISlider>();
			// Clamps whatever value the slider already has; for example, 0 becomes 0.1.
			slider.value = Mathf.Clamp(slider.value, minAlpah, maxAlpah);

			EventDelegate ed0 = new EventDelegate(this, "OnValueChange");
			slider.onChange.Clear();
			slider.onChange.Add(ed0);

			Transform label_trans = this.transform.FindChild("LabelValue");
			GameObject label_go = label_trans.gameObject;
			labelValue = label_go.GetComponent<UILabel>();

			Transform button_trans = this.transform.FindChild("ButtonReset");
			GameObject button_go = button_trans.gameObject;
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(button_go, new SimpleButtonBase.buttonCallBack(OnClickReset), null);

			UpdateLabelValue();
		}

		private void Start()
		{}
		private void Update()
		{}

		private void UpdateLabelValue()
		{
			labelValue.text = slider.value.ToString("f3");
		}

		private void OnValueChange()
		{
			// Clamps again on every change, so dragging below 0.1 snaps back to 0.1.
			slider.value = Mathf.Clamp(slider.value, minAlpah, maxAlpah);
			UpdateLabelValue();
		}

		private void OnClickReset(object param)
		{
			// Reset goes to the maximum, 1.0.
			slider.value = maxAlpah;
			UpdateLabelValue();
		}

		public float GetAlpha()
		{
			return slider.value;
		}
	}
}
