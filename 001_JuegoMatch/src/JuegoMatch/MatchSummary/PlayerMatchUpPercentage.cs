/*
 * Shows a match-up rate as the integer followed by a percent sign on this object's UILabel. For
 * example, 75 becomes "75%".
 */
using UnityEngine;

namespace JuegoMatch.MatchSummary
{
    public class PlayerMatchUpPercentage : MonoBehaviour
    {
        private UILabel m_Label;

        public static PlayerMatchUpPercentage Create(GameObject go)
        {
            PlayerMatchUpPercentage percentage = go.GetComponent<PlayerMatchUpPercentage>();
            percentage.Init();
            return percentage;
        }

        private void Init()
        {
            m_Label = GetComponent<UILabel>();
        }

        public void SetRate(int rate)
        {
            this.SetText(rate);
        }

        private void SetText(int rate)
        {
            m_Label.text = rate.ToString() + "%";
        }
    }
}
