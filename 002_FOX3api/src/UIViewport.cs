using UnityEngine;

/// <summary>
/// This script, when attached to a camera, will keep its viewport rectangle calculated in such a way that the specified points are always visible.
/// Attach it to the panel's camera to achieve 2D scrolling or zoom-out effect.
/// </summary>

[RequireComponent(typeof(Camera))]
[UnityEngine.ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera        sourceCamera;
    public Transform     topLeft;
    public Transform     bottomRight;
    public float         fullSize = 1f;

    Camera mCam;

    /// <summary>
    /// Falls back to Camera.main when no source camera is assigned.
    /// </summary>
    void Start ()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate ()
    {
        if (topLeft != null && bottomRight != null)
        {
            // Only topLeft's active state decides whether this camera is shown.
            if (topLeft.gameObject.activeInHierarchy)
            {
                var p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
                var p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // Screen y grows upward, so the bottom marker gives the rect's y. Example:
                // 1000x500 screen, p0 (100,400), p1 (600,100) gives rect (0.1, 0.2, 0.5, 0.6).
                var pos = new Rect(
                    p0.x / Screen.width,
                    p1.y / Screen.height,
                    (p1.x - p0.x) / Screen.width,
                    (p0.y - p1.y) / Screen.height);

                // Orthographic size follows the viewport's height fraction: height 0.6 with
                // fullSize 1 gives 0.6.
                var size = fullSize * pos.height;

                if (pos != mCam.rect) mCam.rect = pos;
                if (mCam.orthographicSize != size) mCam.orthographicSize = size;
                mCam.enabled = true;
            }
            else
            {
                mCam.enabled = false;
            }
        }
    }
}
