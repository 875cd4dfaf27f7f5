/*
 * Decides whether the guide character's navigator messages and tutorial overlays are shown at the
 * advertise step and during the match result summary. The choice depends on which tutorial stage
 * TutorialProxy reports. Every public entry point ends by running the caller's callback: it runs
 * at once when nothing is shown, or after the last message is clicked away. ShowNavigator steps
 * through a message list by recursion, moving to the next entry from MenuNavi's click callback. A
 * single static overlay is created lazily while a sequence runs. The first-tutorial path destroys
 * it at the end, and the other paths leave it for HideOverlay.
 */
using System.Collections;
using System.Collections.Generic;

using FOX3api;
using Torravan;

using Menu;

using UnityEngine;

namespace JuegoMatch
{
    /// <summary>
    /// マッチ中のチュートリアルを管理するクラス
    /// </summary>
    public class MatchTutorialManager
    {
        /// <summary>
        /// WidgetTutorialOverlay
        /// </summary>
        static WidgetTutorialOverlay overlay = null;

        /// <summary>
        /// 初回チュートリアル中かどうかを返します
        /// </summary>        
        public static bool IsInFirstTutorial()
        {
            // Gives false when no TutorialProxy instance exists, so with no proxy the match
            // behaves as if no tutorial were running.
            return SingletonMono<TutorialProxy>.instance != null && !SingletonMono<TutorialProxy>.instance.IsTutorialFinished;
        }

        /// <summary>
        /// チーム戦チュートリアル中かどうかを返します
        /// </summary>   
        public static bool IsInMatchTutorial()
        {
            // Also false when no proxy exists.
            return SingletonMono<TutorialProxy>.instance != null && SingletonMono<TutorialProxy>.instance.IsInMatchLeagueTutorial;
        }

        /// <summary>
        /// マッチ中の交代チュートリアルが完了しているかどうかを返します
        /// </summary>   
        public static bool IsMatchSubstitutionTutorialFinished()
        {
            // Gives false with no proxy. CheckNavigatorOnSummary then treats the substitution
            // tutorial as unfinished.
            return SingletonMono<TutorialProxy>.instance != null && SingletonMono<TutorialProxy>.instance.IsMatchSubstitutionTutorialFinished;
        }

        /// <summary>
        /// タイムアウトボタンが見せて良いかどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsVisibleTimeoutButton()
        {
            // The timeout button is hidden only during the first tutorial.
            return !IsInFirstTutorial();
        }

        /// <summary>
        /// Navigatorを連続して表示します
        /// </summary>        
        /// <param name="lists">表示対象のListまたは配列</param>
        /// <param name="oneByOneCallback">個別callback</param>
        /// <param name="completeCallback">全て終えた時のcallback</param>
        /// <param name="index">実行中のindex</param>
        static void ShowNavigator(ICollection lists, System.Action<int> oneByOneCallback, System.Action completeCallback, int index = 0)
        {
            // Shows entry index and waits. Only the click callback below moves index on, so for a
            // list of 3 the chain is 0, click, 1, click, 2, click, then completeCallback. An empty
            // list runs completeCallback at once.
            if (index < lists.Count)
            {
                MenuNavi naviMenu = MenuNavi.instance;
                naviMenu.depth = 76;
                // The callback is replaced at every step with one that captures index + 1, so each
                // click advances by exactly one entry.
                naviMenu.SetOnClickCommentCallback(() =>
                {
                    naviMenu.Close();
                    naviMenu.SetCharaVisible(false);

                    // 先に次へ進めてしまうことでMenuNaviがOpenしていないのに下側メッセージ領域によりをメニューが覆えなくてバグなる対策
                    ShowNavigator(lists, oneByOneCallback, completeCallback, index + 1);
                });

                naviMenu.SetCharaVisible(true);
                naviMenu.Open();
                // Called after Open so the caller can fill in this entry's content. This call has
                // no null check, and both wrappers below always pass a lambda.
                oneByOneCallback(index);
            }
            else
            {
                // completeCallback is optional.
                if (completeCallback != null)
                {
                    completeCallback();
                }
            }
        }

        /// <summary>
        /// ConfigNavigatorDetailから取得したNavigator表示を連続して表示します
        /// </summary>        
        /// <param name="navigatorDetails">ConfigNavigatorDetailのリスト</param>
        /// <param name="oneByOneCallback">個別callback</param>
        /// <param name="completeCallback">全て終えた時のcallback</param>
        static void ShowNavigatorByNavigatorDetails(List<ConfigNavigatorDetail> navigatorDetails, System.Action<ConfigNavigatorDetail> oneByOneCallback = null, System.Action completeCallback = null)
        {
            ShowNavigator(navigatorDetails,
                (index) =>
                {
                    // Loads the navigator content for this detail id before passing the detail to
                    // the caller's optional per-entry callback.
                    ConfigNavigatorDetail navigatorDetail = navigatorDetails[index];
                    MenuNavi.instance.UpdateFromMatchSummary(navigatorDetail.id);

                    if (oneByOneCallback != null)
                    {
                        oneByOneCallback(navigatorDetail);
                    }
                },
                completeCallback
            );
        }

        /// <summary>
        /// Conditionから取得したNavigator表示を連続して表示します
        /// </summary>        
        /// <param name="conditionKeys">Conditionのリスト</param>
        /// <param name="completeCallback">終わった時に呼ばれるcallback</param>
        static void ShowNavigatorByConditionKeys(List<string> conditionKeys, System.Action completeCallback = null)
        {
            // Each step loads the message for one condition key, in list order.
            ShowNavigator(conditionKeys, (index) => MenuNavi.instance.UpdateByConditionKey(conditionKeys[index]), completeCallback);
        }

        /// <summary>
        /// マッチ広告表示前にNavi表示する場合の処理
        /// </summary>        
        /// <param name="navigatorDetailIds">表示対象のConfigNavigatorDetailのIDリスト</param>
        /// <param name="callback">Navigator表示による中断したい処理</param> 
        public static void CheckNavigatorOnAdvertise(List<int> navigatorDetailIds, System.Action callback = null)
        {
            // A null list skips the navigator and runs callback at once without touching play
            // speed. Otherwise the challenge effect is paused for the whole sequence.
            if (navigatorDetailIds != null)
            {
                ChallengeEffect.SetPlaySpeed(0, false);

                List<ConfigNavigatorDetail> navigatorDetails = SingletonMono<NaviProxy>.instance.FindConfigNavigatorDetails(navigatorDetailIds);

                // callback
                System.Action completeCallback = () =>
                {
                    // Play speed returns to the scene default only after the last message, before
                    // the caller's callback.
                    ChallengeEffect.SetPlaySpeed(JuegoSceneManager.defaultPlaySpeed, false);

                    if (callback != null)
                    {
                        callback();
                    }
                };

                // Without per-entry handling, each detail only fills the navigator text.
                ShowNavigatorByNavigatorDetails(navigatorDetails, null, completeCallback);
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }


        /// <summary>
        /// リザルト開始時にNavi表示する場合の処理
        /// </summary>        
        /// <param name="navigatorDetailIds">表示対象のConfigNavigatorDetailのIDリスト</param>
        /// <param name="completeCallback">navigator表示完了時に呼ばれるcallback</param> 
        public static void CheckNavigatorOnSummaryBegin(List<int> navigatorDetailIds, System.Action completeCallback)
        {
            // At the start of the result there is no turn data. Passing true maps the conditions
            // to value 0, and it also keeps the substitution check from running.
            CheckNavigatorOnSummary(navigatorDetailIds, null, true, completeCallback);
        }

        /// <summary>
        /// ターン開始時にNavi表示する場合の処理
        /// </summary>        
        /// <param name="navigatorDetailIds">表示対象のConfigNavigatorDetailのIDリスト</param>
        /// <param name="turnData">ターンデータ</param>
        /// <param name="completeCallback">navigator表示完了時に呼ばれるcallback</param> 
        public static void CheckNavigatorOnSummaryTurnStart(List<int> navigatorDetailIds, TurnSummary.TurnData turnData, System.Action completeCallback = null)
        {
            // With shouldTurnStart true, the stamina check below never runs, so turn start can
            // only trigger the first-tutorial navigator.
            CheckNavigatorOnSummary(navigatorDetailIds, turnData, true, completeCallback);
        }

        /// <summary>
        /// ターン終了時にNavi表示する場合の処理
        /// </summary>        
        /// <param name="navigatorDetailIds">表示対象のConfigNavigatorDetailのIDリスト</param>
        /// <param name="turnData">ターンデータ</param>
        /// <param name="completeCallback">navigator表示完了時に呼ばれるcallback</param> 
        public static void CheckNavigatorOnSummaryTurnEnd(List<int> navigatorDetailIds, TurnSummary.TurnData turnData, System.Action completeCallback = null)
        {
            // Only the turn-end call can start the substitution tutorial, because that path
            // requires shouldTurnStart to be false.
            CheckNavigatorOnSummary(navigatorDetailIds, turnData, false, completeCallback);
        }

        /// <summary>
        ///  指定のConditionとして登録されているかどうかを返します
        /// </summary>     
        /// <param name="detailId">ConfigNavigatorDetailのid</param>
        /// <param name="value">Conditionのvalues[0]の値</param>
        static bool IsMatchCondition(int detailId, long value)
        {
            // A detail counts as a match only if it has at least one condition and every condition
            // is a MatchTutorial condition with operator EQUAL and values[0] equal to value. An
            // unknown detail or condition id gives false.
            ConfigNavigatorDetail navigatorDetail = SingletonMono<NaviProxy>.instance.FindConfigNavigatorDetail(detailId);

            if (navigatorDetail == null || navigatorDetail.conditionIds == null || navigatorDetail.conditionIds.Count == 0)
            {
                return false;
            }

            foreach (int conditionId in navigatorDetail.conditionIds)
            {
                ConfigNaviCondition condition = SingletonMono<NaviProxy>.instance.FindConfigNaviCondition(conditionId);

                if (condition == null)
                {
                    return false;
                }

                if (condition.condition != ConfigNaviConditionType.ConfigNaviConditionTypeMatchTutorial
                    || condition.operatorType != ConfigNaviOperatorType.EQUAL
                    || condition.values[0] != value)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        ///  Detail Idのリストにより指定のConditionとして登録されているかどうかを返します
        /// </summary>     
        /// <param name="navigatorDetailIds">ConfigNavigatorDetailのidリスト</param>
        /// <param name="shouldTurnStart">guide.csvのStartのTrueならShouldTurnStart</param>
        static bool IsMatchConditions(List<int> navigatorDetailIds, bool shouldTurnStart)
        {
            // guide.csvのStartをConditionのcondition[0]の値に変換
            long value = shouldTurnStart ? 0 : 1;

            // Every id in the list must match; one miss rejects the whole list. An empty list
            // passes and gives true.
            for (int i = 0, iMax = navigatorDetailIds.Count; i < iMax; i++)
            {
                if (!IsMatchCondition(navigatorDetailIds[i], value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// リザルト中にNavi表示する場合の処理
        /// </summary>        
        /// <param name="navigatorDetailIds">表示対象のConfigNavigatorDetailのIDリスト</param>
        /// <param name="turnData">ターンデータ</param>
        /// <param name="shouldTurnStart">ターン中の前半の時でtrue</param>
        /// <param name="completeCallback">navigator表示完了時に呼ばれるcallback</param> 
        static void CheckNavigatorOnSummary(List<int> navigatorDetailIds, TurnSummary.TurnData turnData, bool shouldTurnStart, System.Action completeCallback = null)
        {
            // The stages are checked in order: first tutorial, then match tutorial, then the
            // unfinished substitution tutorial. Only the first branch that applies is used.
            if (IsInFirstTutorial())
            {
                // 初回チュートリアルの処理
                if (navigatorDetailIds != null && IsMatchConditions(navigatorDetailIds, shouldTurnStart))
                {
                    // 初回チュートリアルのマッチシチュエーションだったらConfigNavigatorDetailList取得して演出
                    List<ConfigNavigatorDetail> navigatorDetails = SingletonMono<NaviProxy>.instance.FindConfigNavigatorDetails(navigatorDetailIds);

                    // Returns without calling completeCallback here; ShowSummaryTutorialNavigator
                    // runs it after the last message.
                    ShowSummaryTutorialNavigator(navigatorDetails, completeCallback);

                    // ここで終了
                    return;
                }
            }
            else if (IsInMatchTutorial())
            {
                // マッチ戦チュートリアル中は表示しない
            }
            else if (!IsMatchSubstitutionTutorialFinished())
            {
                // Looks only at the player's own team at turn end. The first player with stamina
                // at or below 60 starts the tutorial: 60 triggers it, 61 does not.
                if (turnData != null && !shouldTurnStart)
                {
                    foreach (KeyValuePair<int, TurnSummary.PlayerInfo> pair in turnData.playerInfo[MatchDef.TeamSide.Player])
                    {
                        if (pair.Value.staminaPercentage <= 60)
                        {
                            // マッチタイムアウトの交代チュートリアル条件に達したら演出
                            ShowMatchSubstitutionTutorial(navigatorDetailIds, completeCallback);

                            // ここで終了
                            return;
                        }
                    }
                }
            }

            // Every path that shows nothing ends here, and completeCallback then runs at once.
            if (completeCallback != null)
            {
                completeCallback();
            }
        }

        /// <summary>
        /// 初回チュートリアルの演出表示で、ConfigNavigatorDetailからEffectTargetを照合し、特別な制御が必要な場合があれば対応する
        /// </summary>      
        /// <param name="navigatorDetails">Navigator表示したいConfigNavigatorDetailのリスト</param>
        /// <param name="completeCallback">navigator表示完了時に呼ばれるcallback</param> 
        static void ShowSummaryTutorialNavigator(List<ConfigNavigatorDetail> navigatorDetails, System.Action completeCallback)
        {
            // Both UI references are taken before the sequence starts and are used by the
            // per-entry lambda while the messages are shown.
            Transform uiRoot = JuegoMatch.MatchSummary.MatchSummaryUIManager.instance.Contents;
            UIWidget gaugeWidget = JuegoMatch.MatchSummary.JuegoChanceGaugeManager.instance.ChanceGauge.GetComponent<UIWidget>();

            // Pauses the summary for the whole sequence; the completion lambda below resumes it.
            JuegoMatch.MatchSummary.MatchSummaryManager.instance.SetPause(true, true);

            ShowNavigatorByNavigatorDetails(navigatorDetails, (ConfigNavigatorDetail	navigatorDetail) =>
            {
                ConfigNaviEffectTarget target = navigatorDetail.effectTarget;

                switch (target)
                {
                    case ConfigNaviEffectTarget.GAUGE:
                        {
                            // The overlay is shared static state, so it is created only once for
                            // each sequence until DestroyOverlay clears it.
                            if (overlay == null)
                            {
                                overlay = WidgetTutorialOverlay.GetOrCreate(uiRoot.gameObject);
                            }

                            // Clears earlier highlights so that only the gauge box is shown.
                            // Entries with other targets leave the overlay as it is.
                            overlay.HideAll();

                            WidgetTutorialOverlay.BoxOptions boxOptions = new WidgetTutorialOverlay.BoxOptions
                            {
                                boxArea = gaugeWidget,
                            };
                            overlay.ShowBox(boxOptions);

                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            },
            () =>
            {
                // The overlay is destroyed before the summary resumes, so a later GAUGE entry
                // creates a new one.
                DestroyOverlay();
                JuegoMatch.MatchSummary.MatchSummaryManager.instance.SetPause(false, true);

                if (completeCallback != null)
                {
                    completeCallback();
                }
            }
            );
        }

        /// <summary>
        /// マッチ戦チュートリアルのマッチ中の交代チュートリアルの演出表示
        /// </summary> 
        /// <param name="navigatorDetailIds">Navigator表示したいConfigNavigatorDetailのIDリスト</param>     
        /// <param name="completeCallback">navigator表示完了時に呼ばれるcallback</param> 
        static void ShowMatchSubstitutionTutorial(List<int> navigatorDetailIds, System.Action completeCallback)
        {
            // These two messages are shown in this order, whatever detail ids the caller passed.
            List<string> conditionKeys = new List<string>{
                "MatchTutorial.Navi.StaminaTrigger_1",
                "MatchTutorial.Navi.StaminaTrigger_2",
            };

            Transform uiRoot = JuegoMatch.MatchSummary.MatchSummaryUIManager.instance.Contents;
            UIWidget juegoTimeoutWidget = JuegoMatch.MatchSummary.MatchSummaryUIManager.instance.JuegoTimeout.GetComponent<UIWidget>();

            // The completion lambda below does not resume this pause or destroy the overlay. It
            // leaves the timeout widget highlighted and passes control to completeCallback.
            JuegoMatch.MatchSummary.MatchSummaryManager.instance.SetPause(true, true);

            ShowNavigatorByConditionKeys(conditionKeys, () =>
                {
                    if (overlay == null)
                    {
                        overlay = WidgetTutorialOverlay.GetOrCreate(uiRoot.gameObject);
                    }

                    // Hidden first so that any earlier box or highlight is cleared before the
                    // timeout highlight is shown.
                    overlay.HideAll();

                    WidgetTutorialOverlay.OverlayOptions overlayOptions = new WidgetTutorialOverlay.OverlayOptions
                    {
                        highlightArea = juegoTimeoutWidget,
                        scaleX = 1f,
                        scaleY = 1f,
                    };
                    overlay.ShowOverlay(overlayOptions);

                    if (completeCallback != null)
                    {
                        completeCallback();
                    }
                }
            );
        }

        /// <summary>
        /// オーバーレイを非表示にします。  
        /// </summary>
        public static void HideOverlay()
        {
            // Hides the overlay but keeps the instance, so the next sequence reuses it instead of
            // creating a new one.
            if (overlay != null)
            {
                overlay.HideAll();
            }
        }

        /// <summary>
        /// オーバーレイを解放します。  
        /// </summary>
        static void DestroyOverlay()
        {
            if (overlay != null)
            {
                GameObject.Destroy(overlay.gameObject);
                // Cleared so that the next GAUGE entry or substitution sequence creates a new
                // overlay.
                overlay = null;
            }
        }
    }
}
