/*
 * Glow shown on one side of the gauge. StartEffect activates the effect root and, if present, the
 * charge light. Clear rewinds the alpha and colour tweens before hiding both. Create hides the
 * root, so nothing shows until the gauge starts it.
 */
using UnityEngine;

namespace JuegoMatch.MatchSummary.UI
{
	public class JuegoChanceGaugeEffect : MonoBehaviour
	{
		// ==============================
		// Field
		
		[SerializeField]
		private Transform m_Root;
		
		[SerializeField]
		private TweenAlpha m_TweenAlpha;
		
		[SerializeField]
		private TweenColor m_TweenColor;
		
		[SerializeField]
		private Transform m_GaugeChargeLight;

		// ================================
		// Method
		
		public static JuegoChanceGaugeEffect Create(GameObject go)
		{
			JuegoChanceGaugeEffect instance = go.GetComponent<JuegoChanceGaugeEffect>();
			instance.Init();
			
			return instance;
		}
		
		private void Init()
		{
			m_Root.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Unity editor callback that fills the references from the Gauge/Effect child and an
		/// optional GaugeChargeLight child.
		/// </summary>
		private void Reset()
		{
			Transform transform = this.transform;
			
			m_Root = transform.FindChild("Gauge/Effect");			
			m_TweenAlpha = m_Root.GetComponent<TweenAlpha>();
			m_TweenColor = m_Root.GetComponent<TweenColor>();
			
			m_GaugeChargeLight =  transform.FindChild("GaugeChargeLight");
		}
		
		public void StartEffect()
		{
			m_Root.gameObject.SetActive(true);
			
			if (m_GaugeChargeLight != null)
			{
				m_GaugeChargeLight.gameObject.SetActive(true);
			}
		}
		
		public void Clear()
		{
			// Rewinding first means the next StartEffect shows the tweens from their starting
			// values.
			m_TweenAlpha.ResetToBeginning();
			m_TweenColor.ResetToBeginning();
			m_Root.gameObject.SetActive(false);
			
			if (m_GaugeChargeLight != null)
			{
				m_GaugeChargeLight.gameObject.SetActive(false);
			}
		}
	}
}
