/*
 * Animates one flying light. Create instantiates the prefab under a parent through NGUITools and
 * derives the fade-in speed. Animate then places the light at the start point, turns it toward the
 * target, scales it by distance, and tweens its position and scale with iTween over m_LifeTime.
 * While the step is Animation, Update raises alpha toward 0.3, scaled by the scene's playback
 * speed. After m_LifeTime plus 0.1 seconds, divided by the playback speed, the object destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

namespace JuegoMatch.MatchSummary
{
	public class JuegoChanceGaugePlayerEffect : MonoBehaviour
	{
		// ==================
		// SerializeField
		
		[SerializeField]
		private AnimatedAlpha m_AnimatedAlpha;
		
		/// <summary>
		/// The start scale is 1 at zero distance and falls linearly to 0 at this distance.
		/// </summary>
		[SerializeField]
		private int m_MaxDistance;

		[SerializeField]
		[Range(0f, 0.5f)]
		private float m_LifeTime;
		
		/// <summary>
		/// Seconds to fade in fully. Init turns this into m_AlphaSpeed = 1 / m_AlphaTime, so 0.2
		/// gives 5 alpha per second and reaches the 0.3 cap in 0.06 seconds at normal playback.
		/// </summary>
		[SerializeField]
		[Range(0f, 0.5f)]
		private float m_AlphaTime;
		
		// ===============
		// Field
		
		private float m_AlphaSpeed;
		/// <summary>
		/// Stays Init until Animate runs, so Update leaves alpha untouched before then.
		/// </summary>
		private Step m_Step;
		
		private enum Step
		{
			Init = 0,
			Animation = 1,
		}
		
		// ====================
		// Method
		
		public static JuegoChanceGaugePlayerEffect Create(GameObject parent, GameObject prefab)
		{
			GameObject go = NGUITools.AddChild(parent, prefab);
			JuegoChanceGaugePlayerEffect instance = go.GetComponent<JuegoChanceGaugePlayerEffect>();
			instance.Init();
			
			return instance;
		}
		
		private void Init()
		{
			m_AlphaSpeed = 1f / m_AlphaTime;
		}
		
		/// <summary>
		/// Unity editor callback that fills m_AnimatedAlpha from the same object.
		/// </summary>
		private void Reset()
		{
			Transform transform = this.transform;
			m_AnimatedAlpha = transform.GetComponent<AnimatedAlpha>();
		}

		/// <summary>
		/// Angle of the from-to direction in degrees, measured from +x. Animate subtracts 90 so the
		/// sprite's up axis points at the target; for example, straight up gives 90, which becomes
		/// a rotation of 0.
		/// </summary>
		protected float CalcAngle(Vector3 from, Vector3 to)
		{
			float angle = Mathf.Atan2( to.y -from.y, to.x - from.x);
			return (angle*Mathf.Rad2Deg);
		}
		
		public void Animate(Vector3 from, Vector3 to)
		{
			m_Step = Step.Animation;
			m_AnimatedAlpha.alpha = 0f;
			
			transform.localPosition = from;
			transform.localEulerAngles = new Vector3(0f, 0f, CalcAngle(from, to) - 90f);
			
			float distance = Vector3.Distance(to, from);
			// Example: m_MaxDistance 1000 and a distance of 250 give a scale of 0.75.
			transform.localScale = Vector3.one * ((m_MaxDistance - distance) / m_MaxDistance);
			
			iTween.MoveTo(gameObject, iTween.Hash(
				"position", to,
				"delay", 0,
				"time", m_LifeTime,
				"islocal", true,
				"easeType", iTween.EaseType.easeInCirc
				));
			
			iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", new Vector3(0.1f, 0.2f, 0f),
				"delay", 0,
				"time", m_LifeTime,
				"easeType", iTween.EaseType.linear
				));
			
			// StartCoroutine needs an active object, so an inactive effect is destroyed at once
			// instead.
			if (gameObject.activeInHierarchy)
				StartCoroutine(WaitForHide(m_LifeTime + 0.1f));
			else
				OnFinishedAnimation();
		}
		
		private IEnumerator WaitForHide(float time)
		{
			float playBackSpeed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
			// Dividing by the playback speed shortens the wait when playback is faster: 0.6
			// seconds at speed 2 becomes 0.3.
			yield return new WaitForSeconds(time / playBackSpeed);
			OnFinishedAnimation();
		}
		
		private void Update()
		{
			switch (m_Step)
			{
			case Step.Init:
				break;
			case Step.Animation:
				UpdateAlpha();
				break;
			}
		}
		
		private void UpdateAlpha()
		{
			// Alpha stops at 0.3 rather than 1.
			if (m_AnimatedAlpha.alpha < 0.3f)
			{
				float playBackSpeed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
				float alpha = m_AnimatedAlpha.alpha + Time.deltaTime * m_AlphaSpeed * playBackSpeed;
				
				if (0.3f < alpha)
					alpha = 0.3f;
				
				m_AnimatedAlpha.alpha = alpha;
			}
		}
		
		private void OnFinishedAnimation()
		{
			Torravan.GameObjectHelper.SafeDestroy(gameObject);
		}
	}
}
