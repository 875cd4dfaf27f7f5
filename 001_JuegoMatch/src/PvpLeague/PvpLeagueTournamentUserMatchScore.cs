/*
 * Shows one match result slot in a tournament user row as one of three child groups: an empty
 * placeholder, a win group or a lose group. The win and lose groups each hold a goal label and a
 * penalty label. SetScore and SetNone first call ChangeState to toggle the groups, and the score
 * helpers then fill the labels of whichever group is now active. Reset wires the fields from the
 * children named Empty, Win and Lose.
 */
using UnityEngine;
using FOX3api;

namespace PvpLeague
{
	public class PvpLeagueTournamentUserMatchScore : MonoBehaviour
	{
		private enum State
		{
			None,
			Win,
			Lose,
		}


		[SerializeField, Header("未試合")]
		private Transform m_Empty;


		[SerializeField, Header("勝利時")]
		private Transform m_Win;

		[SerializeField]
		private UILabel m_WinScore;

		[SerializeField]
		private UILabel m_WinPkScore;


		[SerializeField, Header("敗戦時")]
		private Transform m_Lose;

		[SerializeField]
		private UILabel m_LoseScore;

		[SerializeField]
		private UILabel m_LosePkScore;


    	/// <summary>
    	/// インスペクタ拡張処理
    	/// </summary>
    	private void Reset()
    	{
			var t = this.transform;

			this.m_Empty = t.FindChild("Empty");

			this.m_Win = t.FindChild("Win");
			this.m_WinScore = this.m_Win.FindChild("Score").GetComponent<UILabel>();
			this.m_WinPkScore = this.m_Win.FindChild("PkScore").GetComponent<UILabel>();

			this.m_Lose = t.FindChild("Lose");
			this.m_LoseScore = this.m_Lose.FindChild("Score").GetComponent<UILabel>();
			this.m_LosePkScore = this.m_Lose.FindChild("PkScore").GetComponent<UILabel>();
		}


        public void SetNone()
        {
            ChangeState(State.None);
        }


        /// <summary>
        /// Only the winning side gets the caller's color; a losing score is always drawn in white,
        /// so winColor has no effect when isWin is false.
        /// </summary>
        public void SetScore(bool isWin, bool hasPk, int score, int pkScore, Color winColor)
        {
            if (isWin == true)
            {
                SetWinScore(hasPk, score, pkScore, winColor);
            }
            else
            {
                SetLoseScore(hasPk, score, pkScore, Color.white);
            }
        }


		private void SetWinScore(bool hasPk, int score, int pkScore, Color color)
        {
            ChangeState(State.Win);
            SetScore(m_WinScore, score, color);
            SetPkScore(hasPk, m_WinPkScore, pkScore, color);
		}

		private void SetLoseScore(bool hasPk, int score, int pkScore, Color color)
        {
            ChangeState(State.Lose);
            SetScore(m_LoseScore, score, color);
            SetPkScore(hasPk, m_LosePkScore, pkScore, color);
        }

		/// <summary>
		/// Each state turns on its own group and turns the other two off, so switching from Win to
		/// Lose or back to None never leaves two groups showing.
		/// </summary>
		private void ChangeState(State state)
		{
			var empty = false;
			var win = false;
			var lose = false;
			switch (state)
			{
                case State.None:
                    empty = true;
                    break;
                case State.Win:
                    win = true;
                    break;
                case State.Lose:
                    lose = true;
                    break;
			}

			this.m_Empty.gameObject.SetActive(empty);
			this.m_Win.gameObject.SetActive(win);
			this.m_Lose.gameObject.SetActive(lose);
		}

		private void SetScore(UILabel label, int score, Color color)
		{
			label.gameObject.SetActive(true);
			label.text = score.ToString();
			label.color = color;
		}

		/// <summary>
		/// A PK score of 4 is shown as "(4)"; without a shootout the label is hidden, so a value
		/// from an earlier call cannot linger.
		/// </summary>
		private void SetPkScore(bool hasPk, UILabel label, int pkScore, Color color)
		{
			if (hasPk == true)
			{
                label.gameObject.SetActive(true);
				label.text = "(" + pkScore.ToString() + ")";
				label.color = color;
			}
			else
			{
                label.gameObject.SetActive(false);
			}
		}
	}
}
