/*
 * Fills one side of the pre-match screen: team name, coach face, deck strength, tactic icon, and
 * the list of bonuses that MatchAdvertise later reveals. SetTeam sets the display fields and then
 * rebuilds the bonus list in MatchAdvertiseBonuses. It adds tactic bonuses only when isWinStyle is
 * true, then club bonuses, then group kadai bonuses belonging to this side. The other public
 * members forward MatchAdvertise's reveal, count and skip calls to that same MatchAdvertiseBonuses
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchAdvertise
{
    /// <summary>
    /// チーム情報
    /// </summary>
    public class TeamInformation : GameBehaviour
    {
        [SerializeField]
        private UILabel m_TeamName;

        [SerializeField]
        private UILabel m_Strength;

        [SerializeField]
        private WidgetCommonTeamTypeIcon m_TeamTypeIcon;

        [SerializeField]
        private UIWidget m_ManagerImageParent;

        /// <summary>
        /// Holds every bonus for this side. AllBonuses, IsFinishedBonusAnimation and the reveal
        /// methods all read or drive this one instance.
        /// </summary>
        [SerializeField]
        private MatchAdvertiseBonuses m_Bonuses;

        /// <summary>
        /// 全ボーナスリスト.
        /// </summary>
        public List<MatchAdvertiseBonus> AllBonuses
        {
            get
            {
                // MatchAdvertise iterates this list directly to drive the pentagon, so it holds
                // the same entries the reveal animates.
                return m_Bonuses.AllBonuses;
            }
        }

        /// <summary>
        /// ボーナスアニメーションが終了したかを取得する。
        /// </summary>
        public bool IsFinishedBonusAnimation
        {
            get
            {
                return m_Bonuses.IsFinished;
            }
        }

        /// <summary>
        /// チームの情報をセットする
        /// </summary>
        /// <param name="teamName">チーム名</param>
        /// <param name="kadaiManagerId">採用したマネージャーID</param>
        /// <param name="deck">デッキ</param>
        public void SetTeam(MatchDef.TeamSide side, string teamName, int kadaiManagerId, FOX3api.Deck deck, FOX3api.Players players, bool isWinStyle)
        {
            m_TeamName.text = teamName;

            SetCoachImage(kadaiManagerId, 1);

            // 要因レベルの計算
            m_Strength.text = SingletonMono<DeckProxy>.instance.GetDeckPotentialRating(deck).ToString();

            // 戦術画像の計算
            m_TeamTypeIcon.Setup(deck.tactic, true);

            // ボーナス画像
            InitBonuses(side, deck, players, isWinStyle);
        }
        private void InitBonuses(MatchDef.TeamSide side, FOX3api.Deck deck, FOX3api.Players players, bool isWinStyle)
        {
            // Init(side) runs before any Add call so the list is built for this side. The Add
            // calls below run in the order tactic, club, group kadai.
            m_Bonuses.Init(side);

            // Per-parameter bonus values from DeckProxy. They are fetched every time but used only
            // when isWinStyle is true.
            var tacticBonuse = SingletonMono<DeckProxy>.instance.GetBonusEffectsForDeck(deck); // ConfigPlayerPrimaryParameter別のボーナス値.

            if (isWinStyle)
            {
                InitTacticBonuse(deck, tacticBonuse);
            }
            InitClubBonuse(deck, players);
            InitGroupKadaiBonuse(side);
        }

        private void InitTacticBonuse(FOX3api.Deck deck, Dictionary<FOX3api.ConfigPlayerPrimaryParameter, int> bonuses)
        {
            foreach (var item in bonuses)
            {
                var primaryParameter = item.Key;
                int baseParamValue = deck.deckStats.parameters[primaryParameter];
                int increaseParamValue = item.Value;
                // Percentage of the deck's base value, rounded down: a base of 80 and an increase
                // of 12 give floor(15.0) = 15.
                int inreasePercentage = Mathf.FloorToInt((float)increaseParamValue / (float)baseParamValue * 100.0f);
                var tacticBonus = deck.tactic;
                // Parameters with no increase add no bonus entry.
                if (increaseParamValue != 0)
                {
                    m_Bonuses.AddTacticBonus(primaryParameter, increaseParamValue, inreasePercentage, tacticBonus);
                }
            }
        }

        private void InitClubBonuse(FOX3api.Deck deck, FOX3api.Players players)
        {
            // Adds one club bonus per team id in the deck, carrying that team's player count. This
            // is the same mapping PreDownload uses to choose which club icons to fetch.
            var clubBonuse = SingletonMono<DeckProxy>.instance.CalcTeamIdToPlayerCounts(deck, players);
            if (0 < clubBonuse.Count)
            {
                foreach (var item in clubBonuse)
                {
                    int clubId = item.Key;
                    int playerCount = item.Value;
                    m_Bonuses.AddClubBonus(clubId, playerCount);
                }
            }
        }

        private void InitGroupKadaiBonuse(MatchDef.TeamSide side)
        {
            var startMatchOutDto = (FOX3api.StartMatchOutDto)SingletonMono<MatchProxy>.instance.StartMatchOutDto;
            // Group kadais come from the match start response; a null or empty list adds nothing.
            var groupKadais = startMatchOutDto.allMatchGroupKadais;
            if (groupKadais != null && 0 < groupKadais.Count)
            {
                // Player maps to USER and Opponent to OPPONENT, so each panel lists only the group
                // kadais on its own side.
                var goalSide = side == MatchDef.TeamSide.Player ? FOX3api.GoalSide.USER : FOX3api.GoalSide.OPPONENT;
                for (int i = 0, count = groupKadais.Count; i < count; ++i)
                {
                    var groupKadai = groupKadais[i];
                    if (groupKadai.side == goalSide)
                    {
                        int kadaiId = groupKadai.kadaiId;
                        var kadaiItem = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(kadaiId);
                        // Each kadai item has five stat slots, and each is checked separately, so
                        // one kadai can add up to five bonuses.
                        AddCheckGroupKadaiBonus(kadaiItem.primaryStat1Rarity, kadaiItem.primaryStat1Type, kadaiItem);
                        AddCheckGroupKadaiBonus(kadaiItem.primaryStat2Rarity, kadaiItem.primaryStat2Type, kadaiItem);
                        AddCheckGroupKadaiBonus(kadaiItem.primaryStat3Rarity, kadaiItem.primaryStat3Type, kadaiItem);
                        AddCheckGroupKadaiBonus(kadaiItem.primaryStat4Rarity, kadaiItem.primaryStat4Type, kadaiItem);
                        AddCheckGroupKadaiBonus(kadaiItem.primaryStat5Rarity, kadaiItem.primaryStat5Type, kadaiItem);
                    }
                }
            }
        }

        private void AddCheckGroupKadaiBonus(int primaryRarity, FOX3api.ConfigPlayerPrimaryParameter primaryParameter, FOX3api.ConfigKadaiItem kadaiItem)
        {
            // A rarity of 0 marks an empty slot. The configured reward must also be positive
            // before a bonus is added.
            if (primaryRarity != 0)
            {
                var rarityReward = SingletonMono<KadaiProxy>.instance.GetConfigKadaiPlayerParameterRarity(primaryRarity);
                int bonusValue = rarityReward.reward;
                if (0 < bonusValue)
                {
                    m_Bonuses.AddGroupKadaiBonus(primaryParameter, rarityReward.rewardType, bonusValue, kadaiItem);
                }
            }
        }

        /// <summary>
        /// 監督フェイス画像を設定する
        /// </summary>
        /// <param name="kadaiManagerId">監督ID</param>
        /// <param name="typeId">タイプID</param>
        private void SetCoachImage(int kadaiManagerId, int typeId)
        {
            // Clears the previous face first, so calling SetTeam again on a reused panel replaces
            // the image instead of stacking another.
            GameObjectHelper.DestroyAllChildren(m_ManagerImageParent.transform);

            // Depth is copied from the parent widget so the face draws at the same layer as its
            // container.
            var options = new KadaiManagerItem.Options
            {
                configKadaiManager = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(kadaiManagerId),
                faceType = KadaiManagerItem.FaceType.Normal,
                scale = Vector3.one,
                depth = m_ManagerImageParent.depth,
                isSyncLoadAsset = true, // この中でDestoryするのでコールバック使うと意図しない検知に
            };
            KadaiManagerItem.Create(m_ManagerImageParent.gameObject, options);
        }

        /// <summary>
        /// マッチ広告ボーナス表示件数を取得する。
        /// </summary>
        /// <param name="bonusType">bonus type</param>
        /// <returns></returns>
        public int GetMatchAdvertiseBonusCount(MatchAdvertiseBonusTypes bonusType)
        {
            // Returns how many bonuses of this type are in the list; Animate uses the larger of
            // the two sides' counts as its loop bound.
            return m_Bonuses.GetBonusCount(bonusType);
        }

        /// <summary>
        /// 次のマッチ広告ボーナスをアニメーションする。
        /// </summary>
        /// <param name="bonusType">bonus type</param>
        /// <returns>ボーナス.</returns>
        public MatchAdvertiseBonus AnimateNextBonus(MatchAdvertiseBonusTypes bonusType)
        {
            // Returns whatever MatchAdvertiseBonuses.NextBonus returns for this type.
            return m_Bonuses.NextBonus(bonusType);
        }

        /// <summary>
        /// アニメーションをスキップする.
        /// </summary>
        public void SkipAnimations()
        {
            m_Bonuses.SkipAnimations();
        }
    }
}
