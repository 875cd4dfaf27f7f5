/*
 * Fills the win-streak bonus row: a localized category text and a multiplier label, or a dash when
 * there is no streak.
 */
namespace MatchResult.LeagueRankMatch
{
	using Torravan;
	using UnityEngine;

	public class PointDetailWinningStreakPoints : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_Category;

		[Header( "ポイント" ), SerializeField]
		private UILabel m_Point;


		void Reset()
		{
			var self = this.transform;

			this.m_Category = self.FindChild( "Category" ).GetComponent<UILabel>();

			var pointTransform = self.FindChild( "Point" );
			if( pointTransform != null ) {
				this.m_Point = pointTransform.GetComponent<UILabel>();
			}
		}

		public void SetRate( int count, float coeff )
		{
			// A positive count becomes the localized streak text in parentheses and is passed as
			// the argument of the StreakBonus key; zero or less passes an empty string.
			var countStr = 0 < count ? "(" + PvpLeagueProxy.ToStreakOfWinCountText( count ) + ")" : string.Empty;
			this.m_Category.text = SingletonMono<LocalizationProxy>.instance.GetKey( "MatchResult.PvP.StreakBonus", new string[] { countStr } );
			// The rate is shown with a leading x, as a multiplier.
			this.m_Point.text = "x" + PvpLeagueProxy.ToStreakOfWinsRateText( coeff );
		}

		public void SetNone()
		{
			this.m_Category.text = SingletonMono<LocalizationProxy>.instance.GetKey( "MatchResult.PvP.StreakBonus", new string[] { string.Empty } );
			this.m_Point.text = "-";
		}

		public void SetColor( Color color )
		{
			this.m_Category.color = color;
			if( this.m_Point != null ) {
				this.m_Point.color = color;
			}
		}
	}
}
