using UnityEngine;

/// <summary>
/// this script is used to show alert text in web view by collision
/// </summary>
public class UniWebViewCube : MonoBehaviour
{
    public UniWebDemo webViewDemo;
    private float startTime;

    // because Unity call Collision every time
    // so use bool to only show alert for the first time
    private bool firstHit = true;

    void Start()
    {
        startTime = Time.time;
    }

    /// <summary>
    /// Only an object named exactly "Target" counts. The time passed is seconds since Start.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "Target") {
            webViewDemo.ShowAlertInWebview(Time.time - startTime, firstHit);
            firstHit = false;
        }
    }
}
