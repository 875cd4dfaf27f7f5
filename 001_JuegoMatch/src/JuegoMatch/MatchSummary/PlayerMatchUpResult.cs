/*
 * A result label that starts hidden in Init. SetResult shows it with "Success" or "Fail", coloured
 * blue for the Player side and red for every other side.
 */
using UnityEngine;

namespace JuegoMatch.MatchSummary
{
    public class PlayerMatchUpResult : MonoBehaviour
    {
        private UILabel m_Label;

        public static PlayerMatchUpResult Create(GameObject go)
        {
            PlayerMatchUpResult percentage = go.GetComponent<PlayerMatchUpResult>();
            percentage.Init();
            return percentage;
        }

        private void Init()
        {
            m_Label = GetComponent<UILabel>();
            this.gameObject.SetActive(false);
        }

        public void SetResult(MatchDef.TeamSide side, bool isSuccess)
        {
            // Activates the label on every call, so a later call simply replaces the text and
            // colour.
            this.gameObject.SetActive(true);
            m_Label.text = this.ToText(isSuccess);
            m_Label.color = this.ToColor(side);
        }

        private string ToText(bool isSuccess)
        {
            return (isSuccess) ? "Success" : "Fail";
        }

        private Color ToColor(MatchDef.TeamSide side)
        {
            return (side == MatchDef.TeamSide.Player) ?
                new Color32(0, 0, 255, 255) : new Color32(255, 0, 0, 255);
        }
    }
}
