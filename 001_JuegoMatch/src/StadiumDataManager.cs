using JuegoMatch;
using Torravan;
using UnityEngine;

/// <summary>
/// Answers questions about the loaded stadium from its StadiumData markers. The away half lies at
/// positive x and the home half at negative x (as FrameEventManager counts goals).
/// </summary>
public class StadiumDataManager : SingletonMono<StadiumDataManager>
{
    public static StadiumDataManager Create(GameObject go)
    {
        return go.AddComponent<StadiumDataManager>();
    }

    static bool IsOnSide(Vector3 position, MatchDef.Side side)
    {
        return side == MatchDef.Side.Away ? position.x >= 0f : position.x <= 0f;
    }

    /// <summary>
    /// Position of that kind of point on that side's half; Vector3.zero when the stadium has none.
    /// </summary>
    public Vector3 GetPoint(MatchDef.Side side, JuegoMatch.StadiumData.PointType pointType)
    {
        foreach (JuegoMatch.StadiumData data in FindObjectsOfType<JuegoMatch.StadiumData>())
        {
            if (data.dataType == JuegoMatch.StadiumData.DataType.Point && data.pointType == pointType && IsOnSide(data.transform.position, side))
            {
                return data.transform.position;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// True while the ball is inside the goal area (behind the goal line) of that side.
    /// </summary>
    public bool IsInGoal(MatchDef.Side side)
    {
        if (!JuegoSceneManager.instance.IsExistBall())
        {
            return false;
        }
        Vector3 ball = JuegoSceneManager.instance.GetBall().transform.position;
        foreach (JuegoMatch.StadiumData data in FindObjectsOfType<JuegoMatch.StadiumData>())
        {
            if (data.dataType == JuegoMatch.StadiumData.DataType.Area && data.areaType == JuegoMatch.StadiumData.AreaType.InGoalArea
                && data.boxCollider != null && IsOnSide(data.transform.position, side) && data.boxCollider.bounds.Contains(ball))
            {
                return true;
            }
        }
        return false;
    }
}
