using UnityEngine;

namespace JuegoMatch
{
	/// <summary>
	/// 広告ボーナス出現演出です。
	/// </summary>
	public class MatchAdvertiseAppearanceEffects : MonoBehaviour
	{
		private const string AppearanceStateName = "MatchAdvertiseAppearanceEffects";

		[SerializeField]
		private UIPanel m_Panel = null;

		[SerializeField]
		private Animator m_Animator = null;

		private Step m_Step = Step.Init;

		/// <summary>
		/// Reset this instance.
		/// </summary>
		private void Reset()
		{
			var trans = transform;
			// Unity calls Reset in the editor when the component is added or reset, so this only
			// fills the serialized references.
			m_Panel = trans.GetComponent<UIPanel>();
			m_Animator = trans.GetComponent<Animator>();
		}

		/// <summary>
		/// 深さをインクリメントします。
		/// </summary>
		private void IncrementalDepth()
		{
			// Each Animate raises the panel depth by one, so repeated appearances keep drawing
			// above earlier widgets.
			++m_Panel.depth;
		}
		
		/// <summary>
		/// アニメーションを再生します。
		/// </summary>
		public void Animate()
		{
			IncrementalDepth();

			m_Step = Step.Animation;
			// Restarts from normalized time 0 even if the state is already playing.
			m_Animator.Play(AppearanceStateName, 0, 0.0f);
		}

		/// <summary>
		/// アニメーションが終了したか判定します。
		/// </summary>
		/// <returns><c>true</c>, if finished animation was ised, false otherwise.</returns>
		/// <param name="animator">Animator.</param>
		/// <param name="stateName">State name.</param>
		private bool IsFinishedAnimation(Animator animator, string stateName)
		{
			var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			// The state name is checked too, because normalizedTime may still be 1 or more from
			// the state that played before.
			return (1.0f <= stateInfo.normalizedTime) && stateInfo.IsName(stateName);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			switch (m_Step) {
			case Step.Init:
				break;
			case Step.Animation:
				// Polled every frame; OnFinished fires once because the step moves to Finish.
				if (IsFinishedAnimation(m_Animator, AppearanceStateName)) {
					m_Step = Step.Finish;
					OnFinished();
				}
				break;
			case Step.Finish:
				break;
			}
		}

		/// <summary>
		/// Raises the finished event.
		/// </summary>
		private void OnFinished()
		{
		}

		private enum Step {
			Init,
			Animation,
			Finish
		}
	}
}
