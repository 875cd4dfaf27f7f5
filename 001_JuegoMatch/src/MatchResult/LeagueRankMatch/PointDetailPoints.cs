/*
 * Fills one row of the point breakdown: a category label, an optional score label and a point
 * label, where the point is score times coefficient formatted by PvpLeagueProxy.ToPointString.
 */
namespace MatchResult.LeagueRankMatch
{
	using Torravan;
	using UnityEngine;

	public class PointDetailPoints : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_Category;

		[Header( "スコア(無い場合もある)" ), SerializeField]
		private UILabel m_Score;

		[Header( "ポイント" ), SerializeField]
		private UILabel m_Point;


		void Reset()
		{
			var self = this.transform;

			this.m_Category = self.FindChild( "Category" ).GetComponent<UILabel>();

			var score = self.FindChild( "Score" );
			if( score != null ) {
				this.m_Score = score.GetComponent<UILabel>();
			}

			var pointTransform = self.FindChild( "Point" );
			if( pointTransform != null ) {
				this.m_Point = pointTransform.GetComponent<UILabel>();
			}
		}


		public void SetPoint( int point )
		{
			this.m_Point.text = PvpLeagueProxy.ToPointString( point );
		}

		/// <summary>
		/// For example, score 2 and coefficient 50 show 100.
		/// </summary>
		public void SetPoint( int score, int coeff )
		{
			this.SetPoint( score * coeff );
		}

		/// <summary>
		/// Needs m_Score; rows built without a Score child must use SetPoint instead.
		/// </summary>
		public void SetScoreAndPoint( int score, int coeff )
		{
			this.m_Score.text = score.ToString();
			this.SetPoint( score, coeff );
		}

		/// <summary>
		/// Only the category label is required; a missing score or point label is skipped.
		/// </summary>
		public void SetColor( Color color )
		{
			this.m_Category.color = color;
			if( this.m_Score != null ) {
				this.m_Score.color = color;
			}
			if( this.m_Point != null ) {
				this.m_Point.color = color;
			}
		}
	}
}
