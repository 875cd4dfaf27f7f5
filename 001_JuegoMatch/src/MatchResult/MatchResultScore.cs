/*
 * Holds the home and away scores plus the penalty-kick scores of a finished match and classifies
 * the outcome from the home side's view. ToScoreResultTypeWithPk gives the detailed outcome, and
 * ToScoreResultType folds each penalty-kick outcome back onto win, draw or lose.
 */
using UnityEngine;
using Torravan;

namespace MatchResult {
	/// <summary>
	/// ファイル名	MatchResultScore.cs
	/// </summary>

	[System.Serializable]
	public class MatchResultScore {

		public enum ScoreResultType { Win, Draw, Lose,
			PkWin, PkDraw, PkLose,
		}

		[SerializeField]
		private int m_Home;
		[SerializeField]
		private int m_Away;
		[SerializeField]
		private int m_HomePkScore;
		[SerializeField]
		private int m_AwayPkScore;

		public MatchResultScore(int home, int away, int homePkScore, int awayPkScore) {
			m_Home = home;
			m_Away = away;
			m_HomePkScore = homePkScore;
			m_AwayPkScore = awayPkScore;
		}

		public int Home { 
			get{ return m_Home; } 
		}

		public int Away{ 
			get{ return m_Away; } 
		}

		public int HomePkScore {
			get { return m_HomePkScore; }
		}

		public int AwayPkScore {
			get { return m_AwayPkScore; }
		}

		public bool HasPkScore {
			// Any positive penalty-kick score counts, so a shootout recorded as 0-0 reads as no
			// shootout.
			get { return 0 < m_HomePkScore || 0 < m_AwayPkScore; }
		}

		public ScoreResultType ToScoreResultType() {
			ScoreResultType type = ToScoreResultTypeWithPk();
			switch (type) {
			case ScoreResultType.Win:
			case ScoreResultType.Draw:
			case ScoreResultType.Lose:
				return type;

			case ScoreResultType.PkWin:
				return ScoreResultType.Win;
			case ScoreResultType.PkDraw:
				return ScoreResultType.Draw;
			case ScoreResultType.PkLose:
				return ScoreResultType.Lose;

			default:
				DebugUtils.Assert(false, "Unknown result type:" + type, DebugUtils.Hockey.SEND_ALWAYS);
				return ScoreResultType.Win;
			}
		}

		public ScoreResultType ToScoreResultTypeWithPk() {
			// The regulation score decides first and penalty kicks only break a tie. A 2-1 result
			// is Win whatever the PK scores are. A 1-1 result with PK 0-0 is Draw, with PK 4-3 is
			// PkWin, and with PK 3-3 is PkDraw.
			if (m_Home < m_Away) {
				return ScoreResultType.Lose;
			} else if (m_Home == m_Away) {
				if (!HasPkScore) {
					return ScoreResultType.Draw;
				} else if (m_HomePkScore < m_AwayPkScore) {
					return ScoreResultType.PkLose;
				} else if (m_HomePkScore == m_AwayPkScore) {
					return ScoreResultType.PkDraw;
				} else {
					return ScoreResultType.PkWin;
				}
			} else {
				return ScoreResultType.Win;
			}
		}
	}
}
