/*
 * Plays the ability-get widget's in and out Animator states and reports when each ends.
 * PlayInAnimation and PlayOutAnimation both go through PlayAnimation, which activates the object
 * and starts the named state at the given speed. Update checks the current state, runs the stored
 * callback when the state reaches its end, and after the out state also deactivates the object.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class WidgetAbilityGet : MonoBehaviour
	{
		private enum Step
		{
			Init,					// 初期化
			InAnimation,			// インアニメーション
			OutAnimation,			// アウトアニメーション
			Finish,					// 完了
		};

		private const string InAnimation		= "WidgetAbilityGet_In";
		private const string OutAnimation		= "WidgetAbilityGet_Out";

		[SerializeField]
		private Animator			m_Animator;
		[SerializeField]
		private Transform			m_MainMove;

		/**
		 * フィールド
		 */
		private System.Action		m_CompleteCallback		= null;			// 完了時の通達コールバック
		private Step				m_Step					= default (Step);	// アニメーションの処理ステップ

		#region MonoBehaviour method
		private void Reset()
		{
			var transform = base.transform;

			m_Animator = transform.GetComponent<Animator>();

			m_MainMove = transform.FindChild("MainMove");
		}
		#endregion

		#region Public method
		/// <summary>
		/// プリレンダリング
		/// </summary>
		public void PreRender()
		{
			// アニメーションを終端まで進めた状態にすることでコンパイルを通す
			transform.localScale = Vector3.zero;
			// At float.MaxValue speed the in state ends by the next update. Its callback then
			// starts the out state, whose end restores the scale to one, and Update deactivates
			// the object.
			PlayInAnimation(float.MaxValue, delegate () {
				PlayOutAnimation(float.MaxValue, delegate () {
					transform.localScale = Vector3.one;
				});
			});
		}

		/// <summary>
		/// インアニメーションを再生
		/// </summary>
		public void PlayInAnimation(float speed, System.Action completeCallback = null)
		{
			PlayAnimation(Step.InAnimation, InAnimation, speed, completeCallback);
		}

		/// <summary>
		/// アウトアニメーションを再生
		/// </summary>
		public void PlayOutAnimation(float speed, System.Action completeCallback = null)
		{
			PlayAnimation(Step.OutAnimation, OutAnimation, speed, completeCallback);
		}
		#endregion

		#region Private method
		/// <summary>
		/// アニメーションを再生
		/// </summary>
		private void PlayAnimation(Step step, string stateName, float speed, System.Action completeCallback)
		{
			m_Step = step;
			// Each play replaces the stored callback, so the callback of an unfinished earlier
			// play is dropped.
			m_CompleteCallback = completeCallback;
			transform.localScale = Vector3.one;

			gameObject.SetActive(true);
			// MainMove is switched off at the start of every play.
			m_MainMove.gameObject.SetActive(false);

			// Animator.speed multiplies playback, so at speed 2 a one-second state finishes in
			// half a second.
			m_Animator.speed = speed;
			m_Animator.Play(stateName, 0, 0f);
		}

		/// <summary>
		/// アニメーションが終了したか判定する
		/// </summary>
		private bool IsFinishedAnimation(Animator animator, string stateName)
		{
			var currentInfo = animator.GetCurrentAnimatorStateInfo(0);
			return (1.0f <= currentInfo.normalizedTime && currentInfo.IsName(stateName));
		}

		private void Update()
		{
			switch (m_Step)
			{
				case Step.Init:
				{
					break;
				}
				case Step.InAnimation:
				{
					if (IsFinishedAnimation(m_Animator, InAnimation))
					{
						m_Step = Step.Finish;
						// When the in state finishes, the widget stays visible; only the end of
						// the out state deactivates it.
						OnCompleteAnimation();
					}
					break;
				}
				case Step.OutAnimation:
				{
					if (IsFinishedAnimation(m_Animator, OutAnimation))
					{
						m_Step = Step.Finish;
						OnCompleteAnimation();
						// After the callback the widget switches itself off, so MatchKadaiCoach's
						// Hide finds it inactive and skips it.
						Hide(false);
					}
					break;
				}
				case Step.Finish:
				{
					break;
				}
			}
		}

		/// <summary>
		/// アニメーションが完了したときのコールバック
		/// </summary>
		private void OnCompleteAnimation()
		{
			if (m_CompleteCallback != null)
			{
				m_CompleteCallback();
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide(bool isForce)
		{
			if (isForce)
			{
				// Rebind resets the Animator to its default bound values before the object is
				// switched off.
				m_Animator.Rebind();
			}
			gameObject.SetActive(false);
		}
		#endregion
	}
}
