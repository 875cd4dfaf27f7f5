/*
 * Adds a period heading to the goal list. Create first puts a half-specific margin prefab under
 * the parent, then adds the title prefab, and Init sets the title to the localized name of that
 * half. For a period other than the two halves, no margin is added and the label keeps its prefab
 * text.
 */
using FOX3api;
using Torravan;

using UnityEngine;

namespace MatchResult
{
  // ゴールの時間、選手名に対する得点場面(前半後半)
  public class GoalStatsTitle : MonoBehaviour
  {
    [SerializeField]
    private UILabel m_Period;

    public static GoalStatsTitle Create(GameObject parent, Period period)
    {
      // The margin object is not kept; it only sits under the same parent, added ahead of the
      // title.
      switch (period)
      {
      case Period.FIRST_HALF:
        NGUITools.AddChild(parent, BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Stats/FirstHalfMargin.prefab"));
        break;

      case Period.SECOND_HALF:
        NGUITools.AddChild(parent, BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Stats/SecondHalfMargin.prefab"));
        break;
      }
      GameObject res = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Stats/GoalStateTitle.prefab");
      GameObject go = NGUITools.AddChild(parent, res);
      GoalStatsTitle go_GoalStatsTitle = go.GetComponent<GoalStatsTitle>();
      go_GoalStatsTitle.Init(period);

      return go_GoalStatsTitle;
    }

    void Reset()
    {
      Transform trans    = transform;
      m_Period = trans.FindChild("TitleText").GetComponent<UILabel>();
    }

    private void Init(Period period)
    {
      switch (period)
      {
        case Period.FIRST_HALF:
          m_Period.text = SingletonMono<LocalizationProxy>.instance.GetKey("Common.1sthalf");
          break;

        case Period.SECOND_HALF:
          m_Period.text = SingletonMono<LocalizationProxy>.instance.GetKey("Common.2ndhalf");
          break;
      }
    }
  }
}
