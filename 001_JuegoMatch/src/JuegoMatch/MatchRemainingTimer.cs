/*
 * Displays the match clock and advances it frame by frame. SetTime stores the elapsed time, sets
 * the period label, redraws minutes and seconds, and decides whether Update advances the clock.
 * ContinueTime and StopTime only flip that flag. While the clock runs, Update adds delta time
 * scaled by the scene playback speed and redraws the labels only when the whole-second count
 * changes. The labels take the additional-time colors whenever the time reports additional time.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// 試合残り時間
	/// </summary>
	public class MatchRemainingTimer : SingletonMono<MatchRemainingTimer>
	{
		private enum Step
		{
			Init,
			Update,
		};

		[SerializeField]
		UILabel	m_Period;			//!< 試合区間
		[SerializeField]
		UILabel	m_Minutes;			//!< 分
		[SerializeField]
		UILabel	m_Colon;			//!< コロン
		[SerializeField]
		UILabel	m_Seconds;			//!< 秒
		[SerializeField]
		private ColorSettings m_NormalColor;
		[SerializeField]
		private ColorSettings m_AdditionalTimeColor;

		private MatchTime m_Time;
		/// <summary>
		/// Init means stopped and Update means running.
		/// </summary>
		private Step m_Step = Step.Init;

		/// <summary>
		/// Top and bottom gradient colors applied to the minute, colon and second labels.
		/// </summary>
		[System.Serializable]
		private struct ColorSettings
		{
			public Color GradientTop;
			public Color GradientBottom;
		};

		public static MatchRemainingTimer Create( GameObject go )
		{
			MatchRemainingTimer obj = go.GetComponent<MatchRemainingTimer>();
			obj.Init();
			return obj;
		}
		
		private void Init()
		{
		}

		/// <summary>
		/// Editor Reset wires the labels from Period and from Time/Minutes, Colon and Seconds, and
		/// sets the default colors: white to gray normally, red to gray in additional time.
		/// </summary>
		private void Reset()
		{
			Transform self = transform;
			m_Period	= self.FindChild( "Period" ).GetComponent<UILabel>();
			Transform t = self.FindChild( "Time" );
			m_Minutes	= t.FindChild( "Minutes" ).GetComponent<UILabel>();
			m_Colon		= t.FindChild( "Colon" ).GetComponent<UILabel>();
			m_Seconds	= t.FindChild( "Seconds" ).GetComponent<UILabel>();
			m_NormalColor.GradientTop = new Color32(255, 255, 255, 255);
			m_NormalColor.GradientBottom = new Color32(179, 179, 179, 255);
			m_AdditionalTimeColor.GradientTop = new Color32(255, 0, 0, 255);
			m_AdditionalTimeColor.GradientBottom = new Color32(179, 179, 179, 255);
		}

		/// <summary>
		/// 試合開始からの時間を取得
		/// </summary>
		public MatchTime GetTime()
		{
			return m_Time;
		}

		/// <summary>
		/// 残り時間の設定
		/// </summary>
		/// <param name="period">試合区間</param>
		/// <param name="time">試合開始からの時間</param>
		public void SetTime( MatchDef.MatchPeriod period, MatchTime time, bool willUpdate )
		{
			m_Time = time;
			// Update reads only this flag and m_Time; the labels are redrawn here immediately.
			m_Step = willUpdate ? Step.Update : Step.Init;
			SetPeriod( period );
			SetRemainingTime( time );
		}

		/// <summary>
		/// 試合残り時間のセット(残り時間の更新を再開)
		/// </summary>
		public void ContinueTime()
		{
			m_Step = Step.Update;
		}

		/// <summary>
		/// 試合残り時間のセット(残り時間の更新を停止)
		/// </summary>
		/// <remarks>ベンチや行動結果の演出などに使用する</remarks>
		public void StopTime()
		{
			m_Step = Step.Init;
		}

		private void SetPeriod( MatchDef.MatchPeriod period )
		{
			m_Period.text = MatchDef.ToPeriodString( period );
		}

		private ColorSettings SelectColor(MatchTime time)
		{
			// Whether the time counts as additional time is decided by MatchTime itself.
			return time.IsAdditionalTime() ? m_AdditionalTimeColor : m_NormalColor;
		}

		private void SetRemainingTime( MatchTime time )
		{
			ColorSettings color = SelectColor(time);

			// D2 pads to at least two digits: 5 shows as 05, while 100 or more keeps all its
			// digits.
			m_Minutes.text = time.Minutes.ToString( "D2" );
			m_Minutes.gradientTop = color.GradientTop;
			m_Minutes.gradientBottom = color.GradientBottom;
			m_Colon.gradientTop = color.GradientTop;
			m_Colon.gradientBottom = color.GradientBottom;
			m_Seconds.text = time.Seconds.ToString( "D2" );
			m_Seconds.gradientTop = color.GradientTop;
			m_Seconds.gradientBottom = color.GradientBottom;
		}

		/// <summary>
		/// 試合残り時間を更新
		/// </summary>
		private void Update()
		{
			if( m_Step == Step.Update )
			{
				int oldTotalSeconds = m_Time.TotalSeconds;
				float playbackSpeed = JuegoSceneManager.instance.speedPlayback;
				// For example, at playback speed 2 and a 0.016 second frame, 0.032 seconds are
				// added.
				m_Time.AddTotalSecond( Time.deltaTime * playbackSpeed );
				int totalSeconds = m_Time.TotalSeconds;
				// Skips the label and gradient writes on frames where the whole second has not
				// changed; at speed 1 this redraws about once per second.
				if( oldTotalSeconds != totalSeconds )
				{
					SetRemainingTime( m_Time );
				}
			}
		}
	}
}
