/*
 * Keeps a rolling on-screen text log for debug builds. The static AddMessage cuts each message
 * into pieces of at most 160 characters joined by newlines, appends it to a shared list capped at
 * 40 entries, and sets a dirty flag. Update on the component rebuilds the whole label text from
 * the list in a frame where the flag is set. Init must run first, because it reads the debug-build
 * flag and finds the UILabel; until then isDebug is false and AddMessage drops everything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace Torravan
{
    public class DebugConsole : SingletonMono<DebugConsole>
    {

        const int MAX_LINE_LENGTH = 160; //!< 1行の最大文字数
        const int DISP_LINE = 40;		//!< 表示する行数

        /// <summary>
        /// The list and label are static, so every caller of the static methods shares one log no
        /// matter which instance exists.
        /// </summary>
        static List<string> msgList = new List<string>();
        static UILabel consoleText = null;

        static bool isDebug = false;
        static bool isChange = false;

        //=========================================//
        //
        // 生成・初期化
        //
        public static DebugConsole Create(GameObject go)
        {
            DebugConsole inst = go.AddComponent<DebugConsole>();
            inst.Init();

            return inst;
        }

        void Init()
        {
            isDebug = UnityEngine.Debug.isDebugBuild;

            consoleText = gameObject.GetComponent<UILabel>();

            // アンカー最前面
            UICamera topCamera = UIManager.instance.topCamera;
            NGUIUtil.SetAnchor(consoleText, topCamera.transform);

            if (!isDebug)
            {
                // 表示クリア
                consoleText.text = string.Empty;
            }

            isChange = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (!isDebug) return;

            // The label is rebuilt at most once per frame, however many messages arrived since the
            // last frame.
            if (isChange)
            {
                if ((consoleText != null) && (msgList.Count > 0))
                {
                    // NGUIバグる
                    consoleText.text = null;

                    string msgConcat = string.Empty;
                    for (int i = 0; i < msgList.Count; ++i)
                    {
                        msgConcat += msgList[i] + "\n";
                    }

                    consoleText.text = msgConcat;
                }

                isChange = false;
            }

        }


        /// <summary>
        /// The label is blanked here directly because Update skips the rebuild while the list is
        /// empty, so setting isChange alone would leave the old text visible. This also works in
        /// non-debug builds.
        /// </summary>
        public static void ClearMessage()
        {
            msgList.Clear();

            if (consoleText)
            {
                consoleText.text = string.Empty;
            }

            isChange = true;
        }

        /// <summary>
        /// DebugConsole にメッセージを追加する
        /// </summary>
        public static void AddMessage(string msg)
        {
            if (!isDebug) return;

            // メッセージをいい感じの長さに改行する
            List<string> msgs = substringAtCount(msg, MAX_LINE_LENGTH);
            msg = string.Join("\n", msgs.ToArray());

            msgList.Add(msg);

            // The cap counts messages, not screen lines: a 400-character message is three lines
            // but only one entry.
            if (msgList.Count > DISP_LINE)
            {
                // テキスト数が多くなりすぎて処理がだるくなるのを防ぐために、最大値を超えたら取り除く
                msgList.RemoveAt(0);
            }

            isChange = true;
        }

        private static List<string> substringAtCount(string source, int count)
        {
            var result = new List<string>();
            // The number of pieces is rounded up: 400 characters with count 160 gives 3 pieces of
            // 160, 160 and 80. An empty message gives 0 pieces, so it joins to an empty string and
            // is still added as an entry.
            int length = (int)Math.Ceiling((double)source.Length / (double)count);

            for (int i = 0; i < length; i++)
            {
                int start = count * i;
                if (start >= source.Length) break;

                if ((start + count) > source.Length)
                {
                    result.Add(source.Substring(start));
                }
                else
                {
                    result.Add(source.Substring(start, count));
                }
            }

            return result;
        }

    }
}
