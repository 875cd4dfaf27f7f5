/*
 * Holds state that lives only for one match: the play mode, which Side the local user is, the
 * stadium settings, and per-team player data keyed by inventory id. Create adds the component and
 * runs Init, which seeds an empty inner dictionary for both TeamSide values. UpdateDeck must
 * follow before the data dictionaries hold any players. Deck and player lookups share one rule:
 * the Player team uses the locally chosen deck and the Opponent team uses the first deck from the
 * selected opponent's quest status. With no selected opponent, the chosen deck serves the Opponent
 * too.
 */
using System.Collections.Generic;
using UnityEngine;
using FOX3api;
using Torravan;

namespace JuegoMatch
{
    /// <summary>
    /// 試合中のみ利用する状態を保持するクラス
    /// </summary>
    public class MatchWork : SingletonMono<MatchWork>
    {
        public enum PlayMode
        {
            Normal,
            Tutorial,
            Edit,
        }

        public PlayMode playeMode;

        public MatchDef.Side mySide;

        /// <summary>
        /// The outer key is the team and the inner key is the inventory id of each player in that
        /// team's deck position map. Filled by CreateDummyMatchPlayerData.
        /// </summary>
        public Dictionary<MatchDef.TeamSide, Dictionary<int, MatchPlayerData>> matchPlayerData = new Dictionary<MatchDef.TeamSide, Dictionary<int, MatchPlayerData>>();

        /// <summary>
        /// Same shape as matchPlayerData, but holds the players from the deck's substitute list.
        /// Filled by CreateDummySubPlayerData.
        /// </summary>
        public Dictionary<MatchDef.TeamSide, Dictionary<int, MatchPlayerData>> subPlayerData = new Dictionary<MatchDef.TeamSide, Dictionary<int, MatchPlayerData>>();

        public StadiumType stadiumType;
        public StadiumLightingType stdaiumLightingType;

        /// <summary>
        /// 試合相手のサイド
        /// </summary>
        public MatchDef.Side rivalSide { get { return MatchDef.GetOtherSide(mySide); } }

        public bool IsMyHome { get { return mySide == MatchDef.Side.Home; } }

        public static MatchWork Create(GameObject go)
        {
            var inst = go.AddComponent<MatchWork>();
            // Init must run before the Create methods, because they index matchPlayerData and
            // subPlayerData by team and would throw KeyNotFoundException on a missing team key.
            inst.Init();

            return inst;
        }

        /// <summary>
        /// Work初期化
        /// </summary>
        private void Init()
        {
            // Only the Player and Opponent keys are created, so indexing with any other TeamSide
            // value throws.
            matchPlayerData[MatchDef.TeamSide.Player] = new Dictionary<int, MatchPlayerData>();
            matchPlayerData[MatchDef.TeamSide.Opponent] = new Dictionary<int, MatchPlayerData>();

            subPlayerData[MatchDef.TeamSide.Player] = new Dictionary<int, MatchPlayerData>();
            subPlayerData[MatchDef.TeamSide.Opponent] = new Dictionary<int, MatchPlayerData>();
        }


        /// <summary>
        /// データ更新
        /// </summary>
        public void UpdateDeck()
        {
            // Rebuilds both dictionaries for both teams from the current deck sources. Each
            // builder clears its dictionary first, so repeated calls replace entries rather than
            // accumulate them.
            CreateDummyMatchPlayerData(MatchDef.TeamSide.Player);
            CreateDummyMatchPlayerData(MatchDef.TeamSide.Opponent);

            CreateDummySubPlayerData(MatchDef.TeamSide.Player);
            CreateDummySubPlayerData(MatchDef.TeamSide.Opponent);
        }
        /// <summary>
        /// Looks up an inventory id in the locally chosen deck's position map and returns -1 when
        /// it is absent. Example: with the map {101→3}, invId 101 gives 3 and invId 202 gives -1.
        /// </summary>
        private int GetPositionId(int invId)
        {
            Deck deck = MatchProxy.instance.GetChosenDeck();
            int positionId = -1;
            if (deck.playersInvIdToPositions.ContainsKey(invId))
            {
                positionId = deck.playersInvIdToPositions[invId];
            }

            return positionId;
        }


        /// <summary>
        /// チームサイドから使用するデッキを取得する
        /// </summary>
        /// <param name="teamSide">TeamSide</param>
        /// <returns>デッキ</returns>
        public Deck GetUseDeck(MatchDef.TeamSide teamSide)
        {
            if (teamSide == MatchDef.TeamSide.Player)
            {
                Deck deck = MatchProxy.instance.GetChosenDeck();
                return deck;
            }
            PublicUser user = MatchProxy.instance.GetSelectOpponent();
            if (user != null)
            {
                Deck deck = MatchProxy.GetFirstDeckFromQuestStatus(user);

                return deck;
            }

            // When the Opponent team has no selected opponent, it falls through to the chosen
            // deck, so both teams then share one deck.
            Deck deck2 = MatchProxy.instance.GetChosenDeck();

            return deck2;
        }

        /// <summary>
        /// TeamSideから、デッキ内の場所IDを取得する
        /// </summary>
        /// <param name="teamSide">TeamSide</param>
        /// <param name="invId">選手のInventoryID</param>
        /// <returns>positionのid</returns>
        public int GetPositionId(MatchDef.TeamSide teamSide, int invId)
        {
            if (teamSide == MatchDef.TeamSide.Player)
            {
                return GetPositionId(invId);
            }

            PublicUser user = MatchProxy.instance.GetSelectOpponent();

            if (user != null)
            {
                Deck deck = MatchProxy.GetFirstDeckFromQuestStatus(user);

                // This logs a warning and returns -1 when the id is absent, like the player side.
                if (!deck.playersInvIdToPositions.ContainsKey(invId))
                {
                    DebugUtils.LogWarning("no invid", DebugUtils.Hockey.SEND_NEVER);
                    return -1;
                }

                int positionId = deck.playersInvIdToPositions[invId];

                return positionId;
            }

            // With no selected opponent, the Opponent team is resolved against the chosen deck as
            // well.
            return GetPositionId(invId);
        }


        /// <summary>
        /// A reverse lookup by a linear scan of the position map: it returns the first inventory id
        /// whose position equals positionId, or -1 if none does. If two ids share a position, the
        /// one returned depends on dictionary enumeration order.
        /// </summary>
        private int GetInventoryId(int positionId)
        {
            Deck deck = MatchProxy.instance.GetChosenDeck();
            int inventoryId = -1;

            foreach (KeyValuePair<int, int> item in deck.playersInvIdToPositions)
            {
                if (item.Value == positionId)
                {
                    return item.Key;
                }
            }

            return inventoryId;
        }

        /// <summary>
        /// TeamSideから、デッキからinventorryを取得する
        /// </summary>
        /// <param name="teamSide">TeamSide</param>
        /// <param name="positionId">選手がいるデッキの場所番号</param>
        /// <returns>選手のInventoryID</returns>
        public int GetInventoryId(MatchDef.TeamSide teamSide, int positionId)
        {
            if (teamSide == MatchDef.TeamSide.Player)
            {
                return GetInventoryId(positionId);
            }

            // The Opponent side repeats the same scan over the selected opponent's first deck.
            // With no opponent, it scans the chosen deck.
            PublicUser user = MatchProxy.instance.GetSelectOpponent();

            if (user != null)
            {
                Deck deck = MatchProxy.GetFirstDeckFromQuestStatus(user);
                int inventoryId = -1;

                foreach (KeyValuePair<int, int> item in deck.playersInvIdToPositions)
                {
                    if (item.Value == positionId)
                    {
                        return item.Key;
                    }
                }

                return inventoryId;
            }


            return GetInventoryId(positionId);
        }

        /// <summary>
        /// Resolves the game Player and its ConfigPlayer for one inventory id, both taken from the
        /// same branch. The Player team uses the local player store, a selected opponent uses that
        /// opponent's player map, and otherwise a placeholder pair is built.
        /// </summary>
        private ConfigPlayer GetConfigPlayer(MatchDef.TeamSide teamSide, int invId, out Player player)
        {
            ConfigPlayer configPlayer;

            if (teamSide == MatchDef.TeamSide.Player)
            {
                player = PlayerProxy.instance.GetLocalPlayer(invId);
                // The config entry is found through the player's id, not through the inventory id.
                configPlayer = PlayerProxy.instance.GetPlayerByConfigId(player.id);
                return configPlayer;
            }

            PublicUser user = MatchProxy.instance.GetSelectOpponent();
            if (user != null)
            {
                // Indexing directly requires invId to be present in the opponent's player map.
                player = user.players.playersByInventoryId[invId];
                configPlayer = PlayerProxy.instance.GetPlayerByConfigId(player.id);
                return configPlayer;
            }

            // Placeholder for when there is no selected opponent: an empty Player and a
            // ConfigPlayer named from side and id. For example, if GetSide returns Home and invId
            // is 101, the name and short name are both "Home:101".
            player = new Player();
            MatchDef.Side side = MatchDef.GetSide(teamSide);
            configPlayer = new ConfigPlayer();
            configPlayer.name = side + ":" + invId;
            configPlayer.nameShort = configPlayer.name;

            return configPlayer;        
        }

        public void CreateDummyMatchPlayerData(MatchDef.TeamSide teamSide)
        {
            // Clears first, so entries from an earlier deck do not remain.
            matchPlayerData[teamSide].Clear();

            Deck deck = null;
            if (teamSide == MatchDef.TeamSide.Player)
            {
                deck = MatchProxy.instance.GetChosenDeck();
            }
            else
            {
                PublicUser user = MatchProxy.instance.GetSelectOpponent();
                if (user != null)
                {
                    deck = MatchProxy.GetFirstDeckFromQuestStatus(user);
                }
                else
                {
                    deck = MatchProxy.instance.GetChosenDeck();
                }
            }

            // Creates one entry per deck position key. Entries whose ConfigPlayer lookup returns
            // null are skipped, so the dictionary can hold fewer players than the deck lists.
            foreach (KeyValuePair<int, int> item in deck.playersInvIdToPositions)
            {
                int invId = item.Key;
                MatchPlayerData data = new MatchPlayerData();

                Player player;
                data.configPlayer = GetConfigPlayer(teamSide, invId, out player);

                if (data.configPlayer == null)
                {
                    continue;
                }

                data.player = player;
                matchPlayerData[teamSide][invId] = data;
            }
        }

        /// <summary>
        /// Builds substitute entries from the deck's substitutesByInvId list. When that list is
        /// null, the team's dictionary stays empty after clearing.
        /// </summary>
        private void CreateDummySubPlayerData(MatchDef.TeamSide teamSide)
        {
            subPlayerData[teamSide].Clear();

            Deck deck = null;
            if (teamSide == MatchDef.TeamSide.Player)
            {
                deck = MatchProxy.instance.GetChosenDeck();

                // The player side checks substitutesByInvId for null, as do the opponent
                // branches below.
                if (deck.substitutesByInvId != null)
                {
                    for (int i = 0, max = deck.substitutesByInvId.Count; i < max; ++i)
                    {
                        int invId = deck.substitutesByInvId[i];

                        MatchPlayerData data = new MatchPlayerData();
                        Player player;
                        // Player substitutes get both a Player and a ConfigPlayer, and they are
                        // stored even when the ConfigPlayer is null.
                        data.configPlayer = GetConfigPlayer(teamSide, invId, out player);
                        data.player = player;
                        subPlayerData[teamSide][invId] = data;
                    }
                }
            }
            else
            {
                PublicUser user = MatchProxy.instance.GetSelectOpponent();
                // The Opponent side has one more fallback here: when no opponent is selected and
                // selectQuestLeagueMatch is set, that match's opponent is used.
                if (user == null)
                {
                    if (MatchProxy.instance.selectQuestLeagueMatch != null)
                    {
                        user = MatchProxy.instance.selectQuestLeagueMatch.opponent;
                    }
                }

                if (user != null)
                {
                    deck = MatchProxy.GetFirstDeckFromQuestStatus(user);
                    if (deck.substitutesByInvId != null)
                    {
                        for (int i = 0, max = deck.substitutesByInvId.Count; i < max; ++i)
                        {
                            int invId = deck.substitutesByInvId[i];

                            // Opponent substitutes store only the Player; configPlayer is not
                            // assigned here.
                            Player player = MatchProxy.GetOpponentPlayerFromInventoryId(user, invId);
                            MatchPlayerData data = new MatchPlayerData();
                            data.player = player;
                            // A repeated inventory id in the list overwrites the earlier entry for
                            // that id.
                            subPlayerData[teamSide][invId] = data;
                        }
                    }
                }
                else
                {

                    // With no opponent at all, substitutes come from the chosen deck and the local
                    // player store, again without a ConfigPlayer.
                    deck = MatchProxy.instance.GetChosenDeck();

                    if (deck.substitutesByInvId != null)
                    {
                        for (int i = 0, max = deck.substitutesByInvId.Count; i < max; ++i)
                        {
                            int invId = deck.substitutesByInvId[i];

                            Player player = PlayerProxy.instance.GetLocalPlayer(deck.substitutesByInvId[i]);
                            MatchPlayerData data = new MatchPlayerData();
                            data.player = player;
                            subPlayerData[teamSide][invId] = data;

                        }
                    }
                }
            }
        }


        private void Update()
        {

        }
    }
}
