/*
 * Button that cycles the match playback speed through the indices of MatchProxy.MatchPlaySpeeds.
 * Create wires the click handler and draws the starting state; each click advances the index,
 * wraps back to 0 past the last speed, redraws and passes the new index to the caller's callback.
 * Redrawing picks a sprite name from the speed value, a color from m_Colors and an arrow indicator
 * by index, so each array has to hold an entry for every speed index.
 */
using System;
using UnityEngine;
using Torravan;

namespace JuegoMatch.UI
{
	public class MatchSpeedPlaybackButton : MonoBehaviour
	{
		private const string SpeedSpriteNamePrefix = "MatchSummary_Speedx";

		[SerializeField]
		private UISprite	m_PlayIcon;
		[SerializeField]
		private UISprite	m_SpeedXIcon;
		[SerializeField]
		private UISprite	m_SpeedCoefficient;
		[SerializeField]
		private UISprite[]	m_IndicatorHyphens;
		[SerializeField]
		private UISprite[]	m_IndicatorArrows;
		[SerializeField]
		private Color[]		m_Colors;

		/// <summary>
		/// Must be a valid index into MatchProxy.MatchPlaySpeeds, m_Colors and both indicator
		/// arrays, because SetStatus reads all of them with it.
		/// </summary>
		private int m_SpeedIndex;

		private Action<int> m_ClickedCallback;

		/// <summary>
		/// GameObjectから生成
		/// </summary>
		public static MatchSpeedPlaybackButton Create( GameObject go , int speedIndex , Action<int> clickCallback )
		{
			var script = go.GetComponent<MatchSpeedPlaybackButton>();
			script.Init( speedIndex , clickCallback );
			return script;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init( int speedIndex, Action<int> clickCallback )
		{
			m_SpeedIndex = speedIndex;
			m_ClickedCallback = clickCallback;
			// Registers OnClick as the click handler; the speed index given to Create is drawn
			// right away.
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(gameObject, OnClick, null);
			SetStatus( speedIndex );
		}

        // デザインの都合上コードからも取れる情報を念のためスクリプトから探しておく
        private void Reset()
		{
			var parent	= this.transform;

			m_PlayIcon		= parent.FindChild( "IconPlay" ).GetComponent<UISprite>();
			m_SpeedXIcon	= parent.FindChild( "Speedx" ).GetComponent<UISprite>();
			m_SpeedCoefficient = parent.FindChild( "SpeedCoefficient" ).GetComponent<UISprite>();

			var indicator	= parent.FindChild( "Indicator" );
			
			var hyphens		= indicator.FindChild( "Hyphens" );
			m_IndicatorHyphens = new UISprite[ hyphens.childCount ];
			for ( int hyphen_index = 0; hyphen_index < hyphens.childCount; ++hyphen_index )
			{
				m_IndicatorHyphens[ hyphen_index ] = hyphens.FindChild( "SpeedIcon01_" + ( hyphen_index + 1 ) ).GetComponent<UISprite>();
			}
			
			var arrows		= indicator.FindChild( "Arrows" );
			m_IndicatorArrows = new UISprite[ arrows.childCount ];
			for ( int arrow_index = 0; arrow_index < arrows.childCount; ++arrow_index )
			{
				m_IndicatorArrows[ arrow_index ] = arrows.FindChild( "SpeedIcon02_" + ( arrow_index + 1 ) ).GetComponent<UISprite>();
			}

			// One color per speed index; the first two speeds use white and the third uses a
			// different color.
			m_Colors = new Color[] {
				Color.white ,
				Color.white ,
				new Color32( 246 , 208 , 51 , 255 ) ,
			};
		}

		/// <summary>
		/// ボタンをクリックした
		/// </summary>
		private void OnClick( object param )
		{
			++m_SpeedIndex;
			// Wraps around: with three speeds, clicking at index 2 goes back to index 0.
			if ( MatchProxy.MatchPlaySpeeds.Length <= m_SpeedIndex )
			{
				m_SpeedIndex = 0;
			}

			this.SetStatus( m_SpeedIndex );
			// The callback receives the index, not the speed value.
			if( m_ClickedCallback != null ) { m_ClickedCallback( m_SpeedIndex ); }
		}

		/// <summary>
		/// ステータス更新
		/// </summary>
		/// <param name="speedIndex"></param>
		private void SetStatus( int speedIndex )
		{
			var speed = MatchProxy.MatchPlaySpeeds[ speedIndex ];
			// The speed is cast to int before forming the sprite name, so a speed of 2 selects
			// "MatchSummary_Speedx2".
			ModifyLabel( (int)speed );
			ModifyLabelColor( speedIndex );
			ModifyIndicators( speedIndex );
		}

		/// <summary>
		/// 再生速度ラベルの変更
		/// </summary>
		private void ModifyLabel( int speed )
		{
            m_SpeedCoefficient.spriteName = SpeedSpriteNamePrefix + speed.ToString();
		}

		/// <summary>
		/// 再生速度ラベルの色の変更
		/// </summary>
		private void ModifyLabelColor( int speedIndex )
		{
			var color	= m_Colors[ speedIndex ];
			m_PlayIcon.color			= color;
			m_SpeedXIcon.color			= color;
			m_SpeedCoefficient.color	= color;
		}

		/// <summary>
		/// 再生速度インジケーターの更新
		/// </summary>
		private void ModifyIndicators( int speedIndex )
		{
			int arrowsIndex = 0;
            // Arrows 0 through speedIndex are lit and the matching hyphens hidden, then the rest
            // flip the other way; with index 1 and three slots, arrows 0 and 1 show and only
            // hyphen 2 shows. The hyphen array needs at least as many entries as the arrow array.
            for (; arrowsIndex <= speedIndex; arrowsIndex++)
			{
				m_IndicatorArrows[ arrowsIndex ].gameObject.SetActive( true );
				m_IndicatorHyphens[ arrowsIndex ].gameObject.SetActive( false );
			}

            for (; arrowsIndex < m_IndicatorArrows.Length; arrowsIndex++)
			{
				m_IndicatorArrows[ arrowsIndex ].gameObject.SetActive( false );
				m_IndicatorHyphens[ arrowsIndex ].gameObject.SetActive( true );
			}
		}

	}
}
