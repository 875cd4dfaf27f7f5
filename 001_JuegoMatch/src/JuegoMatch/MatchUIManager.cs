/*
 * Acts as the singleton entry point for match-screen UI, and most methods forward to a widget held
 * in a private field. Each widget is created or looked up the first time its property is read and
 * then cached. Advertise, PlayerList, Kadai and MatchUpPlayersName are created under the parent of
 * the current scene UI, Footer and PlayerInformation under the scene UI itself, and the goal and
 * score animations with a null parent. Init must be called once the manager is running: it
 * pre-renders the Kadai coach, score, goal and unlock animations out of sight, then starts the
 * advertise pre-download, and IsInit turns true only when that download reports back. The
 * player-information panel and the match-up name plates are coordinated so that they are not shown
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;

namespace JuegoMatch
{
	/// <summary>
	/// Juegoの試合で出てくるUI系の処理
	/// </summary>
	public class MatchUIManager : SingletonMono<MatchUIManager>
	{
		/// <summary>
		/// These fields stay null until their property is first read. OnDestroy reads the fields
		/// directly, so teardown never creates a widget.
		/// </summary>
		private MatchAdvertise.MatchAdvertise m_Advertise;  //!< 公式広告
		private MatchPlayerList m_PlayerList;               //!< 選手一覧

        private Transform m_Playback;
        private MatchFooter m_Footer;                   //!< フッター
        private MatchKadaiCoach m_Kadai;                //!< 課題コーチ
        private MatchPlayerInformation m_PlayerInformation; //!< 選手詳細
        private MatchMatchUpPlayersName m_MatchUpPlayersName;   //!< マッチアップ選手名
        private MatchGoalAnimation m_GoalAnimation;         //!< ゴール演出アニメーション
        private MatchScoreAnimation m_ScoreAnimation;       //!< スコア演出アニメーション

        /// <summary>
        /// This is a cached lookup of a direct child named "KadaiIcons" under the scene UI.
        /// </summary>
        private Transform m_KadaiIconsRoot; //!< 課題アイコン親

        private HalftimeTelop m_HalftimeTelop;  //!< ハーフタイムテロップ

        /// <summary>
        /// すべての初期化が終わっているか
        /// </summary>
        public bool IsInit { get; private set; }

		/// <summary>
		/// 公式広告へのアクセサ。
		/// </summary>
		private MatchAdvertise.MatchAdvertise Advertise
		{
			get
			{
				// This is the lazy-creation pattern used by every accessor below. The widget is
				// built on the first read and the cached reference is returned afterwards. This
				// one is placed under the scene UI's parent, beside the scene UI rather than
				// inside it.
				if (m_Advertise == null)
				{
					m_Advertise = MatchAdvertise.MatchAdvertise.Create(
						SceneManager.instance.GetNowSceneUI().transform.parent.gameObject);
				}
				return m_Advertise;
			}
		}

		/// <summary>
		/// 選手一覧へのアクセサ。
		/// </summary>
		private MatchPlayerList PlayerList
		{
			get
			{
				if (m_PlayerList == null)
				{
					m_PlayerList = MatchPlayerList.Create(
						SceneManager.instance.GetNowSceneUI().transform.parent.gameObject);
				}
				return m_PlayerList;
			}
		}

        /// <summary>
        /// 再生オプションへのアクセサ
        /// </summary>
        private Transform Playback
        {
            get
            {
                if (m_Playback == null)
                {
                    // If no direct child named "Playback" exists, the lookup returns null. The
                    // field then stays null, so the lookup is repeated on every access.
                    m_Playback = SceneManager.instance.GetNowSceneUI().transform.FindChild("Playback");
                }
                return m_Playback;
            }
        }

        /// <summary>
        /// フッターへのアクセサ
        /// </summary>
        public MatchFooter Footer
        {
            get
            {
                if (m_Footer == null)
                {
                    //参照がなければ生成
                    m_Footer = MatchFooter.Create(SceneManager.instance.GetNowSceneUI());
                }
                return m_Footer;
            }
        }

        /// <summary>
        /// 課題コーチへのアクセサ。
        /// </summary>
        private MatchKadaiCoach Kadai
        {
            get
            {
                if (m_Kadai == null)
                {
                    m_Kadai = MatchKadaiCoach.Create(
                        SceneManager.instance.GetNowSceneUI().transform.parent.gameObject);
                }
                return m_Kadai;
            }
        }

        /// <summary>
        /// 選手詳細へのアクセサ。
        /// </summary>
        private MatchPlayerInformation PlayerInformation
        {
            get
            {
                if (m_PlayerInformation == null)
                {
                    m_PlayerInformation = MatchPlayerInformation.Create(SceneManager.instance.GetNowSceneUI());
                }
                return m_PlayerInformation;
            }
        }

        /// <summary>
        /// マッチアップ選手表示へのアクセサ。
        /// </summary>
        private MatchMatchUpPlayersName MatchUpPlayersName
        {
            get
            {
                if (m_MatchUpPlayersName == null)
                {
                    m_MatchUpPlayersName = MatchMatchUpPlayersName.Create(
                        SceneManager.instance.GetNowSceneUI().transform.parent.gameObject);
                }
                return m_MatchUpPlayersName;
            }
        }
        /// <summary>
        /// ゴール演出へのアクセサ。
        /// </summary>
        private MatchGoalAnimation GoalAnimation
        {
            get
            {
                if (m_GoalAnimation == null)
                {
                    // A null parent is passed here, so the placement is left to
                    // MatchGoalAnimation.Create.
                    m_GoalAnimation = MatchGoalAnimation.Create(null);
                }
                return m_GoalAnimation;
            }
        }
        /// <summary>
        /// スコア演出へのアクセサ。
        /// </summary>
        private MatchScoreAnimation ScoreAnimation
        {
            get
            {
                if (m_ScoreAnimation == null)
                {
                    m_ScoreAnimation = MatchScoreAnimation.Create(null);
                }
                return m_ScoreAnimation;
            }
        }

        /// <summary>
        /// 課題アイコンアクセサ
        /// </summary>
        public Transform KadaiIconsRoot
        {
            get
            {
                if (m_KadaiIconsRoot == null)
                {
                    m_KadaiIconsRoot = SceneManager.instance.GetNowSceneUI().transform.FindChild("KadaiIcons");
                }
                return m_KadaiIconsRoot;
            }
        }

        /// <summary>
        /// MatchUIManagerが動き始めたら呼び出す
        /// </summary>
        public void Init()
        {
            // Each pre-render call reads its property, so Init also creates the Kadai coach, score
            // and goal widgets. The unlock animation is created separately and is not cached. The
            // advertise pre-download is started last.
            KadaiCoachManagerPreRender();
            ShowScorePreRender();
            ShowGoalPreRender();
            ShowKadaiUnlockPreRender();
            Advertise.PreDownload(() =>
            {
                IsInit = true;
            });
        }

        /// <summary>
        /// Juegoデバッグ用のUIの表示・非表示を切り替える
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisibleJuegoDebugUI(bool visible)
        {
            GameObject sceneUI = SceneManager.instance.GetNowSceneUI();
            // This assumes the scene UI has a direct child named "PlayTime". If it does not, the
            // null lookup result makes the call throw.
            sceneUI.transform.FindChild("PlayTime").gameObject.SetActive(visible);
        }

        #region Advertise
        /// <summary>
        /// 公式広告を表示。
        /// </summary>
        public void ShowAdvertise(string homeName, string awayName, System.Action callback)
        {
            Advertise.Show(homeName, awayName, callback);
        }

        /// <summary>
        /// 公式広告を非表示。
        /// </summary>
        public void HideAdvertise()
        {
            Advertise.Hide();
        }
        #endregion
        #region PlayerList
        /// <summary>
        /// 選手一覧を表示。
        /// </summary>
        public void ShowPlayerList(
            string homeName, string awayName,
            Dictionary<MatchDef.TeamSide, Dictionary<int, MatchPlayerData>> players,
            System.Action callback)
        {
            // Both decks are fetched before anything is shown. The home list pairs the chosen deck
            // with the Player entry, and the away list pairs the opponent deck with the Opponent
            // entry. If either TeamSide key is missing from players, the dictionary indexer
            // throws.
            Deck deck = MatchProxy.instance.GetChosenDeck();
            Deck opponentDeck = MatchProxy.instance.GetOpponentDeck();

            // The lists are shown in sequence on the same widget: home first, then away from
            // home's completion callback, then a hide. The caller's callback runs only after the
            // away list finishes, and a null callback is allowed.
            PlayerList.Show(MatchDef.Side.Home, homeName, deck, players[MatchDef.TeamSide.Player], () =>
            {
                PlayerList.Show(MatchDef.Side.Away, awayName, opponentDeck, players[MatchDef.TeamSide.Opponent], () =>
                {
                    PlayerList.Hide();
                    if (callback != null) callback();
                });
            });
        }

        /// <summary>
        /// 選手一覧を非表示。
        /// </summary>
        public void HidePlayerList()
        {
            PlayerList.Hide();
        }
        #endregion

        /// <summary>
        /// 下部の再生系UIの表示を変える
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisiblePlaybackButtons(bool visible)
        {
            Playback.gameObject.SetActive(visible);
        }

        /// <summary>
        /// フッター初期化
        /// </summary>
        /// <param name="userName">ユーザーのチーム名</param>
        /// <param name="opponentName">対戦相手のチーム名</param>
        public void InitMatchFooter(string userName, string opponentName)
        {
            Footer.SetTeam(userName, opponentName);
        }

        /// <summary>
        /// フッター表示切り替え
        /// </summary>
        /// <param name="visible">可視性</param>
        public void SetVisibleFooter(bool visible, bool animated = false)
        {
            // When a MatchSummaryUIManager instance exists, its footer is toggled as well. This
            // manager's own footer is always toggled, and is created if it does not exist yet.
            if(SingletonMono<MatchSummary.MatchSummaryUIManager>.instance != null)
            {
                SingletonMono<MatchSummary.MatchSummaryUIManager>.instance.SetVisibleFooter(visible, animated);
            }
            Footer.SetVisible(visible, animated);
        }

        /// <summary>
        /// スコアを直接設定する
        /// </summary>
        /// <param name="home"></param>
        /// <param name="away"></param>
        public void SetScore(int home, int away)
        {
            Footer.SetScore(home, away);
        }

        /// <summary>
        /// 時間を取得
        /// </summary>
        public MatchTime GetTime()
        {
            return Footer.GetTime();
        }

        /// <summary>
        /// 時間を設定
        /// </summary>
        /// <param name="period">試合進行状況ステートID</param>
		/// <param name="time">時刻</param>
		public void SetTime(MatchDef.MatchPeriod period, MatchTime time, bool willUpdate = false)
        {
			Footer.SetTime(period, time, willUpdate);
		}

        /// <summary>
        /// 時間を再開
        /// </summary>
        public void ContinueTime()
        {
            Footer.ContinueTime();
        }

        /// <summary>
        /// 時間を止める
        /// </summary>
        public void StopTime()
        {
            Footer.StopTime();
        }

        /// <summary>
        /// 選手詳細を表示する
        /// </summary>
        /// <param name="side">陣営</param>
        /// <param name="targetPlayer">選手情報の対象選手</param>
        /// <param name="playerName">選手情報の対象選手の名前</param>
        /// <param name="player">表示する選手情報</param>
        /// <param name="kadaiIds">課題id</param>
        public void ShowPlayerInformation(MatchDef.Side side, GameObject targetPlayer, string playerName, Player player,
            List<int> kadaiIds, int progressKadaiId = -1)
        {
            // 選手詳細表示中はMatchUpPlayersNameを表示しない
            PlayerInformation.SetTargetPlayer(side, targetPlayer, playerName, player, kadaiIds, progressKadaiId, () =>
            {
                MatchUpPlayersName.SetVisible(true);
            });
            MatchUpPlayersName.SetVisible(false);
        }

        /// <summary>
        /// 選手詳細のオブジェクトを取得する
        /// </summary>
        public MatchPlayerInformation GetMatchPlayerInformation()
        {
            return PlayerInformation;
        }

        /// <summary>
        /// 選手詳細を閉じる
        /// </summary>
        public void HidePlayerInformation()
        {
            // Restoring the root brings back only the sections that were last active, and sections
            // with blank names remain hidden.
            PlayerInformation.Hide(null);
            MatchUpPlayersName.SetVisible(true);
        }

        /// <summary>
        /// マッチアップ選手名前表示する
        /// </summary>
        /// <param name="side">陣営</param>
        /// <param name="ballHolderPlayerName">ボール保持している選手表示名</param>
        /// <param name="defenderPlayerName">ディフェンダー選手表示名</param>
        public void ShowMatchUpPlayersName(MatchDef.Side side, string ballHolderPlayerName, string defenderPlayerName = null)
        {
            // The defender's plate uses the side opposite to the ball holder. A null defender name
            // leaves the defender section exactly as it was. The information panel is then hidden
            // so that it does not overlap the plates.
            MatchUpPlayersName.ShowBallHolderPlayer(side, ballHolderPlayerName);
            if (defenderPlayerName != null)
            {
                MatchUpPlayersName.ShowDefenderPlayer(MatchDef.GetOtherSide(side), defenderPlayerName);
            }

            PlayerInformation.Hide(null);
        }

        /// <summary>
        /// MatchUpPlayersNameのDefenderPlayerパーツを非表示にする
        /// </summary>
        public void HideMatchUpDefenderName()
        {
            // Only the defender section is turned off. The root and the holder section stay as
            // they are.
            MatchUpPlayersName.SetVisibleDefenderPlayer(false);
        }

        /// <summary>
        /// 全ての選手詳細情報を非表示にする
        /// </summary>
       public void HideAllPlayerInformation()
        {
            PlayerInformation.Hide(null);
            // Unlike HidePlayerInformation, this hides the name-plate root as well, so neither the
            // panel nor the plates remain visible.
            MatchUpPlayersName.SetVisible(false);
        }

        /// <summary>
        /// 交代中の選手を登録する
        /// </summary>
        /// <param name="players">登録選手。nullの場合は交代なしと同様</param>
        public void SetSubstitutionPlayers(Dictionary<int, int> players)
        {
            // Only the dictionary keys are forwarded, in enumeration order, and the values are
            // ignored. For example, {7:12, 9:3} sends [7, 9]. A null dictionary sends an empty
            // list, which clears the footer's substitution members.
            List<int> tmp = new List<int>();
            if (players != null)
            {
                foreach (KeyValuePair<int, int> item in players)
                {
                    tmp.Add(item.Key);
                }
            }
            Footer.SetSubstitutionMembers(tmp);
        }

        /// <summary>
        /// 課題コーチを再生する前の前準備
        /// </summary>
        public void KadaiCoachManagerPreRender()
        {
            Kadai.PreRender();
        }

        /// <summary>
        /// 課題のドロップ演出
        /// </summary>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="effectTo">到着地点</param>
        /// <param name="delay">遅延時間（sec.）</param>
        /// <param name="effectCallback">入力タイミングエフェクトに被せるコールバック</param>
        /// <param name="appearancedCallback">表示しきったあとに呼ばれるコールバック</param>
        /// <param name="isAutoHide">自動的にHideを呼んでいなくなるかどうか</param>
        /// <param name="beginHideCallback">消えていくときに呼ばれるコールバック</param>
        /// <param name="fullCompleteCallback">演出が完全に終了したら呼ばれるコールバック</param>
        public void ShowJuegoKadaiDrop(
            int kadaiId, Transform effectTo, float delay = 0,
            System.Action effectCallback = null, System.Action appearancedCallback = null,
            bool isAutoHide = true, System.Action beginHideCallback = null, System.Action fullCompleteCallback = null)
        {
            // The Juego and Summary variants differ only in the third argument to ShowDrop, which
            // is true here and false in ShowSummaryKadaiDrop.
            Kadai.ShowDrop(kadaiId, effectTo, true, delay, effectCallback, appearancedCallback, isAutoHide, beginHideCallback, fullCompleteCallback);
        }

        /// <summary>
        /// 課題のドロップ演出
        /// </summary>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="effectTo">到着地点</param>
        /// <param name="delay">遅延時間（sec.）</param>
        /// <param name="effectCallback">入力タイミングエフェクトに被せるコールバック</param>
        /// <param name="appearancedCallback">表示しきったあとに呼ばれるコールバック</param>
        /// <param name="isAutoHide">自動的にHideを呼んでいなくなるかどうか</param>
        /// <param name="beginHideCallback">消えていくときに呼ばれるコールバック</param>
        /// <param name="fullCompleteCallback">演出が完全に終了したら呼ばれるコールバック</param>
        public void ShowSummaryKadaiDrop(
            int kadaiId, Transform effectTo, float delay = 0,
            System.Action effectCallback = null, System.Action appearancedCallback = null ,
            bool isAutoHide = true, System.Action beginHideCallback = null, System.Action fullCompleteCallback = null)
        {
            Kadai.ShowDrop(kadaiId, effectTo, false, delay, effectCallback, appearancedCallback, isAutoHide, beginHideCallback, fullCompleteCallback);
        }

        /// <summary>
        /// 課題のクリア演出
        /// </summary>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="showType">表示形式</param>
        /// <param name="effectfrom">どの位置から演出が始まるか</param>
        /// <param name="delay">遅延時間（sec.）</param>
        /// <param name="appearancedCallback">演出が終わったら呼ばれるコールバック</param>
        /// <param name="isAutoHide">自動的にHideを呼んでいなくなるかどうか</param>
        /// <param name="beginHideCallback">課題が消えていくときに呼ばれるコールバック</param>
        /// <param name="fullCompleteCallback">課題演出が完全に終了したら呼ばれるコールバック</param>
        public void ShowJuegoKadaiComplete(
            int kadaiId, KadaiItem.ShowType showType, Transform effectfrom, float delay = 0,
            System.Action appearancedCallback = null,
            bool isAutoHide = true, System.Action beginHideCallback = null, System.Action fullCompleteCallback = null)
        {
            // As with the drop effect, this passes true where ShowSummaryKadaiComplete passes
            // false. All other arguments are forwarded unchanged.
            Kadai.ShowCompletion(kadaiId, showType, effectfrom, true, delay, appearancedCallback, isAutoHide, beginHideCallback, fullCompleteCallback);
        }

        /// <summary>
        /// 課題のクリア演出
        /// </summary>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="showType">表示形式</param>
        /// <param name="effectfrom">どの位置から演出が始まるか</param>
        /// <param name="delay">遅延時間（sec.）</param>
        /// <param name="appearancedCallback">演出が終わったら呼ばれるコールバック</param>
        /// <param name="isAutoHide">自動的にHideを呼んでいなくなるかどうか</param>
        /// <param name="beginHideCallback">課題が消えていくときに呼ばれるコールバック</param>
        /// <param name="fullCompleteCallback">課題演出が完全に終了したら呼ばれるコールバック</param>
        public void ShowSummaryKadaiComplete(
            int kadaiId, KadaiItem.ShowType showType, Transform effectfrom, float delay = 0,
            System.Action appearancedCallback = null,
            bool isAutoHide = true, System.Action beginHideCallback = null, System.Action fullCompleteCallback = null)
        {
            Kadai.ShowCompletion(kadaiId, showType, effectfrom, false, delay, appearancedCallback, isAutoHide, beginHideCallback, fullCompleteCallback);
        }

        /// <summary>
        /// 課題コーチを非表示にする
        /// </summary>
        public void HideKadaiCoach(bool isForce = false)
        {
            Kadai.Hide(isForce);
        }

        public bool IsActiveKadaiCoach()
        {
            // activeInHierarchy is false if any parent is inactive. Reading Kadai here creates the
            // coach if it has not been created yet.
            return Kadai.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// 課題解除演出を事前描画する
        /// </summary>
        void ShowKadaiUnlockPreRender()
        {
            // The unlock animation is created with a null parent and scaled to zero so that it is
            // invisible. It plays once and is despawned from its own completion callback, and it
            // is never cached.
            var o = KadaiItem.CreateUnlockAnimation(null);
            o.transform.localScale = Vector3.zero;
            o.Animate(() =>
            {
                SpawnPoolUtility.SafeDespawn(o);
            });
        }

        /// <summary>
        /// ゴール演出を事前描画する。
        /// </summary>
        public void ShowGoalPreRender()
        {
            // The scale is zeroed before the goal animation runs with no wait and isPreRender
            // true, which skips the flash effect. Full scale is restored only when the animation
            // calls back.
            GoalAnimation.transform.localScale = Vector3.zero;
            ShowGoal(0, () =>
            {
                GoalAnimation.transform.localScale = Vector3.one;
            }, true);
        }

        /// <summary>
        /// スコア演出を事前描画する。
        /// </summary>
        public void ShowScorePreRender()
        {
            ScoreAnimation.transform.localScale = Vector3.zero;
            // The dummy 1–0 home score runs with isPreRender true, so the footer's real score is
            // not overwritten. Scale is restored to one in the completion callback.
            ShowScore(MatchDef.Side.Home, 1, 0, 0, () =>
            {
                ScoreAnimation.transform.localScale = Vector3.one;
            }, true);
        }

        /// <summary>
        /// ゴールを表示する
        /// </summary>
        /// <param name="waitSeconds">待ち時間、秒</param>
        /// <param name="callback">終了後コールバック</param>
        public void ShowGoal(float waitSeconds, System.Action callback, bool isPreRender = false)
        {
            // The lighting type is read from MatchWork on every call, so each animation uses the
            // current stadium lighting.
            StadiumLightingType lightingType = MatchWork.instance.stdaiumLightingType;
            GoalAnimation.Show(waitSeconds, lightingType, callback);

            if(!isPreRender)
            {
                // ゴールボードを光らせるエフェクト
                GameObject sceneUI = SceneManager.instance.GetNowSceneUI();
                // A new flash effect is created under the scene UI for every real goal, and no
                // reference to it is kept.
                MatchGoalFlashEffects effect = MatchGoalFlashEffects.Create(sceneUI);
                effect.PlayAnimation();
            }
        }

        /// <summary>
        /// スコアを表示する
        /// </summary>
        /// <param name="scoreSide">ゴールを決めた陣営</param>
        /// <param name="home">ホームチームの得点</param>
        /// <param name="away">アウェイチームの得点</param>
        /// <param name="waitSeconds">待ち時間、秒</param>
        /// <param name="callback">終了後コールバック</param>
        public void ShowScore(MatchDef.Side scoreSide, int home, int away, float waitSeconds, System.Action callback, bool isPreRender = false)
        {
            if (!isPreRender)
            {
                // For real scores the footer is updated before the animation starts. During
                // pre-render it is left alone.
                Footer.SetScore(home, away);
            }

            StadiumLightingType lightingType = MatchWork.instance.stdaiumLightingType;
            ScoreAnimation.Show(scoreSide, home, away, waitSeconds, lightingType, callback);
        }

        /// <summary>
        /// Each call creates a new telop and overwrites the field, so HideHalfTime can reach only
        /// the most recent one.
        /// </summary>
        public void ShowHalfTime(int homeScore, int awayScore)
        {
            m_HalftimeTelop = HalftimeTelop.Create(SceneManager.instance.GetNowSceneUI());
            m_HalftimeTelop.Show(homeScore, awayScore);
        }

        public void HideHalfTime()
        {
            // The null check makes HideHalfTime harmless when no telop has been shown yet.
            if(m_HalftimeTelop != null)
            {
                m_HalftimeTelop.Hide();
            }
        }

        private void OnDestroy()
        {
            // This reads the fields directly instead of the properties, so teardown never creates
            // a widget just to despawn it. Only these four fields are passed to SafeDespawn here.
            SpawnPoolUtility.SafeDespawn(m_GoalAnimation);
            SpawnPoolUtility.SafeDespawn(m_ScoreAnimation);
            SpawnPoolUtility.SafeDespawn(m_Kadai);
            SpawnPoolUtility.SafeDespawn(m_MatchUpPlayersName);
        }
    }
}
