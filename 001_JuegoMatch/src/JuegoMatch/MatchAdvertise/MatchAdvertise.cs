/*
 * Shows the pre-match screen that compares the user's deck with the opponent's. Two
 * TeamInformation panels list each side's bonuses, and a SkillsPentagon shows both decks'
 * parameter values. Create spawns the prefab hidden from the UI pool, PreDownload can fetch the
 * club icon textures for both decks, and Show fills both panels, seeds the pentagon with base
 * values and starts the Animate coroutine. Animate reveals bonuses type by type on both panels
 * together. Meanwhile Update runs a Step state machine that lets a tap skip the reveal, waits for
 * any tutorial navigator, and hides the screen a fixed time after reaching WaitClose. Hide runs
 * the callback given to Show and returns the object to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchAdvertise
{
    /// <summary>
    /// マッチ広告.
    /// </summary>
    public class MatchAdvertise : GameBehaviour, ISpawnable
    {
        // -----------------------------------------------------------------------------------------
        // 定数.
        // -----------------------------------------------------------------------------------------

        private const float TapIgnoreTime = 2.0f;

        // -----------------------------------------------------------------------------------------
        // 変数.
        // -----------------------------------------------------------------------------------------

        private float m_TapIgnoreTimer = 0.0f;

        /// <summary>
        /// Seconds per reveal step. Animate waits this long after each pair of AnimateNextBonus
        /// calls, and multiplies it by the larger bonus count to get the pentagon's animation time.
        /// </summary>
        [SerializeField]
        private float m_BonusAnimationDurationTime;

        [SerializeField]
        private TeamInformation m_HomeTeam;

        [SerializeField]
        private TeamInformation m_AwayTeam;

        [SerializeField]
        private SkillsPentagon m_PentagonParent;

        /// <summary>
        /// Decks captured by Show from MatchProxy. Every later pentagon step reads
        /// deckStats.parameters from these two, so they must be set before Animate or
        /// SkipAnimations run.
        /// </summary>
        private FOX3api.Deck m_UserDeck;

        private FOX3api.Deck m_OpponentDeck;

        /// <summary>
        /// Invoked by Hide just before despawning; it may be null.
        /// </summary>
        private Action m_Callback;

        /// <summary>
        /// Current phase read by Update. It is written by Animate, by Update itself and by the
        /// tutorial callback. It starts as Init, in which Update does nothing.
        /// </summary>
        private Step m_Step;

        // -----------------------------------------------------------------------------------------
        // MonoBehaviour.
        // -----------------------------------------------------------------------------------------

        void ISpawnable.Despawn()
        {
            // Returns this screen to the MainUIPool that Create spawned it from, instead of
            // destroying it.
            SpawnPoolUtility.DespawnUI("MainUIPool", transform);
        }

        /// <summary>
        /// マッチ広告を作成する。
        /// </summary>
        /// <param name="parent">親</param>
        /// <returns>マッチ広告.</returns>
        public static MatchAdvertise Create(GameObject parent)
        {
            // The prefab is spawned from MainUIPool under parent, and Init hides it at once, so
            // nothing is visible until Show activates it.
            var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchAdvertise/MatchAdvertise.prefab");
            var trans = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent.transform);
            var ui = trans.GetComponent<MatchAdvertise>();
            ui.Init();
            return ui;
        }

        private void Init()
        {
            gameObject.SetActive(false);
        }

        void Reset()
        {
            // Unity calls Reset in the editor when the component is added or reset. It fills the
            // serialized references from the fixed child paths Home, Away and
            // Center/SkillsPentagon, so renaming those children breaks this wiring.
            var trans = GetTransform();
            m_HomeTeam = trans.FindChild("Home").GetComponent<TeamInformation>();
            m_AwayTeam = trans.FindChild("Away").GetComponent<TeamInformation>();
            m_PentagonParent = trans.FindChild("Center/SkillsPentagon").GetComponent<SkillsPentagon>();
            m_PentagonParent.Init();
        }

        /// <summary>
        /// 事前のダウンロード了を呼び出す。
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void PreDownload(Action callback)
        {
            // Counts outstanding texture loads across both decks. onLoadTexture decrements it on
            // each completion and runs callback once it reaches zero or below. Example: the user
            // deck spans 3 clubs and the opponent's 2, so the count becomes 5 and the fifth
            // completion runs callback.
            int downloadCount = 0;
            Action onLoadTexture = delegate
            {
                if (--downloadCount <= 0)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            };


            // 自分のエンブレム/ユニフォームのローディングを実行する
            var userDeck = SingletonMono<MatchProxy>.instance.GetChosenDeck();
            var userPlayers = SingletonMono<GameWork>.instance.FoxUser.players;
            var userTeamIdToTeamCounts = SingletonMono<DeckProxy>.instance.CalcTeamIdToPlayerCounts(userDeck, userPlayers);
            downloadCount += userTeamIdToTeamCounts.Count;
            if (0 < downloadCount)
            {
                EnsureResources(new List<int>(userTeamIdToTeamCounts.Keys), onLoadTexture);
            }

            // 相手のエンブレム/ユニフォームのローディングを実行する
            var opponentDeck = SingletonMono<MatchProxy>.instance.GetOpponentDeck();
            var opponentPlayers = SingletonMono<MatchProxy>.instance.GetSelectOpponent().players;
            var opponentTeamIdToTeamCounts = SingletonMono<DeckProxy>.instance.CalcTeamIdToPlayerCounts(opponentDeck, opponentPlayers);
            downloadCount += opponentTeamIdToTeamCounts.Count;
            // This test uses the running total, so when the user has clubs the opponent's list is
            // passed even if it is empty; EnsureResources then starts nothing.
            if (0 < downloadCount)
            {
                EnsureResources(new List<int>(opponentTeamIdToTeamCounts.Keys), onLoadTexture);
            }

            // ダウンロードが必要ないなら即呼ぶ
            if (downloadCount == 0)
            {
                // With nothing to load, the counter goes from 0 to -1 inside onLoadTexture, which
                // still passes the <= 0 test and runs callback at once.
                onLoadTexture();
            }
        }

        /// <summary>
        /// Starts one asynchronous ensure per team id for its club icon at size type 0. The same
        /// shared completion action is passed each time, so PreDownload's counter can count the
        /// loads down.
        /// </summary>
        private void EnsureResources(List<int> teamIds, Action callback)
        {
            int textureSizeType = 0;
            for (int i = 0, count = teamIds.Count; i < count; ++i)
            {
                BundleResource.EnsureResourceExistsAsync(
                    PlayerItemTextureLoader.GetPlayerClubIconAssetInfo(teamIds[i], textureSizeType).TexturePath,
                    callback
                );
            }
        }

        /// <summary>
        /// 表示を処理する。
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void Show(string homeName, string awayName, Action callback)
        {
            // A pooled instance can be shown again, so the timer is cleared and the callback
            // replaced to keep the previous showing's state out.
            m_TapIgnoreTimer = 0.0f;
            m_Callback = callback;

            m_UserDeck = SingletonMono<MatchProxy>.instance.GetChosenDeck();
            m_OpponentDeck = SingletonMono<MatchProxy>.instance.GetOpponentDeck();

            // Computed once from both decks' tactics and passed to both panels, where it decides
            // whether tactic bonuses are listed at all.
            bool isWinStyle = SingletonMono<DeckProxy>.instance.IsWinStyle(m_UserDeck.tactic, m_OpponentDeck.tactic);

            // The home manager comes from KadaiProxy's current selection, while the away manager
            // is read from the selected opponent's players.
            int homeTeamKadaiManagerId = SingletonMono<KadaiProxy>.instance.currentKadaiManagerId;
            var homeTeamPlayers = SingletonMono<GameWork>.instance.FoxUser.players;
            m_HomeTeam.SetTeam(MatchDef.TeamSide.Player, homeName, homeTeamKadaiManagerId, m_UserDeck, homeTeamPlayers, isWinStyle);

            var selectOpponent = SingletonMono<MatchProxy>.instance.GetSelectOpponent();
            int kadaiManagerId = selectOpponent.players.kadaiManager.managerId;
            var awayTeamPlayers = SingletonMono<MatchProxy>.instance.GetSelectOpponent().players;
            m_AwayTeam.SetTeam(MatchDef.TeamSide.Opponent, awayName, kadaiManagerId, m_OpponentDeck, awayTeamPlayers, isWinStyle);

            // The pentagon is seeded before activation, so the first visible frame already shows
            // base values; Animate only adds bonuses on top of them.
            InitPentagon();

            gameObject.SetActive(true);

            // Unity cannot start a coroutine on an inactive object, which is why this comes after
            // SetActive(true). SkipAnimations stops it with StopAllCoroutines.
            StartCoroutine(Animate());
        }
        private void InitPentagon()
        {
            // The comparison uses stats without the tactic bonus, so tactic gains appear only as
            // bonus values added later. The pentagon's two colors are copied from its own compare
            // colors.
            m_PentagonParent.Init();
            m_PentagonParent.mode = SkillsPentagon.PentagonMode.FOR_DECK;
            m_PentagonParent.diffMode = SkillsPentagon.PentagonDiffMode.NoDiff;
            m_PentagonParent.PentagonColor1 = m_PentagonParent.CompareColor1;
            m_PentagonParent.PentagonColor2 = m_PentagonParent.CompareColor2;
            m_PentagonParent.SetParametersCompareAnimation(
                SingletonMono<DeckProxy>.instance.DeckStatsWithoutTacticBonus(m_UserDeck),
                SingletonMono<DeckProxy>.instance.DeckStatsWithoutTacticBonus(m_OpponentDeck),
                false
            );
            // Writes each deck's base parameter values as bonus text without animation, giving the
            // baseline that ModifyPentagonBonus and SkipAnimationPentagonBonus add to.
            ResetPentagonValue(MatchDef.TeamSide.Player, m_UserDeck);
            ResetPentagonValue(MatchDef.TeamSide.Opponent, m_OpponentDeck);
        }

        private void ResetPentagonValue(MatchDef.TeamSide side, FOX3api.Deck deck)
        {
            bool isPlayer = side == MatchDef.TeamSide.Player;
            // Casts 0–4 to ConfigPlayerPrimaryParameter, so the first five enum values are taken
            // as the primary parameters. Any of them missing from deckStats.parameters is left
            // untouched.
            for (int i = 0; i < 5; ++i)
            {
                var primaryParameter = (FOX3api.ConfigPlayerPrimaryParameter)i;
                if (deck.deckStats.parameters.ContainsKey(primaryParameter))
                {
                    int paramValue = deck.deckStats.parameters[primaryParameter];
                    m_PentagonParent.SetBonusText(isPlayer, primaryParameter, paramValue, false);
                }
            }
        }

        private IEnumerator Animate()
        {
            m_Step = Step.Animation;

            // Example: a duration of 0.5 s with 3 home bonuses and 4 away bonuses gives 2.0 s, so
            // each pentagon change spans the whole reveal sequence rather than a single step.
            int bonusesCount = Mathf.Max(m_HomeTeam.AllBonuses.Count, m_AwayTeam.AllBonuses.Count);
            float animateTime = m_BonusAnimationDurationTime * bonusesCount;
            // All pentagon changes start here at once, before the first yield. Bonuses whose value
            // is 0 are skipped.
            for (int i = 0, len = m_HomeTeam.AllBonuses.Count; i < len; ++i)
            {
                var bonus = m_HomeTeam.AllBonuses[i];
                if (bonus.BonusValue != 0)
                {
                    ModifyPentagonBonus(MatchDef.TeamSide.Player, m_UserDeck, bonus, animateTime);
                }
            }
            for (int i = 0, len = m_AwayTeam.AllBonuses.Count; i < len; ++i)
            {
                var bonus = m_AwayTeam.AllBonuses[i];
                if (bonus.BonusValue != 0)
                {
                    ModifyPentagonBonus(MatchDef.TeamSide.Opponent, m_OpponentDeck, bonus, animateTime);
                }
            }

            // Bonus types are revealed in enum declaration order. Within a type both panels
            // advance together, and the loop runs as many times as the side with more bonuses of
            // that type.
            foreach (MatchAdvertiseBonusTypes bonusType in Enum.GetValues(typeof(MatchAdvertiseBonusTypes)))
            {
                int bonusLoopCount = Mathf.Max(m_HomeTeam.GetMatchAdvertiseBonusCount(bonusType), m_AwayTeam.GetMatchAdvertiseBonusCount(bonusType));
                for (int i = 0; i < bonusLoopCount; ++i)
                {
                    m_HomeTeam.AnimateNextBonus(bonusType);
                    m_AwayTeam.AnimateNextBonus(bonusType);
                    // Both panels share each wait, so n reveal steps take n times
                    // m_BonusAnimationDurationTime seconds.
                    yield return new WaitForSeconds(m_BonusAnimationDurationTime);
                }
            }

            var navigatorDetailIds = SingletonMono<TurnSummary>.instance.GetCurrentSceneNavigatorDetails();
            // A non-null list means a tutorial navigator may run. While in WaitTutorial, Update
            // stays idle until the manager calls back and moves the step to WaitClose.
            if (navigatorDetailIds != null)
            {
                m_Step = Step.WaitTutorial;
                MatchTutorialManager.CheckNavigatorOnAdvertise(navigatorDetailIds, () => {
                    m_Step = Step.WaitClose;
                });
            }
            else
            {
                m_Step = Step.WaitClose;
            }
        }

        private void ModifyPentagonBonus(MatchDef.TeamSide side, FOX3api.Deck deck, MatchAdvertiseBonus bonus, float animateTime)
        {
            bool isPlayer = side == MatchDef.TeamSide.Player;
            var primaryParameter = bonus.PlayerPrimaryParameter;
            int baseParamValue = deck.deckStats.parameters[primaryParameter];
            int increaseParamValue = bonus.BonusValue;
            // Percent bonuses are turned into absolute points from the deck's base value through
            // StatBonusNumber; flat bonuses pass through unchanged.
            int bonusParamValue = bonus.PlayerParameterValueType == FOX3api.ConfigPlayerParameterValueType.PERCENT
                ? SingletonMono<DeckProxy>.instance.StatBonusNumber(baseParamValue, increaseParamValue)
                : increaseParamValue;

            m_PentagonParent.AddBonusText(isPlayer, primaryParameter, bonusParamValue, true, animateTime);
        }
        /// <summary>
        /// Rebuilds the pentagon's final state without animation: it resets to base values, then
        /// adds every bonus at once. Unlike Animate, it does not filter out bonuses whose value is
        /// 0.
        /// </summary>
        private void SkipAnimationPentagonBonus(MatchDef.TeamSide side, FOX3api.Deck deck, List<MatchAdvertiseBonus> bonuses)
        {
            bool isPlayer = side == MatchDef.TeamSide.Player;
            ResetPentagonValue(side, deck);
            for (int i = 0, count = bonuses.Count; i < count; ++i)
            {
                var bonus = bonuses[i];
                var primaryParameter = bonus.PlayerPrimaryParameter;
                int baseParamValue = deck.deckStats.parameters[primaryParameter];
                int increaseParamValue = bonus.BonusValue;

                int bonusParamValue = bonus.PlayerParameterValueType == FOX3api.ConfigPlayerParameterValueType.PERCENT
                    ? SingletonMono<DeckProxy>.instance.StatBonusNumber(baseParamValue, increaseParamValue)
                    : increaseParamValue;

                m_PentagonParent.AddBonusText(isPlayer, bonus.PlayerPrimaryParameter, bonusParamValue, false, 0.5f);
            }
        }

        private void SkipAnimations()
        {
            // The coroutine is stopped first so Animate cannot advance more bonuses or set m_Step
            // after the skip.
            StopAllCoroutines();
            m_HomeTeam.SkipAnimations();
            m_AwayTeam.SkipAnimations();
            SkipAnimationPentagonBonus(MatchDef.TeamSide.Player, m_UserDeck, m_HomeTeam.AllBonuses);
            SkipAnimationPentagonBonus(MatchDef.TeamSide.Opponent, m_OpponentDeck, m_AwayTeam.AllBonuses);
        }

        /// <summary>
        /// 非表示を処理する。
        /// </summary>
        public void Hide()
        {
            if (m_Callback != null)
            {
                // The callback runs before the despawn, while this instance is still active.
                m_Callback();
            }
            ((ISpawnable)this).Despawn();
        }

        void Update()
        {
            switch (m_Step)
            {
                case Step.Init:
                    break;
                case Step.Animation:
                    // Both panels finishing also moves the step to WaitClose, whether or not the
                    // coroutine has ended.
                    if (m_HomeTeam.IsFinishedBonusAnimation && m_AwayTeam.IsFinishedBonusAnimation)
                    {
                        m_Step = Step.WaitClose;
                    }
                    else if (!MatchTutorialManager.IsInFirstTutorial() && Input.GetMouseButtonDown(0))
                    {
                        SkipAnimations();
                        m_Step = Step.WaitClose;
                    }
                    break;
                case Step.WaitTutorial:
                    break;
                case Step.WaitClose:
                    // No input is read in this state; the screen closes once the accumulated time
                    // exceeds TapIgnoreTime.
                    m_TapIgnoreTimer += Time.deltaTime;
                    if (TapIgnoreTime < m_TapIgnoreTimer)
                    {
                        // Moving to Finish before Hide makes Hide run only once, since Finish does
                        // nothing on later frames.
                        m_Step = Step.Finish;
                        Hide();
                    }
                    break;
                case Step.Finish:
                    break;
            }
        }

        /// <summary>
        /// Phases of one showing, in the order Show, Animate and Update move through them.
        /// WaitTutorial is entered only when a navigator list exists.
        /// </summary>
        private enum Step
        {
            Init,
            Animation,
            WaitTutorial,
            WaitClose,
            Finish,
        }
    }
}
