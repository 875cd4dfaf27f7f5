/*
 * Shows the home and away scores as plain integer text; Create takes the component already on the
 * given object and resets both labels to 0.
 */
using UnityEngine;

namespace JuegoMatch
{
	/// <summary>
	/// 現在のスコア
	/// </summary>
	public class MatchScore : MonoBehaviour
	{
		[SerializeField]
		UILabel	m_HomeScore;	//!< ホームスコア
		[SerializeField]
		UILabel	m_AwayScore;	//!< アウェイスコア
		
		public static MatchScore Create( GameObject go )
		{
			MatchScore obj = go.GetComponent<MatchScore>();
			obj.Init();
			return obj;
		}
		
		private void Init()
		{
			SetScore( 0, 0 );
		}

		private void Reset()
		{
			Transform self = transform;
			// Editor Reset wires the labels from the children named Home and Away.
			m_HomeScore	= self.FindChild( "Home" ).GetComponent<UILabel>();
			m_AwayScore	= self.FindChild( "Away" ).GetComponent<UILabel>();
		}

		/// <summary>
		/// スコアの設定
		/// </summary>
		/// <param name="home">ホームのスコア</param>
		/// <param name="away">アウェイのスコア</param>
		public void SetScore( int home, int away )
		{
			m_HomeScore.text	= home.ToString();
			m_AwayScore.text	= away.ToString();
		}
	}
}
