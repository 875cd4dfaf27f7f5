/*
 * Shows the stats page of the match result: a ball possession gauge and a scrollable table of
 * goals grouped by half, with a footer whose next button ends the page. Init builds everything
 * from the match report and leaves the component disabled. Show later either reveals the footer
 * or, when neither possession nor goal data existed, completes at once. OnComplete disables the
 * component and runs the callback given to Show, so Init must run before Show.
 */
using FOX3api;
using Torravan;

using UnityEngine;
using System.Collections.Generic;

namespace MatchResult
{
  public class MatchResultGridStats : MonoBehaviour
  {
    [SerializeField] StatsBallPossessionGauge m_StatsBallPossessionGauge;
    [SerializeField] UIScrollView             m_ScrollView;
    [SerializeField] UITable                  m_Table;

    private WidgetCommonFooter                m_WidgetCommonFooter;
    private System.Action                     m_OnCompleteCallback;
    /// <summary>
    /// Either builder sets this when its data is present; false means Show skips straight to
    /// completion.
    /// </summary>
    private bool willBeShown;

    public UIScrollView ScrollView { get { return m_ScrollView; } }

    void Reset()
    {
      Transform trans        = transform;

      Transform gauge        = transform.FindChild("Gauge");
      m_StatsBallPossessionGauge = gauge.FindChild("StaticGauge").GetComponent<StatsBallPossessionGauge>();

      Transform goals        = transform.FindChild("Goals");
      m_ScrollView           = goals.FindChild("Scroll View").GetComponent<UIScrollView>();
      m_Table                = m_ScrollView.transform.FindChild("Table").GetComponent<UITable>();
    }

    public void Init(EndComMatchOutDto dto, string userName, string opponentName)
    {
      WidgetCommonScrollView.AdjustMovement(m_ScrollView);
      InitBallPossessionGauge(dto.matchReport.ballPossessionTurns, userName, opponentName);
      InitGoalStats(dto.matchReport.goalStats, dto.matchReport.opponentScorers);
      // The footer is created hidden here and only activated by Show.
      InitFooter(this.gameObject);

      // コンポーネントを無効にして、Updateを動かさない
      this.enabled = false;
    }

    private void InitBallPossessionGauge(JsonPair<int, int> ballPossessionTurns, string userName, string opponentName)
    {
      // A null pair leaves the gauge untouched and does not mark the page as worth showing.
      if(ballPossessionTurns != null)
      {
        willBeShown = true;
        m_StatsBallPossessionGauge.Init(userName, opponentName, ballPossessionTurns.left, ballPossessionTurns.right);
      }
    }

    private void InitGoalStats(Dictionary<Period, Dictionary<int, JsonPair<GoalSide, int> >> goalStats, Dictionary<int, LightPlayer> opponentScorers)
    {
      if(goalStats != null)
      {
        willBeShown = true;

        // 前半のゴール
        AddGoalStats(goalStats, opponentScorers, Period.FIRST_HALF);

        // 後半のゴール
        AddGoalStats(goalStats, opponentScorers, Period.SECOND_HALF);

      }

      // These run even without goal data, so the table and scroll view are laid out from whatever
      // children they currently have.
      m_Table.Reposition();
      m_ScrollView.ResetPosition();
    }

    private void AddGoalStats(Dictionary<Period, Dictionary<int, JsonPair<GoalSide, int> >> goalStats, Dictionary<int, LightPlayer> opponentScorers, Period period)
    {
      if(goalStats.ContainsKey(period))
      {
        // Each half that has goals gets its title row first, then its goal rows in dictionary
        // order.
        GoalStatsTitle.Create(m_Table.gameObject, period);
        // This is a per-half list of scored times kept on the user data. When entry scoreIndex is
        // present, it replaces the time computed from the report for the goal at the same
        // position.
        var data = SingletonMono<UserData>.instance.matchScoredTime;
        int scoreIndex = 0;
        foreach (var goal in goalStats[period])
        {
          int time = goal.Key;
          GoalSide side = goal.Value.left;
          int inventoryId = goal.Value.right;

          // 試合の秒数が前半地点から開始しなおすものなので
          // 後半地点から開始するように修正
          if(period == Period.SECOND_HALF)
          {
            // A second-half goal reported at 3000 seconds becomes 300 and shows as minute 5. A
            // replacement time from the user data is applied after this step and is used as it
            // stands.
            time -= 2700; // 45 * 60
          }
          if(data != null && data.ContainsKey(period) && scoreIndex < data[period].Count)
          {
            time = data[period][scoreIndex];
          }

          ConfigPlayer player = ToConfigPlayer(side, inventoryId, opponentScorers);
          // The assert only reports the problem. An unknown player is shown with an empty name.
          DebugUtils.Assert(player != null, "Unknown player: side=" + side + ", inventoryId=" + inventoryId, DebugUtils.Hockey.SEND_ALWAYS);

          GoalStats.Create(m_Table.gameObject, side, time, player != null ? player.nameShort : string.Empty);

          scoreIndex++;
        }
      }
    }

    /// <summary>
    /// User goals look up the inventory id among the current user's players, and opponent goals
    /// look it up in opponentScorers. Either path then maps the player's id to config data, and any
    /// miss returns null.
    /// </summary>
    private ConfigPlayer ToConfigPlayer(GoalSide side, int inventoryId, Dictionary<int, LightPlayer> opponentScorers)
    {
      if(side == GoalSide.USER)
      {
        Player player = PlayerAPIUtility.GetUsersPlayer(SingletonMono<GameWork>.instance.FoxUser.players, inventoryId);
        if(player != null)
        {
          return SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
        }
      }else if(opponentScorers != null && opponentScorers.ContainsKey(inventoryId))
      {
        return SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(opponentScorers[inventoryId].id);
      }

      return null;
    }

    private void InitFooter(GameObject ui)
    {
      // 次へボタンの押下時の処理
      WidgetCommonFooter.Options footerOption = new WidgetCommonFooter.Options()
      {
        nextButtonPressed = OnNextButtonPressed,
      };
      m_WidgetCommonFooter = WidgetCommonFooter.Create(ui, footerOption);
      m_WidgetCommonFooter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Always true, because building finishes synchronously inside Init.
    /// </summary>
    public bool IsFinishedInit()
    {
      return true;
    }

    public void Show(System.Action callback)
    {
      m_OnCompleteCallback = callback;

      if(willBeShown)
      {
        this.enabled = true;
        m_WidgetCommonFooter.gameObject.SetActive(true);
      }
      else
      {
        OnComplete();
      }
    }

    /// <summary>
    /// 次へボタン押下時処理
    /// </summary>
    /// <param name="param">汎用引数</param>
    private void OnNextButtonPressed(object param)
    {
      // The footer is removed before the page completes.
      GameObjectHelper.SafeDestroy(m_WidgetCommonFooter.gameObject);
      OnComplete();
    }

    private void OnComplete()
    {

      // コンポーネントを無効にして、Updateを動かさない
      this.enabled = false;
      if(m_OnCompleteCallback != null) m_OnCompleteCallback();
    }
  }
}
