/*
 * Plays a one-shot 2D flash effect for a goal and then destroys itself. Create instantiates the
 * prefab under a parent with NGUITools.AddChild, and PlayAnimation starts the "Take_Goal_2D" state
 * from its beginning. Update keeps the Animator speed matched to the scene playback speed until
 * that state has played through, then destroys the whole GameObject.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// ゴール演出：フラッシュエフェクト演出
	/// </summary>
	public class MatchGoalFlashEffects : MonoBehaviour
	{
		private enum Step
		{
			/// <summary>
			/// 初期変数
			/// </summary>
			Init   = 0,

			/// <summary>
			/// アニメーション
			/// </summary>
			Animation = 1,

			/// <summary>
			/// フラッシュエフェクト演出 終了
			/// </summary>
			Finish = 2,
		}

		#region Constants

		private const string GoalAnimation = "Take_Goal_2D";

		#endregion

		#region SerializeFields

		[SerializeField]
		private Animator m_Animator;

		#endregion

		#region Member

		private Step m_Step = Step.Init;

		#endregion

		#region Instance Methods

		public static MatchGoalFlashEffects Create(GameObject parent)
		{
			var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchGoal_FlashEffects.prefab");

			// ChildのprefabをInstantiateしてからInitする必要があるのでAddchildを使用する(Reset()使用の為)
			var obj = NGUITools.AddChild(parent, prefab);

			var script = obj.GetComponent<MatchGoalFlashEffects>();
			script.Init();

			return script;
		}

		private void Init()
		{

		}

		/// <summary>
		/// アニメーションを再生する
		/// </summary>
		public void PlayAnimation()
		{
			PlayAnimation(GoalAnimation);
		}

        private void PlayAnimation(string stateName)
        {
	        if (stateName != null)
	        {
		        // The step is set before Play, so the next Update begins polling for completion.
		        this.m_Step = Step.Animation;
                ChangeAnimatorSpeed();
		        this.m_Animator.Play(stateName, 0, 0F);
	        }
        }

        /// <summary>
		/// ObjectSetter用
		/// </summary>
		private void Reset()
		{
			var script = transform;
			// Editor reference lookup that expects a child named "EffectAnimator" carrying the
			// Animator. If no such child exists, FindChild returns null and the GetComponent call
			// throws.
			m_Animator = script.FindChild("EffectAnimator").GetComponent<Animator>();
		}

        private void ChangeAnimatorSpeed()
        {
			if (JuegoSceneManager.instance != null)
			{
				// Without a scene manager, the Animator keeps whatever speed it already has.
				m_Animator.speed = JuegoSceneManager.instance.speedPlayback;
			}
        }

		private bool IsFinishedAnimation(Animator animator, string stateName)
		{
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			return (1F <= stateInfo.normalizedTime && stateInfo.IsName(stateName));
		}

		/// <summary>
		/// アニメーションが終わったら
		/// </summary>
		private void OnFinishedAnimation()
		{
			// エフェクトの消滅
			Destroy(gameObject);
		}

		#endregion

		#region UnityMethods

		private void Update()
		{
			switch(m_Step)
			{
				// 初期化
				case Step.Init:
					break;

				// アニメーション中
				case Step.Animation:
                    ChangeAnimatorSpeed();
					// This checks the constant rather than a stored name. The only caller of the
					// string overload passes that same constant.
					if (IsFinishedAnimation(m_Animator, GoalAnimation))
					{
						// Finish is set first, so in the frames before the deferred Destroy takes
						// effect, Update does nothing more.
						m_Step = Step.Finish;
						OnFinishedAnimation();
					}
					break;

				// フラッシュエフェクト演出 終了
				case Step.Finish:
					break;
			}
		}

		#endregion
	}
}
