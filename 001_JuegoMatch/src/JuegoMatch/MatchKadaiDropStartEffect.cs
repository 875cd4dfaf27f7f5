/*
 * Plays a one-shot drop-start animation on an instantiated prefab and destroys itself once the
 * animator state reaches its end. Create instantiates the prefab and sets each listed renderer's
 * material to render queue 4000. PlayAnimation arms the Update check. PreRender runs the same path
 * at zero scale and maximum speed, so the object finishes almost at once.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class MatchKadaiDropStartEffect : MonoBehaviour
	{
		private enum Step
		{
			Init,
			Animation,
			Finish,
		}

		private const string	AnimationStateName			= "KadaiEffectDropStart";
		/// <summary>
		/// This is Unity's Overlay queue value, so these materials draw after the geometry and
		/// transparent queues.
		/// </summary>
		private const int		RenderQueue					= 4000;

		[SerializeField] private Animator	m_Animator;
		[SerializeField] private Renderer[]	m_Renderers;
		private Step m_Step = Step.Init;

		public static MatchKadaiDropStartEffect Create( GameObject parent, GameObject prefab )
		{
			GameObject go = NGUITools.AddChild( parent,  prefab );
			MatchKadaiDropStartEffect instance = go.GetComponent<MatchKadaiDropStartEffect>();
			instance.Init();
			return instance;
		}

		private void Init()
		{
			m_Step = Step.Init;
			foreach( Renderer renderer in m_Renderers )
			{
				// Accessing renderer.material creates a material instance for each renderer, so
				// the queue change leaves the shared material asset untouched.
				renderer.material.renderQueue = RenderQueue;
			}
		}
		
		private void Reset()
		{
			Transform t1	= transform;
			m_Animator		= t1.GetComponent<Animator>();
			m_Renderers		= t1.GetComponentsInChildren<Renderer>();
		}
		
		public void PreRender()
		{
			transform.localScale = Vector3.zero;

			// With float.MaxValue as the speed, normalized time passes 1 on the first evaluated
			// frame.
			PlayAnimation( float.MaxValue );
		}

		public void PlayAnimation( float speed = 1 )
		{
			m_Step = Step.Animation;
			m_Animator.speed = speed;
			m_Animator.Play( AnimationStateName, 0, 0f );
		}

		private bool IsFinishedAnimation( Animator animator, string stateName )
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
			return ( 1.0f <= info.normalizedTime ) && info.IsName( stateName );
		}
		
		private void Update()
		{
			switch( m_Step )
			{
				case Step.Init:
					break;
				
				case Step.Animation:
				{
					if( IsFinishedAnimation( m_Animator, AnimationStateName ) )
					{
						// The step moves to Finish before the object is destroyed, so
						// OnFinishedAnimation cannot run a second time while destruction is
						// pending.
						m_Step = Step.Finish;
						OnFinishedAnimation();
					}	
					break;
				}
				case Step.Finish:
					break;
			}
		}

		private void OnFinishedAnimation()
		{
			Destroy( gameObject );
		}
	}
}
