/*
 * Builds and plays the reward part of the match result screen. Init reads the end-of-match DTO,
 * adds one prefab row per reward kind to the table, creates any event dialogs, and then disables
 * the component. Show re-enables it and runs ShowRewards, which plays each stage in a fixed order
 * and waits for each to finish. m_Step records the current stage. While a stage plays, Update
 * watches for a click and, when no dialog is open, replaces the chain with SkipAnimations, which
 * resumes from the recorded stage. The caller's callback runs once the Finish stage is reached.
 */
using FOX3api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace MatchResult
{
    public class MatchResultGridRewards : MonoBehaviour
    {
        /// <summary>
        /// Pause after each stage in SkipAnimations. A skip started during Exp runs ten stages up
        /// to and including Achievements, so it takes at least 10 × 0.075 = 0.75 s, plus any time
        /// spent waiting on dialogs.
        /// </summary>
        private const float SkipDurationTime = 0.075f;

        /// <summary>
        /// Stages in the order ShowRewards plays them. SkipAnimations moves through them in this
        /// same order by setting the next value explicitly, so a new stage has to be added in all
        /// three places: here, in ShowRewards and in the switch.
        /// </summary>
        private enum Step
        {
            Init,
            AdventureAchievementDialog,
            Exp,
            TrainingPoints,
            EventPoints,
            Items,
            Players,
            MiniAchievements,
            PvpAchievements,
            EventBonusPlayersDialog,
            EventPointsRewardsDialog,
            Achievements,
            Finish
        }

        /// <summary>
        /// Filled by Reset from this object and its "Scroll View" and "Table" children. Every
        /// reward row is added as a child of m_Table.
        /// </summary>
        [SerializeField] private UIWidget m_Root;
        [SerializeField] private UIScrollView m_ScrollView;
        [SerializeField] private UITable m_Table;

        private UserExp                 m_UserExp;
        private TrainingPoints          m_TrainingPoints;
        private EventPoints             m_EventPoints;
        private Items                   m_Items;
        private Players                 m_Players;
        private MiniAchievements        m_MiniAchievements;
        private PvpAchievements         m_PvpAchievements;
        /// <summary>
        /// Kept from InitRewardItems so that all the reward rows and dialogs are built from the
        /// same DTO reward.
        /// </summary>
        private PlayersAndItemsReward   reward;
        /// <summary>
        /// Set only for adventure matches. When it is non-empty, the adventure dialog opens before
        /// the other stages.
        /// </summary>
        private List<MiniAchievement>   m_MiniAchievementsData;

        private AchievementList                         m_AchievementList;
        /// <summary>
        /// A non-empty dictionary makes the achievement animation run as the last stage. A null or
        /// empty dictionary skips that stage.
        /// </summary>
        private Dictionary<int, int>                    m_NewStageRecordByAchievementId;
        private AdventureWinConditionDialog             m_AdventureWinConditionDialog;
        private EventBonusPlayersDialog                 m_EventBonusPlayersDialog;
        private EventPointsRewardsDialog                m_EventPointsRewardsDialog;

        /// <summary>
        /// Supplied by Show and invoked by OnAnimationComplete when the sequence reaches Finish,
        /// whether it got there by playing or by skipping.
        /// </summary>
        private System.Action     m_OnAnimationFinishCallback;
        /// <summary>
        /// Shared by the normal chain and the skip chain. It tells SkipAnimations where to resume
        /// and tells Update whether a click can skip.
        /// </summary>
        private Step              m_Step = Step.Init;
        /// <summary>
        /// Set on the first accepted click and never cleared, so a skip can start only once for
        /// each instance.
        /// </summary>
        private bool              m_IsSkipping = false;

        public UIScrollView ScrollView { get { return m_ScrollView; } }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor. Here it looks up
        /// the serialized references by child name, so renaming "Scroll View" or "Table" in the
        /// prefab breaks the lookup.
        /// </summary>
        private void Reset()
        {
            Transform transform = this.transform;

            m_Root = transform.GetComponent<UIWidget>();
            m_ScrollView = transform.FindChild("Scroll View").GetComponent<UIScrollView>();
            m_Table = m_ScrollView.transform.FindChild ("Table").GetComponent<UITable>();
        }

        /// <summary>
        /// The type checks compare exact runtime types, so a subclass of either DTO takes neither
        /// branch and gets no achievement rewards. Only adventure results supply mini-achievement
        /// data, and only PvP results supply PvP achievement rewards. Otherwise both stay null and
        /// their rows are skipped.
        /// </summary>
        public void Init(EndComMatchOutDto dto)
        {
            WidgetCommonScrollView.AdjustMovement(m_ScrollView);

            PlayersAndItemsReward miniAchievementRewards = null;
            if (dto.GetType() == typeof(EndAdventureMatchOutDto))
            {
                EndAdventureMatchOutDto res = (EndAdventureMatchOutDto)dto;
                m_MiniAchievementsData = res.achievements;
                miniAchievementRewards = res.miniAchievementRewards;
            }

            PlayersAndItemsReward pvpAchievementRewards = null;
            if (dto.GetType() == typeof(PvpEndMatchOutDto))
            {
                PvpEndMatchOutDto res = (PvpEndMatchOutDto)dto;
                pvpAchievementRewards = res.pvpAchievementRewards;
            }

            InitRewardItems(dto.reward, miniAchievementRewards, pvpAchievementRewards);
            InitAchievement(dto.matchReport.newStageRecordByAchievementId);
			// Keeps Update from checking for skip clicks until Show enables the component again.
			this.enabled = false;
        }

        /// <summary>
        /// Only the players row has an asynchronous download to wait for. When there is no player
        /// reward, m_Players is null and init counts as finished at once.
        /// </summary>
        public bool IsFinishedInit()
        {
            if (m_Players == null)
            {
                return true;
            }
            return m_Players.IsFinishedDownload();
        }

        /// <summary>
        /// Creates the rows and dialogs. The exp and training-points rows are always created, so
        /// ShowRewards and SkipAnimations use them without null checks. The other rows and dialogs
        /// exist only when their data is present.
        /// </summary>
        private void InitRewardItems(PlayersAndItemsReward reward, PlayersAndItemsReward miniAchievementRewards, PlayersAndItemsReward pvpAchievementRewards)
        {
            this.reward = reward;
            InitAdventureAchievementDialog();
            InitUserExp(this.reward.experience);
            InitTrainingPoints(this.reward.trainingPoints);
            InitEventPoints(this.reward.eventPoints);
            InitItems(this.reward.items);
            InitPlayers(this.reward.configPlayerIds);
            InitMiniAchievementsReward(miniAchievementRewards);
            InitPvpAchievementsReward(pvpAchievementRewards);
            InitBonusPlayerDialog(this.reward.eventPoints);
            InitPointEventRewardsDialog(this.reward.eventPoints);
        }

        /// <summary>
        /// Does nothing. The adventure dialog is built when its stage is shown, from
        /// m_MiniAchievementsData.
        /// </summary>
        private void InitAdventureAchievementDialog()
        {
        }

        private void InitAchievement(Dictionary<int, int> newStageRecordByAchievementId)
        {
            m_NewStageRecordByAchievementId = newStageRecordByAchievementId;
        }

        /// <summary>
        /// Passes the user state from before the match and the current user state alongside the
        /// experience gained.
        /// </summary>
        private void InitUserExp(int experience)
        {
            GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Reward/UserExp.prefab");
            GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab);
            m_UserExp = UserExp.Create(go, experience, SingletonMono<MatchProxy>.instance.PreviousFoxUser, SingletonMono<GameWork>.instance.FoxUser);
        }

        private void InitTrainingPoints(int trainingPoints)
        {
            GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Reward/TrainingPoints.prefab");
            GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab);
            m_TrainingPoints = TrainingPoints.Create(go, trainingPoints);
        }

        /// <summary>
        /// Nothing is created during the tutorial. An event with no client config from EventProxy
        /// is dropped, and the row is created only if at least one event survives that filter. When
        /// no row is created, m_EventPoints stays null and its stage is skipped.
        /// </summary>
        private void InitEventPoints(List<FOX3api.EventPoint> eventPoints)
        {
            if (SingletonMono<TutorialProxy>.instance.IsInTutorial)
            {
                return;
            }

            if (null != eventPoints)
            {
                List<EventPoint.EventPointData> eventPointDatas = new List<EventPoint.EventPointData>();
                for (int i = 0, iLen = eventPoints.Count; i < iLen; i++)
                {
                    FOX3api.EventPoint eventPoint = eventPoints[i];
                    ClientPointsEvent config = SingletonMono<EventProxy>.instance.GetPointsEvent(eventPoint.eventId);
                    if (null != config)
                    {
                        EventPoint.EventPointData data = new EventPoint.EventPointData() {
                            Title = config.titleText,
                            Points = eventPoint.points
                        };
                        eventPointDatas.Add(data);
                    }
                }

                if (0 < eventPointDatas.Count)
                {
                    GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Reward/EventPoints.prefab");
                    GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab);
                    m_EventPoints = EventPoints.Create(go, eventPointDatas);
                }
            }
        }

        /// <summary>
        /// A null or empty list creates no row, which leaves m_Items null so the Items stage is
        /// skipped.
        /// </summary>
        private void InitItems(List<int> items)
        {
            if (null != items && 0 < items.Count)
            {
                GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Reward/Items.prefab");
                GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab);
                m_Items = Items.Create(go, items);
            }
        }

        /// <summary>
        /// m_Players also drives IsFinishedInit, so with no player reward there is nothing to wait
        /// for before Show.
        /// </summary>
        private void InitPlayers(List<PlayerReturnType> configPlayerIds)
        {
            if (null != configPlayerIds && 0 < configPlayerIds.Count)
            {
                GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Reward/Players.prefab");
                GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab);
                m_Players = Players.Create(go, configPlayerIds);
            }
        }

        /// <summary>
        /// Requires a non-null reward object with a non-empty item list. Only item ids reach the
        /// row; players in that reward are not passed on.
        /// </summary>
        private void InitMiniAchievementsReward(PlayersAndItemsReward rewards)
        {
            if (null != rewards && null != rewards.items && 0 < rewards.items.Count)
            {
                GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Reward/MiniAchievements.prefab");
                GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab);
                m_MiniAchievements = MiniAchievements.Create(go, rewards.items);
            }
        }

        private void InitPvpAchievementsReward (PlayersAndItemsReward rewards)
        {
            if (null != rewards && null != rewards.items && 0 < rewards.items.Count)
            {
                GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchResult/Reward/PvpAchievements.prefab");
                GameObject go = NGUITools.AddChild(m_Table.gameObject, prefab);
                m_PvpAchievements = PvpAchievements.Create(go, rewards.items);
            }
        }

        /// <summary>
        /// Collects one bonus entry for each player key in each event's specialPlayerCoeff. The
        /// dialog goes on this object, not into the table.
        /// </summary>
        private void InitBonusPlayerDialog(List<FOX3api.EventPoint> eventPoints)
        {
            if (SingletonMono<TutorialProxy>.instance.IsInTutorial)
            {
                return;
            }

            if (null != eventPoints)
            {
                List<EventBonusPlayersDialog.PlayerBonus> bonusList = new List<EventBonusPlayersDialog.PlayerBonus>();
                for (int i = 0, iLen = eventPoints.Count; i < iLen; i++)
                {
                    FOX3api.EventPoint eventPoint = eventPoints[i];
                    if (null != eventPoint.specialPlayerCoeff)
                    {
                        foreach (KeyValuePair<int, int> bonus in eventPoint.specialPlayerCoeff)
                        {
                            EventBonusPlayersDialog.PlayerBonus playerBonus;
                            playerBonus = new EventBonusPlayersDialog.PlayerBonus();
                            playerBonus.InventoryId = bonus.Key;
                            playerBonus.BonusPercentage = bonus.Value;
                            // Computed in float and truncated toward zero. With basePoints 250 and
                            // 20 %, 250 × 20 / 100 = 50. With basePoints 33 and 15 %, the result
                            // is 4.95, stored as 4.
                            playerBonus.BonusValue = (int)(eventPoint.basePoints * bonus.Value / 100f);
                            bonusList.Add(playerBonus);
                        }
                    }
                }

                if (0 < bonusList.Count)
                {
                    m_EventBonusPlayersDialog = EventBonusPlayersDialog.Create(this.gameObject, bonusList);
                }
            }
        }
        /// <summary>
        /// The dialog is created if any event carries at least one item or player. It then receives
        /// the whole event list, including events that have no rewards.
        /// </summary>
        private void InitPointEventRewardsDialog(List<FOX3api.EventPoint> eventPoints)
        {
            if (SingletonMono<TutorialProxy>.instance.IsInTutorial)
            {
                return;
            }

            if (null != eventPoints)
            {
                bool isAnyRewards = false;
                // Stops at the first event that has rewards, because one is enough to decide.
                for (int i = 0, iLen = eventPoints.Count; i < iLen; i++)
                {
                    if (null != eventPoints[i].items && 0 < eventPoints[i].items.Count)
                    {
                        isAnyRewards = true;
                        break;
                    }

                    if (null != eventPoints[i].players && 0 < eventPoints[i].players.Count)
                    {
                        isAnyRewards = true;
                        break;
                    }
                }

                if(isAnyRewards)
                {
                    m_EventPointsRewardsDialog = EventPointsRewardsDialog.Create(this.gameObject, eventPoints);
                }
            }
        }

        /// <summary>
        /// Called after each row becomes active, so the table lays out the newly shown row and the
        /// scroll view moves back to its start.
        /// </summary>
        private void Reposition()
        {
            m_Table.Reposition ();
            m_ScrollView.ResetPosition();
        }

        /// <summary>
        /// Init must be called first, because the stages use the rows that Init creates.
        /// </summary>
        public void Show( System.Action completeCallback )
        {
            m_OnAnimationFinishCallback = completeCallback;
            this.enabled = true;
            StartCoroutine(ShowRewards());
        }

        /// <summary>
        /// Each stage is a nested coroutine on this component, and the chain waits for it to
        /// complete before going on. A skip click stops this chain, and SkipAnimations continues
        /// from m_Step.
        /// </summary>
        private IEnumerator ShowRewards()
        {
            yield return StartCoroutine(ShowAdventureAchievementDialogCoroutine());
            yield return StartCoroutine(ShowUserExp());
            yield return StartCoroutine(ShowTrainingPoints());
            yield return StartCoroutine(ShowEventPoints());
            yield return StartCoroutine(ShowItems());
            yield return StartCoroutine(ShowPlayers());
            yield return StartCoroutine(ShowMiniAchievements());
            yield return StartCoroutine(ShowPvpAchievements());
            yield return StartCoroutine(ShowEventBonusPlayersDialog());
            yield return StartCoroutine(ShowEvnetPointsRewardsDialog());
            yield return StartCoroutine(ShowAchievements());

            m_Step = Step.Finish;
            OnAnimationComplete();
        }

        /// <summary>
        /// The dialog's OK handler closes whatever DialogBase.currentDialog is. Its start handler
        /// plays the achieved animations on the dialog stored in m_AdventureWinConditionDialog.
        /// </summary>
        private void ShowAdventureAchievementDialog()
        {
            m_Step = Step.AdventureAchievementDialog;
            AdventureWinConditionDialog.InitParam initParam = AdventureWinConditionDialog.InitParam.Create(
                m_MiniAchievementsData,
                SingletonMono<LocalizationProxy>.instance.GetKey("Adventure.Dialog.MiniAchievement.Title"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
                delegate(object _ok_param)
                {
                    DialogBase.currentDialog.Close();
                }
            , delegate(object _init_param)
                {
                }
            , delegate(object _start_param)
                {
                    m_AdventureWinConditionDialog.PlayAchievedAnimations();
                }
                );

            m_AdventureWinConditionDialog = AdventureWinConditionDialog.Create(this.gameObject, initParam);
        }

        /// <summary>
        /// Polls once per frame until the dialog reports it is closed. With no mini-achievement
        /// data, the stage is skipped without changing m_Step.
        /// </summary>
        private IEnumerator ShowAdventureAchievementDialogCoroutine()
        {
            if(null != m_MiniAchievementsData && 0 < m_MiniAchievementsData.Count)
            {
                ShowAdventureAchievementDialog();

                while (false == m_AdventureWinConditionDialog.IsClosed())
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }


        /// <summary>
        /// While the exp row shows its own dialog, the whole reward panel is hidden with alpha 0.
        /// Alpha is set back to 1 once the row finishes.
        /// </summary>
        private IEnumerator ShowUserExp()
        {
            m_Step = Step.Exp;
            m_UserExp.Animate();
            Reposition();
            while (false == m_UserExp.IsFinished)
            {
                if (m_UserExp.IsShowingDialog)
                {
                    m_Root.alpha = 0;
                }
                yield return new WaitForEndOfFrame();
            }
            m_Root.alpha = 1;
        }

        /// <summary>
        /// No null check is needed because InitRewardItems always creates this row.
        /// </summary>
        private IEnumerator ShowTrainingPoints()
        {
            m_Step = Step.TrainingPoints;
            m_TrainingPoints.Animate();
            Reposition();
            while (false == m_TrainingPoints.IsFinished)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// This stage and the row stages after it follow one pattern: if the row exists, set
        /// m_Step, start its animation, relayout, and poll IsFinished each frame.
        /// </summary>
        private IEnumerator ShowEventPoints()
        {
            if (null != m_EventPoints)
            {
                m_Step = Step.EventPoints;
                m_EventPoints.Animate();
                Reposition();
                while (false == m_EventPoints.IsFinished)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private IEnumerator ShowItems()
        {
            if (null != m_Items)
            {
                m_Step = Step.Items;
                m_Items.Animate();
                Reposition();
                while (false == m_Items.IsFinished)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private IEnumerator ShowPlayers()
        {
            if (null != m_Players)
            {
                m_Step = Step.Players;
                m_Players.Animate();
                Reposition();
                while (false == m_Players.IsFinished)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private IEnumerator ShowMiniAchievements()
        {
            if (null != m_MiniAchievements)
            {
                m_Step = Step.MiniAchievements;
                m_MiniAchievements.Animate();
                Reposition();
                while (false == m_MiniAchievements.IsFinished)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private IEnumerator ShowPvpAchievements()
        {
            if (null != m_PvpAchievements)
            {
                m_Step = Step.PvpAchievements;
                m_PvpAchievements.Animate();
                Reposition();
                while (false == m_PvpAchievements.IsFinished)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// Dialog stages wait on IsShowingDialog instead of IsFinished. Update ignores clicks while
        /// the dialog is open, so this stage cannot be skipped mid-dialog.
        /// </summary>
        private IEnumerator ShowEventBonusPlayersDialog()
        {
            if (null != m_EventBonusPlayersDialog)
            {
                m_Step = Step.EventBonusPlayersDialog;
                m_EventBonusPlayersDialog.Show();
                while (m_EventBonusPlayersDialog.IsShowingDialog)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private IEnumerator ShowEvnetPointsRewardsDialog()
        {
            if (null != m_EventPointsRewardsDialog)
            {
                m_Step = Step.EventPointsRewardsDialog;
                m_EventPointsRewardsDialog.Show();
                while (m_EventPointsRewardsDialog.IsShowingDialog)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// The achievement animation is added under the UI manager's top camera rather than into
        /// the table. The wait ends when FinishShowAchievements, hooked through OnFinishEvent,
        /// destroys the animation and sets m_AchievementList to null.
        /// </summary>
        private IEnumerator ShowAchievements()
        {
            if (null != m_NewStageRecordByAchievementId && m_NewStageRecordByAchievementId.Count > 0)
            {
                m_Step = Step.Achievements;
                GameObject achievementAnimePrefab = BundleResource.Load<GameObject>("Init/AnimationData/Achievement/AchievementGet.prefab");
                GameObject root = NGUITools.AddChild(SingletonMono<UIManager>.instance.topCamera.gameObject, achievementAnimePrefab);
                m_AchievementList = root.AddComponent<AchievementList>();
                m_AchievementList.Init(m_NewStageRecordByAchievementId);
                m_AchievementList.OnFinishEvent = FinishShowAchievements;

                while (null != m_AchievementList)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// Replaces the normal chain after a skip click. Each loop pass handles the stage in
        /// m_Step: it shows the row's final state at once through SkipAnimation, then advances
        /// m_Step and pauses for SkipDurationTime. Dialog stages are still shown and waited on,
        /// because they need user input.
        /// </summary>
        private IEnumerator SkipAnimations()
        {
            m_Root.gameObject.SetActive(true);

            while(m_Step != Step.Finish)
            {
                switch ( m_Step )
                {
                case Step.Init:
                    break;
                // Reached only if the skip happens while m_Step still names this stage. In that
                // case the dialog is opened again from the stored data.
                case Step.AdventureAchievementDialog:
                    if(null != m_MiniAchievementsData && 0 < m_MiniAchievementsData.Count)
                    {
                        ShowAdventureAchievementDialog();
                        while (false == m_AdventureWinConditionDialog.IsClosed())
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    m_Step = Step.Exp;
                    break;
                case Step.Exp:
                    m_UserExp.SkipAnimation();
                    Reposition();
                    // Unlike ShowUserExp, this also waits while the exp row's dialog is open,
                    // because skipping can finish the row while its dialog is still up.
                    while (false == m_UserExp.IsFinished || m_UserExp.IsShowingDialog)
                    {
                        if (m_UserExp.IsShowingDialog)
                        {
                            m_Root.alpha = 0;
                        }

                        yield return new WaitForEndOfFrame();
                    }
                    m_Root.alpha = 1;
                    m_Step = Step.TrainingPoints;
                    break;
                case Step.TrainingPoints:
                    // No null check is needed, because the training-points row always exists after
                    // Init.
                    m_TrainingPoints.SkipAnimation();
                    Reposition();
                    m_Step = Step.EventPoints;
                    break;
                case Step.EventPoints:
                    if(null != m_EventPoints)
                    {
                        m_EventPoints.SkipAnimation();
                        Reposition();
                    }
                    m_Step = Step.Items;
                    break;
                case Step.Items:
                    if (null != m_Items)
                    {
                        m_Items.SkipAnimation();
                        Reposition();
                    }
                    m_Step = Step.Players;
                    break;
                case Step.Players:
                    if (null != m_Players)
                    {
                        m_Players.SkipAnimation();
                        Reposition();
                    }
                    m_Step = Step.MiniAchievements;
                    break;
                case Step.MiniAchievements:
                    if (null != m_MiniAchievements)
                    {
                        m_MiniAchievements.SkipAnimation();
                        Reposition();
                    }
                    m_Step = Step.PvpAchievements;
                    break;
                case Step.PvpAchievements:
                    if (null != m_PvpAchievements)
                    {
                        m_PvpAchievements.SkipAnimation();
                        Reposition();
                    }
                    m_Step = Step.EventBonusPlayersDialog;
                    break;
                // The dialog stages call Show and wait, exactly as in the normal chain. Skipping
                // does not bypass them.
                case Step.EventBonusPlayersDialog:
                    if (null != m_EventBonusPlayersDialog)
                    {
                        m_EventBonusPlayersDialog.Show();
                        while (m_EventBonusPlayersDialog.IsShowingDialog)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    m_Step = Step.EventPointsRewardsDialog;
                    break;
                case Step.EventPointsRewardsDialog:
                    if (null != m_EventPointsRewardsDialog)
                    {
                        m_EventPointsRewardsDialog.Show();
                        while (m_EventPointsRewardsDialog.IsShowingDialog)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    m_Step = Step.Achievements;
                    break;
                // Repeats ShowAchievements inline, so any change to how the achievement animation
                // is created must be made in both places.
                case Step.Achievements:
                    if (null != m_NewStageRecordByAchievementId && m_NewStageRecordByAchievementId.Count > 0)
                    {
                        GameObject achievementAnimePrefab = BundleResource.Load<GameObject>("Init/AnimationData/Achievement/AchievementGet.prefab");
                        GameObject root = NGUITools.AddChild(SingletonMono<UIManager>.instance.topCamera.gameObject, achievementAnimePrefab);
                        m_AchievementList = root.AddComponent<AchievementList>();
                        m_AchievementList.Init(m_NewStageRecordByAchievementId);
                        m_AchievementList.OnFinishEvent = FinishShowAchievements;

                        while (null != m_AchievementList)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    // Finish is set before the callback is invoked. The loop then exits after one
                    // last SkipDurationTime pause.
                    m_Step = Step.Finish;
                    OnAnimationComplete();
                    break;
                case Step.Finish:
                    break;
                }

                yield return new WaitForSeconds(SkipDurationTime);
            }
        }

        /// <summary>
        /// Reports true while any dialog or the achievement animation is up. Update uses this to
        /// ignore clicks, so a click meant for a dialog does not also trigger a skip. The exp row
        /// is checked without a null check because it always exists.
        /// </summary>
        private bool IsShowingDialog()
        {
            if (null != m_AdventureWinConditionDialog && 
                false == m_AdventureWinConditionDialog.IsClosed())
            {
                return true;
            }

            if (m_UserExp.IsShowingDialog)
            {
                return true;
            }

            if (null != m_EventPointsRewardsDialog && m_EventPointsRewardsDialog.IsShowingDialog)
            {
                return true;
            }

            if (null != m_EventBonusPlayersDialog && m_EventBonusPlayersDialog.IsShowingDialog)
            {
                return true;
            }

            if (null != m_AchievementList)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Registered as the AchievementList finish event. Clearing the field ends the wait loops
        /// in ShowAchievements and in the Achievements stage of SkipAnimations.
        /// </summary>
        private void FinishShowAchievements()
        {
            Destroy(m_AchievementList.gameObject);
            m_AchievementList = null;
        }

        private void OnAnimationComplete()
        {
            if(null != m_OnAnimationFinishCallback)
            {
                m_OnAnimationFinishCallback();
            }
        }

        /// <summary>
        /// Acts only between the first stage and Finish, and only while the component is enabled,
        /// which Show does. The first left click that lands while no dialog is open stops this
        /// component's coroutines and starts SkipAnimations. Coroutines on the child rows keep
        /// running until their SkipAnimation stops them.
        /// </summary>
        public void Update()
        {
            switch(m_Step)
            {
            case Step.Init:
                break;
            case Step.AdventureAchievementDialog:
            case Step.Exp:
            case Step.TrainingPoints:
            case Step.EventPoints:
            case Step.Items:
            case Step.Players:
            case Step.MiniAchievements:
            case Step.PvpAchievements:
            case Step.EventBonusPlayersDialog:
            case Step.EventPointsRewardsDialog:
            case Step.Achievements:
                if(false == m_IsSkipping && 
                    false == IsShowingDialog() &&
                    Input.GetMouseButtonDown(0))
                {
                    m_IsSkipping = true;
                    StopAllCoroutines();
                    StartCoroutine(SkipAnimations());
                }
                break;
            case Step.Finish:
                break;
            }
        }
    }
}
