/*
 * Binds a UISlider to the global Time.timeScale over the range 0 to 4. The slider value times 4 is
 * written to Time.timeScale and shown with three decimals on the "LabelValue" child. A
 * "ButtonReset" child sets the time scale back to 1. Create must be used so that Init wires up the
 * slider, label and button.
 */
using UnityEngine;

namespace Torravan
{
	public class TimeScaleSlider : MonoBehaviour
	{
		private UISlider slider;

		private UILabel labelValue;

		private readonly float maxTimeScale = 4.0f;

		public static TimeScaleSlider Create(GameObject go)
		{
			TimeScaleSlider controller = go.AddComponent<TimeScaleSlider>();
			controller.Init();
			return controller;
		}

		private void Init()
		{
			slider = this.gameObject.GetComponent<UISlider>();
			// Maps the current time scale into 0..1; for example, a time scale of 1 gives a slider
			// value of 0.25.
			slider.value = Time.timeScale / maxTimeScale;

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
			// For example, a slider value of 0.5 shows "2.000".
			labelValue.text = (slider.value * maxTimeScale).ToString("f3");

			// Every slider change also sets the global time scale; a slider at 0 stops scaled
			// time.
			Time.timeScale = slider.value * maxTimeScale;
		}

		private void OnValueChange()
		{
			UpdateLabelValue();
		}

		private void OnClickReset(object param)
		{
			Time.timeScale = 1.0f;
			// 1 / 4 puts the slider back at 0.25.
			slider.value = Time.timeScale / maxTimeScale;
			UpdateLabelValue();
		}
	}
}
