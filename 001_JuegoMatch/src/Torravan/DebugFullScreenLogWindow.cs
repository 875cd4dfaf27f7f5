/*
 * A full-screen, scrollable text window for debug output. Create loads the panel prefab through
 * BundleResource and adds it under the given parent. Init anchors the panel to the top UI camera,
 * finds the Table inside the Scroll View, wires the close button, and loads the label prefab used
 * for each block of text. Open hands the text to NGUILongLabel and repositions the table. Close
 * runs the stored callback and destroys the window's object.
 */
using UnityEngine;

namespace Torravan
{
    public class DebugFullScreenLogWindow : MonoBehaviour
    {
        const int DefaultFontSize = 18;

        UITable table;
        GameObject labelPrefab;
        System.Action onClosedCallback;

        public static DebugFullScreenLogWindow Create(GameObject parent)
        {
            // ウィンドウ
            {
                string path = "System/Debug/DebugFullScreenLogWindowPanel.prefab";
                var prefab = BundleResource.Load<GameObject>(path);
                var go = NGUITools.AddChild(parent, prefab);

                var self = go.AddComponent<DebugFullScreenLogWindow>();
                self.Init();

                return self;
            }
        }

        void Init()
        {

            var tf = transform;

            // アンカー最前面
            UICamera topCamera = UIManager.instance.topCamera;
            var panel = tf.GetComponent<UIPanel>();
            panel.SetAnchor(topCamera.gameObject, 0, 0, 0, 0);


            var scroll = tf.FindChild("Scroll View");

            table = scroll.transform.FindChild("Table").GetComponent<UITable>();

            // Close ボタン
            {
                var closeButton = tf.FindChild("CloseButton").gameObject;

                // The button passes a parameter, which is ignored; any press closes the window.
                closeButton.GetOrCreate<SimpleSpriteButton>((object param) =>
                {
                    Close();
                });
            }

            // 文字ラベル
            labelPrefab = BundleResource.Load<GameObject>("System/Debug/LogLabel.prefab");

        }

        public void Open(string text, System.Action onClosedCallback = null)
        {
            Open(text, DefaultFontSize, onClosedCallback);
        }

        public void Open(string text, int fontSize, System.Action onClosedCallback = null)
        {
            // Each Open replaces the stored callback, so only the most recent one runs on close.
            // Text added by earlier calls stays in the table.
            this.onClosedCallback = onClosedCallback;
            NGUILongLabel.AddLabel(table, text, labelPrefab, fontSize: fontSize);
            table.Reposition();
        }

        public void Open(string[] texts, System.Action onClosedCallback = null)
        {
            Open(texts, DefaultFontSize, onClosedCallback);
        }

        public void Open(string[] texts, int fontSize, System.Action onClosedCallback = null)
        {
            this.onClosedCallback = onClosedCallback;
            NGUILongLabel.AddLabel(table, texts, labelPrefab, fontSize: fontSize);
            table.Reposition();
        }

        /// <summary>
        /// The callback runs before Destroy, and Destroy is deferred to the end of the frame, so
        /// the callback can still reach this window.
        /// </summary>
        public void Close()
        {
            if (onClosedCallback != null)
            {
                onClosedCallback();
            }

            Destroy(gameObject);
        }
    }
}
