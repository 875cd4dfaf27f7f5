/*
 * Holds match time as a period plus a fractional second count. Minutes and Seconds are refreshed
 * from whole seconds. For the second half, the count is stored relative to its start.
 */
namespace JuegoMatch
{
	/// <summary>
	/// 試合時間.
	/// </summary>
	public struct MatchTime
	{
		public MatchDef.MatchPeriod MatchPeriod;
		public int TotalSeconds {
			get {
				return (int)this.preciseTotalSeconds;
			}
			set {
				// Example: 150 gives Minutes 2 and Seconds 30. The getter reads the fractional
				// field instead.
				this.Minutes = value / 60;
				this.Seconds = value - (this.Minutes * 60);
			}
		}
		public int Minutes { get; private set; }
		public int Seconds { get; private set; }

		// 試合時間は小数点で加算され、整数で表示される
		private float preciseTotalSeconds;
		
		public void SetTotalSecond (MatchDef.MatchPeriod period, int totalSeconds)
		{
			this.MatchPeriod = period;

			// 後半は前半の時間を差し引いた秒数を内部計算の基準に使用する
			if ( period == MatchDef.MatchPeriod.SecondHalf )
			{
				// Example: 3000 in the second half is stored as 300, shown as 5:00.
				totalSeconds -= 2700;
			}

			this.preciseTotalSeconds = totalSeconds;
			this.TotalSeconds = totalSeconds;
		}

		public void AddTotalSecond (float seconds)
		{
			this.preciseTotalSeconds += seconds;
			// Fractions accumulate. For example, 10.0 plus 0.7 reads as 10 until the total reaches
			// 11.0.
			this.TotalSeconds = (int)this.preciseTotalSeconds;
		}

		/// <summary>
		/// 今はロスタイムか？
		/// </summary>
		/// <returns></returns>
		public bool IsAdditionalTime ()
		{
			return MatchPeriod == MatchDef.MatchPeriod.FirstHalf ?
				(2700 < this.TotalSeconds) :
				(2700 < this.TotalSeconds);
		}
	}
}
