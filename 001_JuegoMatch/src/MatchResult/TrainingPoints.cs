/*
 * Shows the training points from a match. Create stores the value and hides the object. Animate
 * then counts from 0 to the value over 0.5 seconds, or SkipAnimation writes it directly with a
 * sign.
 */
using UnityEngine;

namespace MatchResult
{
  public class TrainingPoints : MonoBehaviour
  {
    private const float     DurationTime   = 0.5f;
    [SerializeField] UILabel m_TrainingPoints;
    private int              m_Points;

    public bool              IsFinished { get; private set; }

    public static TrainingPoints Create(GameObject go, int points)
    {
      TrainingPoints gamePoints = go.GetComponent<TrainingPoints>();
      gamePoints.Init(points);

      return gamePoints;
    }

    private void Init(int points)
    {
      IsFinished = false;
      m_Points = points;
      gameObject.SetActive(false);
    }

    void Reset()
    {
      Transform trans    = transform;
      m_TrainingPoints   = trans.FindChild("Label").GetComponent<UILabel>();
    }

    private void SetPoints(int point, bool animated)
    {
      gameObject.SetActive(true);
      // Only the animated path sets IsFinished, from the animation's completion callback.
      if (animated)
      {
        NumberChangingAnimation scoreChange = NumberChangingAnimation.Create(m_TrainingPoints.gameObject);
        scoreChange.UseThousands        = false;
        scoreChange.UsePlusMarkPrefix   = true;
        scoreChange.RunAnimationWithDuration(DurationTime, 0, point,
          () =>
        { IsFinished = true; });
      }
      else
      {
        // Zero counts as positive here, so 0 shows as +0.
        string pointMark = point < 0 ? "-" : "+";
        m_TrainingPoints.text = pointMark + point.ToString();
      }
    }

    public void Animate()
    {
      SetPoints(m_Points, true);
    }

    public void SkipAnimation()
    {
      SetPoints(m_Points, false);
    }
  }
}
