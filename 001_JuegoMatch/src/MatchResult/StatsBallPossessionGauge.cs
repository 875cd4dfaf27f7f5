/*
 * Shows ball possession as a share of turns. Init writes both team names and computes the user's
 * fraction of all turns. SetRate turns that fraction into two whole percentages and the gauge
 * fill. Reset wires the labels and slider by child name.
 */
using UnityEngine;

namespace MatchResult
{
  public class StatsBallPossessionGauge : MonoBehaviour
  {
    [SerializeField] 
		private UILabel    m_UserName;
    [SerializeField]
    private UILabel    m_OpponentName;
    [SerializeField]
    private UILabel    m_UserPercentage;
    [SerializeField]
    private UILabel    m_OpponentPercentage;

    [SerializeField]
    private UISlider   m_UserGauge;

    void Reset()
    {
      Transform trans    = transform;
      m_UserName         = trans.FindChild("PlayerName").GetComponent<UILabel>();
      m_OpponentName     = trans.FindChild("EnemyName").GetComponent<UILabel>();

      Transform gaugeBase= trans.FindChild("GaugeBase");
      m_UserPercentage   = gaugeBase.FindChild("PlayerNum").GetComponent<UILabel>();
      m_OpponentPercentage= gaugeBase.FindChild("EnemyNum").GetComponent<UILabel>();
      m_UserGauge 	     = gaugeBase.FindChild("PlayerGauge").GetComponent<UISlider>();
    }

    public void Init(string userName, string opponentName, int userTurnsCount, int opponentTurnsCount)
    {
      SetTeamName(userName, opponentName);

      // For example, 30 user turns and 20 opponent turns give 30/50 = 0.6.
      float userRate = (float)userTurnsCount/(userTurnsCount+opponentTurnsCount);

      SetRate(userRate);
    }

    private void SetTeamName(string userName, string opponentName)
    {
      m_UserName.text = userName;
      m_OpponentName.text = opponentName;
    }

    private void SetRate(float userRate)
    {
      int userRatePercentage = Mathf.RoundToInt(userRate*100);
      // The opponent figure is derived from the rounded user figure, so the two always add up to
      // 100; for example, 0.333 gives 33 and 67.
      int opponentRate = 100 - userRatePercentage;

      m_UserPercentage.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Header.ExpValue",
                                                                                         userRatePercentage.ToString());
      m_OpponentPercentage.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Header.ExpValue",
                                                                                             opponentRate.ToString());

      // The slider takes the unrounded fraction, not the rounded percentage.
      m_UserGauge.value = userRate;
    }

  }
}
