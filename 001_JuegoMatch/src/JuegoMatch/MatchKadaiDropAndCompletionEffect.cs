/*
 * Plays the task icon travel effects between this object and a target transform. PlayDropAnimation
 * sends a trail from here to the target and then bursts at the target. PlayCompletionAnimation
 * bursts at the source first and then sends a trail back here. With isMatch, the target's world
 * position is used and the burst is parented to the target. Otherwise the position is projected
 * from the summary camera into the UI camera's world space and the burst sits under this object.
 */
using JuegoMatch.MatchSummary;
using System;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	public class MatchKadaiDropAndCompletionEffect : MonoBehaviour
	{
		[SerializeField] private GameObject	m_IconTrailPrefab;
		[SerializeField] private GameObject	m_IconBurstEffectPrefab;

		public static MatchKadaiDropAndCompletionEffect Create( GameObject go )
		{
			MatchKadaiDropAndCompletionEffect component = go.GetComponent<MatchKadaiDropAndCompletionEffect>();
			component.Init();
			return component;
		}
		
		private void Init()
		{
			// Kept inactive until one of the Play methods activates it.
			gameObject.SetActive( false );
		}

		private void Reset()
		{
		}

		/// <summary>
		/// Creates one trail and one burst and calls PreRender on each. The trail destroys itself
		/// at once, and the burst runs once at zero scale and maximum speed before destroying
		/// itself.
		/// </summary>
		public void PreRender()
		{
			MatchKadaiIconTrailEffect trail = MatchKadaiIconTrailEffect.Create( gameObject, m_IconTrailPrefab );
			trail.PreRender();

			MatchKadaiIconBurstEffect burstEffect = MatchKadaiIconBurstEffect.Create( gameObject, m_IconBurstEffectPrefab );
			burstEffect.PreRender();
		}
		
		public void PlayDropAnimation( Transform to, bool isMatch, Action effectCallback, Action completeCallback )
		{
			gameObject.SetActive( true );

			Vector3 destinationPosition;
			GameObject effectParent;
			if( isMatch )
			{
				destinationPosition = to.position;
				effectParent = to.gameObject;
			}
			else
			{
				// Converts through screen space: the summary camera's world position becomes a
				// screen point, then a world point on the UI camera, so the effect lines up over
				// the 3D view on the NGUI layer.
				Vector3 localPosition = NGUIUtil.WorldToScreenPoint( MatchSummaryCameraManager.instance.GetCamera(), to.position );
				destinationPosition = NGUIUtil.ScreenToWorldPoint( UIManager.instance.uiCamera.GetComponent<Camera>(), localPosition );
				// z is zeroed to put the point on the UI plane.
				destinationPosition.z = 0;
				effectParent = gameObject;
			}

			MatchKadaiIconTrailEffect trail = MatchKadaiIconTrailEffect.Create( gameObject, m_IconTrailPrefab );
			MatchKadaiIconBurstEffect burstEffect = MatchKadaiIconBurstEffect.Create( effectParent, m_IconBurstEffectPrefab );

			if( !isMatch )
			{
				// Here the burst is a child of this object, so it has to be moved explicitly; in
				// the isMatch case it stays at the target's origin as the target's child.
				burstEffect.transform.position = destinationPosition;
			}

			// The trail runs for 0.5 seconds before playback scaling. When it arrives,
			// effectCallback fires first, then the burst plays, and completeCallback runs when the
			// burst ends.
			trail.PlayAnimation( transform.position, destinationPosition, 0.5f, () =>
			{
				if( effectCallback != null )
				{
					effectCallback();
				}

				burstEffect.PlayAnimation( completeCallback );
			} );
		}

		public void PlayCompletionAnimation( Transform from, bool isMatch, Action completeCallback )
		{
			Vector3 trailStartPosition;

			gameObject.SetActive( true );

			GameObject effectParent;
			if( isMatch )
			{
				trailStartPosition = from.position;
				effectParent = from.gameObject;
			}
			else
			{
				Vector3 localPosition = NGUIUtil.WorldToScreenPoint( MatchSummaryCameraManager.instance.GetCamera(), from.position );
				trailStartPosition = NGUIUtil.ScreenToWorldPoint( UIManager.instance.uiCamera.GetComponent<Camera>(), localPosition );
				trailStartPosition.z = 0;
				effectParent = gameObject;
			}

			MatchKadaiIconBurstEffect burstEffect = MatchKadaiIconBurstEffect.Create( effectParent, m_IconBurstEffectPrefab );
			if( !isMatch )
			{
				burstEffect.transform.position = trailStartPosition;
			}

			MatchKadaiIconTrailEffect trail = MatchKadaiIconTrailEffect.Create( gameObject, m_IconTrailPrefab );
			// The order is the reverse of the drop. The trail is created now but stays inactive
			// until the burst completes, then travels from the source back to this object.
			burstEffect.PlayAnimation( () => 
			{
				trail.PlayAnimation( trailStartPosition, transform.position, 0.5f, completeCallback );
			});
		}
	}
}
