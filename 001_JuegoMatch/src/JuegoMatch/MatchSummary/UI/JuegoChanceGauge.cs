/*
 * Builds a two-sided chance gauge. Init finds the Home and Away children and creates a slider and
 * a full effect for each. It wires the slider callbacks so that reaching full switches the shared
 * banner to that side's colours and starts that side's effect, while a move ending below max
 * clears the effect. AddPercentage animates a slider over 0.8 seconds and starts that side's
 * effect on every call, and GetRate reads a side's slider.
 */
using UnityEngine;
using System;

namespace JuegoMatch.MatchSummary.UI
{
	public class JuegoChanceGauge : MonoBehaviour
	{
		JuegoChanceGaugeSlider m_HomeSlider;
		JuegoChanceGaugeSlider m_AwaySlider;
		JuegoChanceGaugeEffect m_HomeFullEffect;
		JuegoChanceGaugeEffect m_AwayFullEffect;
		JuegoChanceFull m_ChanceFull;
		
		const float AnimationDuration = 0.8f;
		
		// ================================
		// Method
		
		public static JuegoChanceGauge Create(GameObject go)
		{
			JuegoChanceGauge instance = go.GetComponent<JuegoChanceGauge>();
			instance.Init();
			return instance;
		}
		
		private void Init()
		{
			Transform transform = this.transform;
			
			m_ChanceFull = JuegoChanceFull.Create( transform.FindChild("ChanceFull").gameObject );
			
			Transform homeTransform = transform.FindChild("Home");
			m_HomeFullEffect = JuegoChanceGaugeEffect.Create(homeTransform.gameObject);
			m_HomeSlider = JuegoChanceGaugeSlider.Create(homeTransform.gameObject);
			
			// コールバック設定
			m_HomeSlider.OnMovingFinishedCallback = new Action<bool>((isMax) =>
			{
				// A move that ends at max keeps the effect. Any other end clears it, including the
				// effect that AddPercentage just started.
				if (!isMax)
					m_HomeFullEffect.Clear();
			});
			
			m_HomeSlider.OnFullCallback = new Action(() =>
			{
				// The banner is shared, so the side that fills last sets its colours. Only Clear
				// returns the banner to normal.
				m_ChanceFull.SetEffect(JuegoChanceFull.EffectType.PlayerSide);
				m_HomeFullEffect.StartEffect();
			});
			
			
			Transform awayTransform = transform.FindChild("Away");
			m_AwayFullEffect = JuegoChanceGaugeEffect.Create(awayTransform.gameObject);
			m_AwaySlider = JuegoChanceGaugeSlider.Create(awayTransform.gameObject);
			
			// コールバック設定
			m_AwaySlider.OnMovingFinishedCallback = new Action<bool>((isMax) =>
			{
				if (!isMax)
					m_AwayFullEffect.Clear();
			});
			
			m_AwaySlider.OnFullCallback = new Action(() =>
			{
				m_ChanceFull.SetEffect(JuegoChanceFull.EffectType.OpponentSide);
				m_AwayFullEffect.StartEffect();
			});
			
			// Runs after the callbacks are wired, so the gauge starts empty with every effect
			// hidden.
			Clear();
		}
		
		public void Clear()
		{
			m_HomeSlider.Clear();
			m_AwaySlider.Clear();
			m_HomeFullEffect.Clear();
			m_AwayFullEffect.Clear();
			m_ChanceFull.Clear();
		}
		
		public int GetRate(MatchDef.TeamSide side)
		{
			switch (side)
			{
			case MatchDef.TeamSide.Player:
				return m_HomeSlider.GetRate();
				
			case MatchDef.TeamSide.Opponent:
				return m_AwaySlider.GetRate();
				
			// Sides other than Player and Opponent return -1.
			default:
				return -1;
			}
		}
		
		/// <summary>
		/// Sides other than Player and Opponent are ignored.
		/// </summary>
		public void AddPercentage(MatchDef.TeamSide side, int rate)
		{
			switch (side)
			{
			case MatchDef.TeamSide.Player:
				m_HomeSlider.AddRate(rate, AnimationDuration);
				m_HomeFullEffect.StartEffect();
				break;
				
			case MatchDef.TeamSide.Opponent:
				m_AwaySlider.AddRate(rate, AnimationDuration);
				m_AwayFullEffect.StartEffect();
				break;
			}
		}
		
		public Vector3 GetActionEffectLandingPosition()
		{ 
			// Lights from either side land just left of the home slider; the offset is in world
			// units.
			return m_HomeSlider.transform.position + new Vector3(-0.3f, 0f, 0f);
		}
	}
}
