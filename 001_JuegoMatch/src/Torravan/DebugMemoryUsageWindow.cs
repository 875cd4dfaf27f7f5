/*
 * Wraps a DebugFullScreenLogWindow in a child object of its own. Open ignores the logs it is given
 * and shows a fixed message. Closing the inner window also destroys this wrapper.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torravan
{
    public class DebugMemoryUsageWindow : MonoBehaviour
    {
        DebugFullScreenLogWindow window;

        public static DebugMemoryUsageWindow Create(GameObject parent)
        {
            var go = NGUITools.AddChild(parent);
            var self = go.AddComponent<DebugMemoryUsageWindow>();
            self.Init();

            return self;

        }

        void Init()
        {
            window = DebugFullScreenLogWindow.Create(gameObject);
        }

        public void Open(List<string> logs)
        {
            window.Open("Profiler Disabled!", () => OnClose());
        }

        // 閉じたら自身も破棄
        void OnClose()
        {
            Destroy(gameObject);
        }

    }
}
