using UnityEngine;

namespace Torravan
{
    /// <summary>
    /// Empty base type for debug menu pages.
    /// </summary>
    public class DebugMenuPageBase : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
