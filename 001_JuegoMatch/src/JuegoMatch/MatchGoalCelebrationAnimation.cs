/*
 * Base behaviour for post-goal celebration animations, run as a small per-frame state machine. A
 * subclass calls Init to place and hide the object, then Show to record a wait time and completion
 * callback and reveal the model. It then calls PlayAnimation to start an Animator state. Update
 * waits until that state reaches its end, counts the extra wait scaled by the scene playback
 * speed, and then calls Hide and the callback once. The class also builds material clones whose
 * "_Cube" texture is a cubemap chosen from the stadium lighting type.
 */
using System;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// ゴール後の祝福演出の基底クラス
	/// </summary>
	public class MatchGoalCelebrationAnimation : MonoBehaviour
	{
		/// <summary>
		/// The step stays at Init until PlayAnimation is called, then moves Animation → Wait →
		/// Finish. Hide jumps straight to Finish from any step, which stops Update from advancing
		/// further.
		/// </summary>
		private enum Step
		{
			/// <summary>
			/// 初期化
			/// </summary>
			Init,

			/// <summary>
			/// アニメーション再生
			/// </summary>
			Animation,

			/// <summary>
			/// アニメーション再生後WAIT
			/// </summary>
			Wait,

            /// <summary>
            /// 終了
            /// </summary>
            Finish,
		}

		#region SerializeFields

		[SerializeField]
		private Animator m_Animator;

		[SerializeField]
		private Transform m_ModelRoot;

		[SerializeField]
		private Transform m_Camera;

		#endregion

        #region Member

        private float m_WaitSeconds;
		private float m_WaitTimer;
		private Action m_Callback;

		#endregion

        private Step mStep = Step.Init;
        private String m_PlayingStateName;
        /// <summary>
        /// Last speed written to the Animator. It starts at 1, so the first Update that sees a
        /// different scene speed applies it.
        /// </summary>
        private float m_SpeedPlayback = 1;

		protected virtual void Init(Vector3 position)
		{
			// アニメーション開始位置にセットする
			Transform transform = this.transform;
			transform.localPosition = position;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;

			// 初期状態にする
			Clear();
		}

        /// <summary>
        /// Wires the serialized references from a model root and a camera. The model root must
        /// carry the Animator.
        /// </summary>
        protected void Reset(Transform modelRoot, Transform camera)
		{
			// ObjectSetter用
			this.m_Animator = modelRoot.GetComponent<Animator>();
			this.m_ModelRoot = modelRoot;
			this.m_Camera = camera;
		}

		/// <summary>
		/// アニメーションを初期化する
		/// </summary>
		protected virtual void Clear()
		{
			// 非表示にする
			m_ModelRoot.gameObject.SetActive(false);
			m_Camera.gameObject.SetActive(false);
		}

		/// <summary>
		/// アニメーションを表示する
		/// </summary>
		/// <param name="waitSeconds">待機時間</param>
		/// <param name="callback">リザルト表示のためのコールバック</param>
		protected virtual void Show(float waitSeconds, Action callback)
		{
			m_WaitSeconds = waitSeconds;
			m_Callback = callback;
			// Reset here so a reused instance starts its post-animation wait from zero.
			m_WaitTimer = 0f;

			// 表示する
			m_ModelRoot.gameObject.SetActive(true);
		}

        private Texture GetEnvironmentCubeMap(StadiumLightingType lightingType)
        {
            string path = null;

            // Each pair of lighting types maps to one of three cubemaps. Any other value leaves
            // path null and trips the assert before loading.
            switch (lightingType)
            {
                case StadiumLightingType.SUNNY_0:
                case StadiumLightingType.SUNNY_1:
                    path = "Init/MatchBundles/Match/ScoreMaterials/Materials/Sunny_Score_Cubemap.cubemap";
                    break;
                case StadiumLightingType.EVENING_0:
                case StadiumLightingType.EVENING_1:
                    path = "Init/MatchBundles/Match/ScoreMaterials/Materials/Evening_Score_Cubemap.cubemap";
                    break;
                case StadiumLightingType.NIGHT_0:
                case StadiumLightingType.NIGHT_1:
                    path = "Init/MatchBundles/Match/ScoreMaterials/Materials/Night_Score_Cubemap.cubemap";
                    break;
                default:
                    break;
            }
            DebugUtils.Assert(path != null, "Unknown lightingType: " + lightingType);
            return BundleResource.Load<Texture>(path);
        }

        /// <summary>
        /// Returns a new Material copied from oldMaterial with its cubemap replaced. The caller
        /// owns it and must destroy it, as the subclasses do in OnDestroy.
        /// </summary>
        protected Material CreateEnvironmentMaterial(Material oldMaterial, StadiumLightingType lightingType)
        {
            var newMaterial = new Material(oldMaterial);
            var cubeMapTexture = GetEnvironmentCubeMap(lightingType);
            newMaterial.SetTexture("_Cube", cubeMapTexture);
            return newMaterial;
        }

		/// <summary>
		/// アニメーションを消去する
		/// </summary>
		public virtual void Hide()
        {
            mStep = Step.Finish;
			m_ModelRoot.gameObject.SetActive(false);
		}

		public virtual bool IsFinished()
		{
			return mStep == Step.Finish;
		}

        protected virtual void Update()
		{
            if (JuegoSceneManager.instance != null)
            {
                var speedPlayback = JuegoSceneManager.instance.speedPlayback;
                // Animator.speed is written only when the scene speed changes. The stored value
                // also scales the wait timer below.
                if (m_SpeedPlayback != speedPlayback)
                {
                    m_SpeedPlayback = speedPlayback;
                    m_Animator.speed = m_SpeedPlayback;
                }
            }

			switch (mStep)
			{
			    case Step.Init:
				    break;

			    // アニメーション中
			    case Step.Animation:
				    if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
				    {
					    mStep = Step.Wait;
				    }
				    break;

			    // アニメーション後に待つ時間
			    case Step.Wait:
                    // The wait is scaled by playback speed. With waitSeconds 2 and speed 2, it
                    // ends after about 1 real second.
                    m_WaitTimer += Time.deltaTime * m_SpeedPlayback;
				    if (m_WaitSeconds <= m_WaitTimer)
				    {
					    OnFinishedAnimation();
					    mStep = Step.Finish;
				    }
				    break;

			    case Step.Finish:
				    break;
			}
		}

		/// <summary>
		/// 指定したステートのアニメーションを再生する
		/// </summary>
		/// <param name="stateName">[in] 再生するステート名</param>
		protected void PlayAnimation(string stateName)
		{
			mStep = Step.Animation;

            m_PlayingStateName = stateName;

			m_Animator.Play(stateName, 0, 0F);
		}

		protected bool IsFinishedAnimation(Animator animator, string stateName)
		{
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			// The current layer-0 state must be the requested one. A different state that has
			// reached normalized time 1 therefore does not count as finished.
			return (1F <= stateInfo.normalizedTime && stateInfo.IsName(stateName));
		}

		protected void OnFinishedAnimation()
		{
			// Hide sets the step to Finish and hides the model before the callback runs, so the
			// callback already sees the animation as finished.
			Hide();

			if (m_Callback != null)
			{
				m_Callback();
			}
		}

	}
}
