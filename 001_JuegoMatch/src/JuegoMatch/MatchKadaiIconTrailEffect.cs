/*
 * Moves a two-trail object from one point to another with iTween and reports its arrival. Create
 * instantiates it, raises both trail materials to queue 4000 and hides it. PlayAnimation places it
 * at the start point, activates it and tweens it to the end point. OnComplete then runs the
 * callback and destroys the object shortly after.
 */
using System;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	public class MatchKadaiIconTrailEffect : MonoBehaviour
	{
		private const int RenderQueue = 4000;
		[SerializeField] private TrailRenderer m_TrailRenderer;
		[SerializeField] private TrailRenderer m_TrailRenderer2;
		private Action	m_CompleteCallback;
		
		public static MatchKadaiIconTrailEffect Create( GameObject parent, GameObject prefab )
		{
			GameObject go = NGUITools.AddChild( parent,  prefab );
			MatchKadaiIconTrailEffect instance = go.GetComponent<MatchKadaiIconTrailEffect>();
			instance.Init();
			return instance;
		}
		
		private void Init()
		{
			m_TrailRenderer.material.renderQueue = RenderQueue;
			m_TrailRenderer2.material.renderQueue = RenderQueue;

			// Inactive until PlayAnimation, so it draws no trail while it is being moved to the
			// start point.
			gameObject.SetActive( false );
		}
		
		private void Reset()
		{
			Transform t1	= transform;
			m_TrailRenderer	= t1.FindChild( "Trail" ).GetComponent<TrailRenderer>();
			m_TrailRenderer2 = m_TrailRenderer.transform.FindChild( "Trail2" ).GetComponent<TrailRenderer>();
		}
		
		public void PreRender()
		{
			// Only destroys the object.
			Destroy( gameObject );
		}

		public void PlayAnimation( Vector3 from, Vector3 to, float duration, Action callback )
		{
			m_CompleteCallback = callback;
			transform.position = from;

			gameObject.SetActive( true );

			float playbackSpeed = JuegoSceneManager.instance.speedPlayback;
			// The tween time is duration multiplied by playback speed: 0.5 seconds at speed 2
			// gives a 1 second move. When the move ends, iTween invokes OnComplete by message on
			// this object.
			iTween.MoveTo( gameObject, iTween.Hash( "position", to, "delay", 0, "time", duration * playbackSpeed, "easeType", iTween.EaseType.easeInCubic, "oncomplete", "OnComplete" ) );
		}

		private void OnComplete()
		{
			if( m_CompleteCallback != null )
			{
				m_CompleteCallback();
			}

			// Destruction is delayed 0.05 seconds after the callback runs.
			Destroy( gameObject, 0.05f );
		}
	}
}
