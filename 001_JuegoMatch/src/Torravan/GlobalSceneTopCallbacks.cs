/*
 * Holds two global hooks, OnTransitionStarted and OnTransitionEnded, which other code assigns and
 * which StartTransition and EndTransition invoke. Each fire method checks for null first, so with
 * nothing assigned it does nothing.
 */
using System;
using UnityEngine;

namespace Torravan{
    /// <summary> シーン全体で共通するコールバックの定義 </summary>
    public static class GlobalSceneTopCallbacks
    {
        /// <summary> フェード開始のコールバック </summary>
        public static Action OnTransitionStarted = null;

        /// <summary> フェード終了のコールバック </summary>
        public static Action OnTransitionEnded;

        /// <summary> デフォルトフェードで画面遷移した場合にはここからフェード開始コールバックを発火させる </summary>
        public static void StartTransition()
        {
            if(OnTransitionStarted != null){
                // Assigning with = replaces earlier handlers, while += keeps several and calls
                // them in order.
                OnTransitionStarted();
            }
        }

        /// <summary> デフォルトフェードで画面遷移した場合にはここからフェード終了コールバックを発火させる </summary>
        public static void EndTransition()
        {
            if(OnTransitionEnded != null){
                OnTransitionEnded();
            }
        }
    }
}
