/*
 * Shows the half-time score caption. Create instantiates the prefab under a parent. Show writes
 * both scores into the labels and starts the animator state from its beginning. From then on,
 * Update keeps the animator speed equal to the scene playback speed and destroys the object once
 * that state has played through. Until Show is called the step stays Init and Update does nothing.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// ハーフタイム　テロップ
	/// </summary>
	public class HalftimeTelop : MonoBehaviour
	{
		private enum Step
		{
			Init,
			Animation,
			Finish
		};

		/// <summary>
		/// Animator state that Show plays and IsFinishedAnimation checks; it must match the state
		/// name in the prefab's controller.
		/// </summary>
		private const string StateName = "HalfTimeTelop";

		[SerializeField]
		UnityEngine.Animator	m_Animator;		//!< アニメーター
		[SerializeField]
		UILabel					m_Home;			//!< ホーム
		[SerializeField]
		UILabel					m_Away;			//!< アウェイ
		Step					m_Step = Step.Init;				//!< アニメーションのタイミング

		/// <summary>
		/// HalftimeTelopの作成
		/// </summary>
		public static HalftimeTelop Create( GameObject parent )
		{
			GameObject prefab = BundleResource.Load<GameObject>( "Init/Prefabs/SceneUI/SceneJuegoMatch/Halftime/HalfTimeTelop.prefab" );
			GameObject go = NGUITools.AddChild( parent, prefab );
			HalftimeTelop component = go.GetComponent<HalftimeTelop>();
			component.Init();
			return component;
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
		}

		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset. It wires the
		/// serialized references from the children Panel/Score/Home and Panel/Score/Away, so
		/// renaming those children breaks the lookup.
		/// </summary>
		private void Reset()
		{
			Transform self	= transform;
			m_Animator		= self.GetComponent<UnityEngine.Animator>();
			Transform panel	= self.FindChild( "Panel" );
			Transform score	= panel.FindChild( "Score" );
			m_Home			= score.FindChild( "Home" ).GetComponent<UILabel>();
			m_Away			= score.FindChild( "Away" ).GetComponent<UILabel>();
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Show( int homeScore, int awayScore )
		{
			m_Home.text = homeScore.ToString();
			m_Away.text = awayScore.ToString();

			// Setting the step before Play arms the per-frame finish check in Update.
			m_Step = Step.Animation;

			ChangePlaybackSpeed();
			// Layer 0 at normalized time 0 restarts the state from its first frame, even if it is
			// already playing.
			m_Animator.Play( StateName, 0, 0f );
		}

		public void Hide()
		{
			GameObjectHelper.SafeDestroy( gameObject );
		}

		/// <summary>
		/// アニメーション終了待ち
		/// </summary>
		/// <param name="animator">アニメータ</param>
		private bool IsFinishedAnimation( UnityEngine.Animator animator )
		{
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo( 0 );
			// The name check stops the normalized time of another state still current on layer 0
			// from counting as finished.
			return ( 1.0f <= info.normalizedTime ) && info.IsName( StateName );
		}

		private void ChangePlaybackSpeed()
		{
			float playbackSpeed = JuegoSceneManager.instance.speedPlayback;
			m_Animator.speed = playbackSpeed;
		}
		
		/// <summary>
		/// テロップ更新
		/// </summary>
		private void Update()
		{
			switch( m_Step )
			{
			case Step.Init:
				break;
			case Step.Animation:
				// Read again every frame, so a change of playback speed during the caption takes
				// effect at once.
				ChangePlaybackSpeed();
				if( IsFinishedAnimation( m_Animator ) )
				{
					Hide();
				}
				break;
			case Step.Finish:
				break;
			}
		}
	}
}
