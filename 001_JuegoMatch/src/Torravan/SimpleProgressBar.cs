/*
 * Moves a UISlider's value toward targetValue at a constant rate, so a full 0-to-1 sweep takes
 * moveTime seconds. Create adds the component and sets both the start value and the target.
 * SetTargetValue changes the target or jumps straight to it, and Update steps the slider every
 * frame.
 */
using UnityEngine;

namespace Torravan
{
	[RequireComponent(typeof(UISlider))]
	public class SimpleProgressBar : MonoBehaviour {
		public float targetValue = 0.0f;
		private UISlider slider = null;
		private float moveTime = 1.0f;

		public static SimpleProgressBar Create(GameObject go, float initTargetValue = 1.0f, float moveTime = 1.0f) {
			SimpleProgressBar progressBar = go.AddComponent<SimpleProgressBar>();
			progressBar.Init(initTargetValue, moveTime);
			return progressBar;
		}

		private void Init(float initTargetValue, float moveTime) {
			slider = this.gameObject.GetComponent<UISlider>();
			this.moveTime = moveTime;
			targetValue = initTargetValue;
			slider.value = initTargetValue;
		}
		// Targetの値を設定する。
		// 引数しかない場合はmoveTimeで設定されたTimeかけて移行する
		// 引数がtrueの場合は即座に変化
		public void SetTargetValue(float targetValue, bool isImmediate = false)
		{
			// Only this setter clamps to 0..1; the initial value passed to Create is used as
			// given.
			targetValue = Mathf.Clamp01(targetValue);
			this.targetValue = targetValue;

			if (true == isImmediate)
			{
				slider.value = targetValue;
			}
		}
		public void SetMoveTime(float moveTime)
		{
			this.moveTime = moveTime;
		}

		private void Start()
		{}
		private void Update()
		{
			if (slider.value < targetValue) {
				// The rate is 1/moveTime per second; with moveTime 2, going from 0.3 to 0.8 takes
				// 1 s, and any overshoot is clamped to the target.
				slider.value += (1.0f / moveTime) * Time.deltaTime;
				if (slider.value > targetValue) {
					slider.value = targetValue;
				}
			}
			// After the first branch lands exactly on the target, this check fails, so a frame
			// never moves both ways.
			if (slider.value > targetValue) {
				slider.value -= (1.0f / moveTime) * Time.deltaTime;
				if (slider.value < targetValue) {
					slider.value = targetValue;
				}
			}
		}
	}
}
