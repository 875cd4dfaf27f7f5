/*
 * Moves a UISlider's value toward target_value at 1/move_time per second and clamps at the target
 * so it never overshoots. Create adds the component and sets both the start and target values,
 * SetTargetValue changes only the target, and Update steps the slider every frame. The target is
 * not clamped here.
 */
using UnityEngine;

namespace Torravan
{
	//
	// スライダーの値をなめらかに移動させるクラス
	// (UISliderの値を変更する)
	public class SliderController : MonoBehaviour
	{
		public float target_value = 0;
		private UISlider slider;
		private float move_time = 1.0f;
		
		public static SliderController Create(GameObject go, float init_target_value, float move_time)
		{
			SliderController controller = go.AddComponent<SliderController>();
			controller.Init(init_target_value, move_time);
			return controller;
		}
		
		public void Init(float init_target_value, float move_time)
		{
			slider = this.gameObject.GetComponent<UISlider>();

			this.move_time = move_time;
			target_value = init_target_value;
			slider.value = init_target_value;
		}

		public void SetTargetValue(float target_value)
		{
			this.target_value = target_value;
		}
		private void Start()
		{}
		private void Update()
		{
			if (slider.value < target_value) {
				// Example: with move_time 0.5, the value moves 2 per second, so going from 0 to 1
				// takes 0.5 s.
				slider.value += (1.0f / move_time) * Time.deltaTime;
				if (slider.value > target_value) {
					slider.value = target_value;
				}
			}
			// After the first branch clamps to the target this check fails, so one frame moves
			// only one way.
			if (slider.value > target_value) {
				slider.value -= (1.0f / move_time) * Time.deltaTime;
				if (slider.value < target_value) {
					slider.value = target_value;
				}
			}
		}
	}
}
