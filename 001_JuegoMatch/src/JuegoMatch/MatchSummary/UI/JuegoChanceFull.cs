/*
 * Colours the full-gauge banner. SetEffect picks one of three serialized colour sets and shows the
 * MAX light only for the player or opponent side. Create runs Init, which applies the normal look,
 * so the banner starts grey with the light hidden. JuegoChanceGauge calls SetEffect when a side's
 * slider reports full.
 */
using UnityEngine;
using System;

namespace JuegoMatch.MatchSummary.UI
{
	public class JuegoChanceFull : MonoBehaviour
	{
		// ================================
		// Field
		
		[SerializeField]
		private UISprite m_Background;
		
		[SerializeField]
		private UILabel m_Label;
		
		[SerializeField]
		private UISprite m_MaxLight;
		
		/// <summary>
		/// Serializable so that the three colour sets can be edited in the inspector.
		/// </summary>
		[Serializable]
		private struct ColorConfig
		{
			public Color Background;
			public Color Label;
			public Color MaxLight;
		}
		
		[SerializeField]
		private ColorConfig NormalColors;
		
		[SerializeField]
		private ColorConfig PlayerColors;
		
		[SerializeField]
		private ColorConfig OpponentColors;
		
		public enum EffectType
		{
			Normal,
			PlayerSide,
			OpponentSide,
		}
		
		// ===================================
		// Method
		
		public static JuegoChanceFull Create(GameObject go)
		{
			JuegoChanceFull instance = go.GetComponent<JuegoChanceFull>();
			instance.Init();
			
			return instance;
		}
		
		private void Init()
		{
			Clear();
		}
		
		/// <summary>
		/// Unity editor callback that finds the child widgets by name and fills in default colours.
		/// At runtime the serialized values are used.
		/// </summary>
		private void Reset()
		{
			Transform transform = this.transform;
			
			m_Background = transform.FindChild("Background").GetComponent<UISprite>();
			m_Label = transform.FindChild("Label").GetComponent<UILabel>();
			m_MaxLight = transform.FindChild("MAXLight").GetComponent<UISprite>();
			
			// The normal light colour is white, but the light is hidden in this state.
			NormalColors = new ColorConfig()
			{
				Background = new Color32(65, 65, 65, 255),
				Label = new Color32(175, 175, 175, 255),
				MaxLight = Color.white,
			};
			
			PlayerColors = new ColorConfig()
			{
				Background = new Color32(116, 189, 255, 255),
				Label = new Color32(204, 247, 255, 255),
				MaxLight = new Color32(0, 38, 110, 255),
			};
			
			OpponentColors = new ColorConfig()
			{
				Background = new Color32(100, 0, 0, 255),
				Label = new Color32(255, 204, 204, 255),
				MaxLight = new Color32(255, 116, 116, 255),
			};
		}
		
		public void Clear()
		{
			SetEffect(EffectType.Normal);
		}
		
		/// <summary>
		/// A value outside the three cases leaves visibility and colours unchanged.
		/// </summary>
		public void SetEffect(EffectType type)
		{
			switch(type)
			{
			case EffectType.Normal:
				m_MaxLight.gameObject.SetActive(false);
				SetColors(NormalColors);
				break;
				
			case EffectType.PlayerSide:
				m_MaxLight.gameObject.SetActive(true);
				SetColors(PlayerColors);
				break;
				
			case EffectType.OpponentSide:
				m_MaxLight.gameObject.SetActive(true);
				SetColors(OpponentColors);
				break;
			}
		}
		
		/// <summary>
		/// Colours are set even on a hidden light, so the light already has the right colour when
		/// it is shown.
		/// </summary>
		private void SetColors(ColorConfig colorConfig)
		{
			m_Background.color = colorConfig.Background;
			m_Label.color = colorConfig.Label;
			m_MaxLight.color = colorConfig.MaxLight;
		}
	}
}
