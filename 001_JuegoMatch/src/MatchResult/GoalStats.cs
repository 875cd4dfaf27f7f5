/*
 * Builds one goal row for the match result list. Create picks a prefab by which side scored,
 * instantiates it under the given parent, and fills it through Init with a minute label and the
 * scorer's name. Reset wires the two labels from the prefab's child objects by name.
 */
using FOX3api;
using Torravan;

using UnityEngine;

namespace MatchResult
{
  public class GoalStats : MonoBehaviour
  {
    [SerializeField]
    private UILabel m_Time;

    [SerializeField]
    private UILabel m_PlayerName;

    void Reset()
    {
      Transform trans    = transform;
      m_Time = trans.FindChild("Time").GetComponent<UILabel>();
      m_PlayerName = trans.FindChild("TitleText").GetComponent<UILabel>();
    }

    /// <summary>
    /// Any side other than USER or OPPONENT leaves resourceName null, so the assert reports it and
    /// the caller gets null, with nothing added to parent.
    /// </summary>
    public static GoalStats Create(GameObject parent, GoalSide side, int seconds, string playerName)
    {
      string resourceName = null;
      switch (side)
      {
      case GoalSide.USER:
        resourceName = "Init/Prefabs/SceneUI/SceneMatchResult/Stats/GoalState01.prefab";
        break;

      case GoalSide.OPPONENT:
        resourceName = "Init/Prefabs/SceneUI/SceneMatchResult/Stats/GoalState02.prefab";
        break;
      }

      if (resourceName == null)
      {
        DebugUtils.Assert(false, "Unknown side: side=" + side, DebugUtils.Hockey.SEND_ALWAYS);
        return null;
      }

      GameObject res = BundleResource.Load<GameObject>(resourceName);
      GameObject go = NGUITools.AddChild(parent, res);
      GoalStats go_GoalStats = go.GetComponent<GoalStats>();
      go_GoalStats.Init(seconds, playerName);

      return go_GoalStats;
    }

    private void Init(int seconds, string playerName)
    {
      SetTime(seconds);
      SetName(playerName);
    }

    private void SetTime(int seconds)
    {
      // Seconds are truncated to whole minutes, so 125 seconds gives 2.08 and shows 2.
      int min = (int)(seconds / 60f);

      m_Time.text = string.Format(SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.Minutes"), min.ToString());
    }

    private void SetName(string name)
    {
      m_PlayerName.text = name;
    }
  }
}
