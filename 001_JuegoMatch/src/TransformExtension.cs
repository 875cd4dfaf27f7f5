using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// Sets x and y of the local position; z stays.
    /// </summary>
    public static void SetLocalPosition(this Transform transform, float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }
}
