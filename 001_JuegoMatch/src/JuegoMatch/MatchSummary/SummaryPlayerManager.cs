/*
 * Tracks the match summary's player display objects for both teams and passes per-player effects
 * on to them. Two maps are kept per side: on-field players keyed by inventory id, and substitutes'
 * stamina keyed by inventory id. Create must run first so that Init builds both maps. Callers that
 * only know a position id go through the current deck (the chosen deck for the user side, the
 * opponent deck otherwise) to get an inventory id, then look the player up. For substitutions, the
 * user side is rebuilt from a whole new deck, while the opponent side is patched one swap at a
 * time. Most effect methods look up one player and delegate to it. Two of them start coroutines
 * that wait a given number of seconds and then call a callback.
 */
using System.Collections.Generic;
using UnityEngine;
using FOX3api;
using Torravan;
using System;
using JuegoMatch;

namespace JuegoMatch.MatchSummary
{
    /// <summary>
    /// サマリー時の選手の状態を管理する
    /// プレイヤーのチームと相手チームで分ける際は、
    /// 関数に選手のチームを識別するIDを引数にする
    /// </summary>
    public class SummaryPlayerManager : SingletonMono<SummaryPlayerManager>
    {
        #region members
        /// <summary>
        /// On-field players per side, keyed by inventory id. The substitution methods keep each
        /// SummaryPlayer's InventoryId equal to its key.
        /// </summary>
        Dictionary<MatchDef.TeamSide, Dictionary<int, SummaryPlayer>> m_InventoryIdToPlayerItem;
        /// <summary>
        /// Substitute stamina per side, keyed by inventory id. ModifyUserPlayers merges both maps
        /// with Add, which throws if one inventory id is in both.
        /// </summary>
        Dictionary<MatchDef.TeamSide, Dictionary<int, int>> m_SubPlayerInvIdToStaminas;
        #endregion

        /// <summary>
        /// 初期化を行う
        /// </summary>
        public static SummaryPlayerManager Create(GameObject go)
        {
            // The component must already be on go; Init builds the maps that every other method
            // indexes.
            var manager = go.GetComponent<SummaryPlayerManager>();
            manager.Init();
            return manager;
        }

        /// <summary>
        /// データの初期化
        /// </summary>
        private void Init()
        {
            // サマリープレイヤーの格納データ初期化
            m_InventoryIdToPlayerItem = new Dictionary<MatchDef.TeamSide, Dictionary<int, SummaryPlayer>> {
                { MatchDef.TeamSide.Player,     new Dictionary<int, SummaryPlayer>() },
            { MatchDef.TeamSide.Opponent,   new Dictionary<int, SummaryPlayer>() }
        };
            // サブプレイヤーの格納データ初期化
            m_SubPlayerInvIdToStaminas = new Dictionary<MatchDef.TeamSide, Dictionary<int, int>> {
                { MatchDef.TeamSide.Player,     new Dictionary<int, int>() },
                { MatchDef.TeamSide.Opponent,   new Dictionary<int, int>() }
            };
        }

        #region find convert
        /// <summary>
        /// インベントリーIDからポジションIDを探す
        /// </summary>
        /// <param name="inventoryId">インベントリーID</param>
        /// <returns>ポジションID</returns>
        private int FindPositionIdByInventoryId(MatchDef.TeamSide side, int inventoryId)
        {
            // The user side reads the chosen deck and the opponent side reads the opponent deck;
            // the other lookups below use the same rule.
            var deck = (side == MatchDef.TeamSide.Player) ? MatchProxy.instance.GetChosenDeck() : MatchProxy.instance.GetOpponentDeck();
            // A missing inventory id makes the indexer throw. The error is logged and -1 is
            // returned as the position instead.
            try
            {
                return deck.playersInvIdToPositions[inventoryId];
            }
            catch (Exception e)
            {
                DebugUtils.LogError(e.ToString(), DebugUtils.Hockey.SEND_ALWAYS);
                return -1;
            }
        }

        /// <summary>
        /// ポジションIDからインベントリーIDに直す
        /// </summary>
        /// <param name="side">選手のチーム</param>
        /// <param name="positionid">ポジションID</param>
        /// <returns>インベントリID</returns>
        private int FindInventoryByPositionId(MatchDef.TeamSide side, int positionid)
        {
            var deck = (side == MatchDef.TeamSide.Player) ? MatchProxy.instance.GetChosenDeck() : MatchProxy.instance.GetOpponentDeck();

            return DeckProxy.instance.GetInventoryIdByPositionId(deck, positionid);
        }

        /// <summary>
        /// インベントリーIDからサマリープレイヤーを返す
        /// </summary>
        /// <param name="inventoryId">インベントリーID</param>
        /// <returns>サマリーに表示するプレイヤー</returns>
        private SummaryPlayer GetSummaryPlayer(MatchDef.TeamSide side, int inventoryId)
        {
            // These checks only log diagnostics, including whether the id is at least in that
            // side's deck. The indexer below still runs and throws on a missing side or id.
            if( m_InventoryIdToPlayerItem==null || m_InventoryIdToPlayerItem.ContainsKey(side) == false || m_InventoryIdToPlayerItem[side].ContainsKey(inventoryId) == false ) {
                DebugUtils.LogError( "Unknown player: side=" + side + ", inventoryId=" + inventoryId, DebugUtils.Hockey.SEND_ALWAYS );
                var deck = (side == MatchDef.TeamSide.Player) ? MatchProxy.instance.GetChosenDeck() : MatchProxy.instance.GetOpponentDeck();
                if( deck.playersInvIdToPositions.ContainsKey(inventoryId) ) {
                    DebugUtils.LogError( "[" + side + "] Player exists in chosen deck", DebugUtils.Hockey.SEND_ALWAYS );
                } else {
                    DebugUtils.LogError( "[" + side + "] Player doesn't exist in chosen deck", DebugUtils.Hockey.SEND_ALWAYS );
                }
            }

            return m_InventoryIdToPlayerItem[side][inventoryId];
        }
        #endregion

        #region interface
        /// <summary>
        /// サマリープレイヤーの格納データ初期化
        /// </summary>
        public void Clear()
        {
            // Resets each player object; the maps keep all their entries.
            foreach( var item in m_InventoryIdToPlayerItem[MatchDef.TeamSide.Player] ) {
                item.Value.Clear();
            }
            foreach (var item in m_InventoryIdToPlayerItem[MatchDef.TeamSide.Opponent]) {
                item.Value.Clear();
            }

            // Runs after the per-player resets.
            HideAllKadaiIcons();
        }

        /// <summary>
        /// プレイヤーをセットする
        /// </summary>
        /// <param name="player">プレイヤー</param>
        public void AddPlayer(SummaryPlayer player)
        {
            MatchDef.TeamSide side = player.TeamSide;

            int invId = player.InventoryId;
            // Add throws on a duplicate inventory id, so each player can be registered once per
            // side until the map is replaced.
            m_InventoryIdToPlayerItem[side].Add(invId, player);

            DebugUtils.Log("[" + side + "] i=" + invId + ", p=" + player.PositionId, DebugUtils.Hockey.SEND_NEVER);
        }

        /// <summary>
        /// サブプレイヤーをセットする
        /// </summary>
        /// <param name="side">プレイヤーのチーム</param>
        /// <param name="inventoryId">インベントリーID</param>
        /// <param name="staminaPercentage">スタミナ</param>
        public void AddSubPlayer(MatchDef.TeamSide side, int inventoryId, int staminaPercentage)
        {
            // Throws if the same inventory id is registered twice as a substitute on one side.
            m_SubPlayerInvIdToStaminas[side].Add(inventoryId, staminaPercentage);
            DebugUtils.Log("[" + side + "] i=" + inventoryId, DebugUtils.Hockey.SEND_NEVER);
        }

        /// <summary>
        /// 選手交代を反映させる
        /// </summary>
        /// <param name="deck">交代後のデッキ</param>
        public void ModifyUserPlayers(FOX3api.Deck deck)
        {
            // Rebuilds the user side after substitutions from the new deck. The existing display
            // objects are reused by position, and stamina follows the inventory id.
            var players = new Dictionary<int, SummaryPlayer>();
            var substitutes = new Dictionary<int, int>();

            MatchDef.TeamSide side = MatchDef.TeamSide.Player;

            var beforePlayers = new Dictionary<int, SummaryPlayer>();
            var staminas = new Dictionary<int, int>(); 

            foreach (var item in m_InventoryIdToPlayerItem[side])
            {
                int invId = item.Key;
                SummaryPlayer summaryPlayer = item.Value;

                // Keyed by position: the object at a position stays there and only takes on the
                // new occupant. Two players with the same PositionId make Add throw.
                beforePlayers.Add(summaryPlayer.PositionId, summaryPlayer);
                // Stamina is pooled from on-field and substitute players, so a player coming off
                // the bench keeps the value recorded for them.
                staminas.Add(invId, summaryPlayer.Stamina);
            }
            foreach (var item in m_SubPlayerInvIdToStaminas[side])
            {
                int invId = item.Key;
                int stamina = item.Value;

                staminas.Add(invId, stamina);
            }

            foreach (var item in deck.playersInvIdToPositions)
            {
                int invId = item.Key;
                int positionId = item.Value;

                // Worked case: inv 10 at position 3 with stamina 60 is replaced by substitute inv
                // 20 with stamina 90. The new deck maps 20 to 3, so the object at position 3
                // becomes inv 20 with stamina 90. Throws if the deck names a position or inventory
                // id that was not present before.
                var summaryPlayer = beforePlayers[positionId];
                summaryPlayer.InventoryId = invId;
                summaryPlayer.Stamina = staminas[invId];

                players.Add(invId, summaryPlayer);
            }

            // Substitutes come from the deck's list, with stamina looked up in the pooled map. In
            // the case above, 10 goes to the bench with 60.
            for( int i = 0, n = deck.substitutesByInvId.Count; i < n; ++i )
            { 
                int inventoryId = deck.substitutesByInvId[i];
                int stamina = staminas[inventoryId];

                substitutes.Add(inventoryId, stamina);
            }

            // Both maps are replaced at once, so lookups after this call see only the new deck's
            // players.
            m_InventoryIdToPlayerItem[side] = players;
            m_SubPlayerInvIdToStaminas[side] = substitutes;
        }

        /// <summary>
        /// 選手交代
        /// </summary>
        /// <param name="inInvId">選手が出場する側</param>
        /// <param name="outInvId">選手が下がる側</param>
        public void SubstituteOpponentPlayer(int inInvId, int outInvId)
        {
            // Only opponent substitutions go through here, one swap per call; the user side uses
            // ModifyUserPlayers.
            MatchDef.TeamSide side = MatchDef.TeamSide.Opponent;

            DebugUtils.Log("[" + side + "] Substitute: in=" + inInvId + ", out=" + outInvId, DebugUtils.Hockey.SEND_NEVER);

            SummaryPlayer summaryPlayer = GetSummaryPlayer(side, outInvId);
            // Reads the incoming player's bench stamina before the maps change.
            int stamina = m_SubPlayerInvIdToStaminas[side][inInvId];

            DebugUtils.Assert(m_InventoryIdToPlayerItem[side].ContainsKey(outInvId), "not found the out-player in stamem: outInvId=" + outInvId, DebugUtils.Hockey.SEND_ALWAYS);
            DebugUtils.Assert(!m_InventoryIdToPlayerItem[side].ContainsKey(inInvId), "already exists the in-player in stamem: inInvId=" + inInvId, DebugUtils.Hockey.SEND_ALWAYS);
            // The same display object stays on screen and is re-keyed from the outgoing player to
            // the incoming one.
            m_InventoryIdToPlayerItem[side].Remove(outInvId);
            m_InventoryIdToPlayerItem[side].Add(inInvId, summaryPlayer);

            summaryPlayer.InventoryId = inInvId;
            // The position comes from the current opponent deck. If inInvId is not in that deck,
            // FindPositionIdByInventoryId returns -1.
            summaryPlayer.PositionId = FindPositionIdByInventoryId(side, inInvId);      // Position(アイテムの位置)も新しいやつに入れかえないとだめ

            DebugUtils.Assert(m_SubPlayerInvIdToStaminas[side].ContainsKey(inInvId), "not found the in-player in submem: inInvId=" + inInvId, DebugUtils.Hockey.SEND_ALWAYS);
            DebugUtils.Assert(!m_SubPlayerInvIdToStaminas[side].ContainsKey(outInvId), "already exists the out-player in submem: outInvId=" + outInvId, DebugUtils.Hockey.SEND_ALWAYS);
            m_SubPlayerInvIdToStaminas[side].Remove(inInvId);
            // The outgoing player's stamina is saved to the bench while summaryPlayer.Stamina
            // still holds it, and the next line then completes the swap. If out had 60 and in had
            // 90, the bench gets 60 and the object shows 90.
            m_SubPlayerInvIdToStaminas[side].Add(outInvId, summaryPlayer.Stamina);

            summaryPlayer.Stamina = stamina;
        }

        /// <summary>
        /// インベントリーIDからサマリープレイヤーを返す（外部公開用）
        /// </summary>
        /// <param name="side">選手のチーム</param>
        /// <param name="inventoryId">インベントリーID</param>
        /// <returns>サマリーに表示するプレイヤー</returns>
        public SummaryPlayer GetPlayerByInventoryId(MatchDef.TeamSide side, int inventoryId)
        {
            return GetSummaryPlayer(side, inventoryId);
        }

        /// <summary>
        /// ポジションIDからサマリープレイヤーを返す（外部公開用）
        /// </summary>
        /// <param name="side">選手のチーム</param>
        /// <param name="positionId">ポジションID</param>
        /// <returns>サマリーに表示するプレイヤー</returns>
        public SummaryPlayer GetPlayerByPositionId(MatchDef.TeamSide side, int positionId)
        {
            // The position is turned into an inventory id through that side's deck, so this call
            // follows the deck's current assignment.
            int inventoryId = FindInventoryByPositionId(side, positionId);
            return GetPlayerByInventoryId(side, inventoryId);
        }

        /// <summary>
        /// 両チームの選手のテクスチャを貼る
        /// </summary>
        /// <param name="texture">テクスチャ</param>
        public void SetPlayersTexture(Texture texture)
        {
            // ユーザチームのプレイヤーを描画
            List<SummaryPlayer> userPlayers = new List<SummaryPlayer>(m_InventoryIdToPlayerItem[MatchDef.TeamSide.Player].Values);
            // Sorting by PositionId gives the ascending position order that
            // SummaryPlayerItemsCreator used to lay out each side, so i is the player's rank
            // within their team.
            userPlayers.Sort((a, b) => (a.PositionId - b.PositionId));

            {
                int n = userPlayers.Count;
                for( int i = 0; i < n; ++i ) {
                    userPlayers[i].SetPlayerItemTexture(texture, i);
                }
            }

            // 相手チームのプレイヤーを描画
            List<SummaryPlayer> opponentPlayers = new List<SummaryPlayer>(m_InventoryIdToPlayerItem[MatchDef.TeamSide.Opponent].Values);
            // The index starts again at 0 for the opponent team.
            opponentPlayers.Sort((a, b) => (a.PositionId - b.PositionId));

            {
                int n = opponentPlayers.Count;
                for( int i = 0; i < n; ++i ) {
                    opponentPlayers[i].SetPlayerItemTexture(texture, i);
                }
            }
        }
        /// <summary>
        /// 対象プレイヤーの肌のmaterialを取得する
        /// </summary>
        /// <param name="side">選手側</param>
        /// <param name="inventoryId">インベントリーID</param>
        /// <returns>指定プレイヤーの肌のmaterial</returns>
        public Material GetMaterial(MatchDef.TeamSide side, int inventoryId)
        {
            // Returns the player's ColorMaterial; throws if the player is not on the field.
            return GetSummaryPlayer(side, inventoryId).ColorMaterial;
        }

        /// <summary>
        /// 対象プレイヤーの肌のmaterialを変更する
        /// </summary>
        /// <param name="side">選手側</param>
        /// <param name="inventoryId">インベントリーID</param>
        /// <param name="material">設定する肌のmaterial</param>
        public void SetMaterial(MatchDef.TeamSide side, int inventoryId, Material material)
        {
            GetSummaryPlayer(side, inventoryId).ColorMaterial = material;
        }

        /// <summary>
        /// 各選手に対する、指定されたサマリー用演出に対応したスキル名演出、
        /// カットイン演出の表示タイプを変更する
        /// </summary>
        /// <param name="side">対象の選手チーム</param>
        /// <param name="type">サマリー用の演出タイプ</param>
        public void SetSceneType(MatchDef.TeamSide side, MatchSummarySceneTypes type)
        {
            // Every player on both teams gets the same side and type, and each player's
            // SetSceneType decides what it shows.
            foreach (var item in m_InventoryIdToPlayerItem[MatchDef.TeamSide.Player])
            {
                item.Value.SetSceneType(side, type);
            }
            foreach (var item in m_InventoryIdToPlayerItem[MatchDef.TeamSide.Opponent])
            {
                item.Value.SetSceneType(side, type);
            }
        }

        /// <summary>
        /// 全選手のスタミナの変更
        /// </summary>
        /// <param name="playerInfo">チームごとの選手情報</param>
        public void SetAllPlayersStamina(Dictionary<MatchDef.TeamSide, Dictionary<int, TurnSummary.PlayerInfo>> playerInfo)
        {
            // Only on-field players can be updated here; an inventory id that is only on the bench
            // makes GetSummaryPlayer throw.
            foreach (var kvp in playerInfo)
            {
                MatchDef.TeamSide teamSide = kvp.Key;
                foreach (var player in kvp.Value) {
                    int inventoryId = player.Value.InventoryId;
                    int staminaPercentage = player.Value.staminaPercentage;

                    GetSummaryPlayer(teamSide, inventoryId).Stamina = staminaPercentage;
                }
            }
        }

        /// <summary>
        /// 対象の現在スタミナを取得
        /// </summary>
        /// <param name="side">取得する側</param>
        /// <param name="inventoryId">該当の選手インベントリーId</param>
        public int GetStaminaByInventoryId(MatchDef.TeamSide side, int inventoryId)
        {
            // Checks on-field players first, then the bench. An id in neither map throws.
            if ( m_InventoryIdToPlayerItem[side].ContainsKey(inventoryId) ) {
                return GetSummaryPlayer(side, inventoryId).Stamina;
            } else {
                return m_SubPlayerInvIdToStaminas[side][inventoryId];
            }
        }

        /// <summary>
        /// チームのポジションIDとその選手のスタミナ値の辞書を返す（選手交代を考慮しない場合）
        /// </summary>
        /// <param name="side">取得する側</param>
        public Dictionary<int, int> GetPositionIdToStamina(MatchDef.TeamSide side)
        {
            var teamPositionIdToStamina = new Dictionary<int, int>();
            foreach (var item in m_InventoryIdToPlayerItem[side])
            {
                var player = item.Value;

                // Add throws if two on-field players share a PositionId. After a substitution, the
                // entry at a position holds the current occupant's stamina.
                teamPositionIdToStamina.Add(player.PositionId, player.Stamina);
            }

            return teamPositionIdToStamina;
        }

        /// <summary>
        /// 説明をする為のスキル名の発動を行う
        /// </summary>
        /// <param name="side">アクションした側</param>
        /// <param name="inventoryId">アクションしたプレイヤー</param>
        /// <param name="action">スキル名</param>
        public void ShowActionName(MatchDef.TeamSide side, int inventoryId, PlayerActionType action)
        {
            GetSummaryPlayer(side, inventoryId).ShowActionName(action);
        }

        /// <summary>
        /// ゴール時に輝く選手のライト演出を表示
        /// </summary>
        /// <param name="side">アクションした側</param>
        /// <param name="inventoryId">アクションしたプレイヤー</param>
        public void ShowJuegoPointGetLight(MatchDef.TeamSide side, int inventoryId)
        {
            GetSummaryPlayer(side, inventoryId).ShowJuegoPointGetLight();
        }

        /// <summary>
        /// Turns a kadai's target team into an absolute side: FRIEND means the acting side, any
        /// other value means the other side. An opponent kadai with FRIEND targets Opponent; an
        /// opponent kadai with any other target team targets Player.
        /// </summary>
        private MatchDef.TeamSide ToKadaiTargetSide(MatchDef.TeamSide side, FOX3api.ConfigKadaiItem kadaiItem)
        {
            if (side == MatchDef.TeamSide.Player)
            {
                if (kadaiItem.targetTeam == FOX3api.ConfigTargetTeam.FRIEND) {
                    return MatchDef.TeamSide.Player;
                } else {
                    return MatchDef.TeamSide.Opponent;
                }
            } else
            {
                if (kadaiItem.targetTeam == FOX3api.ConfigTargetTeam.FRIEND) {
                    return MatchDef.TeamSide.Opponent;
                } else {
                    return MatchDef.TeamSide.Player;
                }

            }
        }

        //----------------------------------------
        // グループカットイン演出周り
        //----------------------------------------

        /// <summary>
        /// グループカットインの効果者の表示を行う
        /// </summary>
        /// <param name="side">アクションした側</param>
        /// <param name="ownerPositionId">効果者のポジションＩＤ</param>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="targetPositionIds">対象の選手のポジションＩＤ</param>
        /// <param name="effect">発動課題のエフェクト設定</param>
        /// <param name="callback">演出が終わった時に呼ばれるコールバック</param>
        public void ShowGroupOwnerKadai(MatchDef.TeamSide side, int ownerPositionId, int kadaiId, List<int> targetPositionIds, FOX3api.PlayerStats effect, Action callback)
        {
            DebugUtils.Log(side + ":" + ownerPositionId + ":" + kadaiId, DebugUtils.Hockey.SEND_NEVER);

            // The owner is resolved on the acting side, while the targets below use targetSide.
            int ownerInvId = FindInventoryByPositionId(side, ownerPositionId);
            Player owner = MatchDef.GetPlayer(side, ownerInvId);
            SummaryPlayer summaryOwner = GetSummaryPlayer(side, ownerInvId);

            ConfigKadaiItem kadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(kadaiId);
            MatchDef.TeamSide targetSide = ToKadaiTargetSide(side, kadaiItem);

            List<Vector3> targetPositions = new List<Vector3>();
            for (int i = 0, n = targetPositionIds.Count; i < n; ++i )
            {
                int targetPositionId = targetPositionIds[i];
                // Position ids are turned into inventory ids using targetSide's deck and
                // looked up on targetSide.
                int targetInvId = FindInventoryByPositionId(targetSide, targetPositionId);

                DebugUtils.Log(side + ":" + targetPositionId + "(" + targetInvId + "):" + kadaiId, DebugUtils.Hockey.SEND_NEVER);

                SummaryPlayer targetPlayer = GetSummaryPlayer(targetSide, targetInvId);
                // Collects the world position of each target's ActualCenter, in the order of
                // targetPositionIds, for the owner's effect.
                targetPositions.Add(targetPlayer.ActualCenter.position);
            }

            summaryOwner.ShowGroupOwnerKadai(owner, kadaiItem, targetPositions, effect, callback);
        }

        /// <summary>
        /// グループカットインの発動対象の表示を行う（コルーチンの起動処理）
        /// </summary>
        /// <param name="side">アクションした側</param>
        /// <param name="positionIds">対象の選手のポジションＩＤ</param>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="effect">発動課題のエフェクト設定</param>
        /// <param name="duration">表示時間</param>
        /// <param name="callback">演出が終わった時に呼ばれるコールバック</param>
        public void ShowGroupKadaiTargets(
            MatchDef.TeamSide side,
            List<int> positionIds,
            int kadaiId,
            FOX3api.PlayerStats effect,
            float duration,
            Action callback
            )
        {
            // Returns at once; the callback runs later, after the coroutine's wait.
            StartCoroutine(
                ShowGroupKadaiTargetsCoroutine(
                    side,
                    positionIds,
                    kadaiId,
                    effect,
                    duration,
                    callback
                )
            );
        }
        /// <summary>
        /// グループカットインの発動対象の表示を行う
        /// </summary>
        /// <param name="side">アクションした側</param>
        /// <param name="positionIds">対象の選手のポジションＩＤ</param>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="effect">発動課題のエフェクト設定</param>
        /// <param name="duration">表示時間</param>
        /// <param name="callback">演出が終わった時に呼ばれるコールバック</param>
        /// <returns></returns>
        private System.Collections.IEnumerator ShowGroupKadaiTargetsCoroutine(
            MatchDef.TeamSide side, 
            List<int> positionIds, 
            int kadaiId,
            FOX3api.PlayerStats effect,
            float duration, 
            Action callback
            )
        {
            for (int i = 0, len = positionIds.Count; i < len; ++i)
            {
                int positionId = positionIds[i];
                // Position ids are resolved on the given side with no FRIEND translation, unlike
                // ShowGroupOwnerKadai, so the caller passes the targets' team.
                int inventoryId = FindInventoryByPositionId(side, positionId);

                DebugUtils.Log(side + ":" + positionId + "(" + inventoryId + "):" + kadaiId, DebugUtils.Hockey.SEND_NEVER);

                //----------------------------------------
                // 課題の対象者をグループカットインのからとして処理
                //----------------------------------------
                var item = GetSummaryPlayer(side, inventoryId);
                var kadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(kadaiId);
                // All targets start their effect in the same frame, and the single wait below
                // covers them together.
                item.ShowGroupTargetKadai(kadaiItem, effect);
            }

            // WaitForSeconds uses scaled time. The callback fires once after the wait, even when
            // positionIds is empty.
            yield return new WaitForSeconds(duration);

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// 全選手のグループ用ライトを消す
        /// </summary>
        /// <param name="side">ライトを消す側</param>
        /// <param name="duration">待ち時間</param>
        /// <param name="callback">演出が終わった時に呼ばれるコールバック</param>
        public void CloseAllLights(MatchDef.TeamSide side, float duration, Action callback)
        {
            StartCoroutine(CloseAllLightsCoroutine(side, duration, callback));
        }

        /// <summary>
        /// 全選手のグループ用ライトを消す（コールチン部分）
        /// </summary>
        /// <param name="side">ライトを消す側</param>
        /// <param name="duration">待ち時間</param>
        /// <param name="callback">演出が終わった時に呼ばれるコールバック</param>
        /// <returns></returns>
        private System.Collections.IEnumerator CloseAllLightsCoroutine(MatchDef.TeamSide side, float duration, Action callback)
        {
            // Only the given side's on-field players are affected. The lights go off at once, and
            // the delay only holds back the callback.
            foreach ( var kvp in m_InventoryIdToPlayerItem[side] )
            {
                var player = kvp.Value;
                player.CloseGroupFrontLight();
            }

            yield return new WaitForSeconds(duration);

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// 課題ドロップ演出を行う
        /// </summary>
        /// <param name="inventoryId">選手のインベントリーId</param>
        /// <param name="kadaiId">課題Id</param>
        public void ShowKadaiDrop(int inventoryId, int kadaiId)
        {
            // Drop, progress and completion effects always use the user team and take an inventory
            // id directly.
            MatchDef.TeamSide side = MatchDef.TeamSide.Player;
            var item = GetSummaryPlayer(side, inventoryId);
            var kadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(kadaiId);
            item.ShowKadaiDropEffect(kadaiItem);
        }

        /// <summary>
        /// 課題インジケータ反映
        /// </summary>
        /// <param name="inventoryId">選手のインベントリーId</param>
        /// <param name="kadaiIds">課題Id</param>
        public void ShowKadaiProgress(int inventoryId, List<int> kadaiIds)
        {
            MatchDef.TeamSide side = MatchDef.TeamSide.Player;
            var summaryPlayer = GetSummaryPlayer(side, inventoryId);
            // The player data from MatchDef is passed alongside the display object so the icons
            // can use both.
            var player = MatchDef.GetPlayer(side, inventoryId);

            int kadaiCount      = kadaiIds.Count;
            var kadaiItems      = new List<ConfigKadaiItem>(kadaiCount);

            // Kadai items are resolved in the order of kadaiIds and passed on in that order.
            for( int i = 0; i < kadaiCount; ++i )
            {
                var kadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(kadaiIds[i]);
                kadaiItems.Add(kadaiItem);
            }

            summaryPlayer.ShowProgressKadaiIcons(player, kadaiItems);
        }

        /// <summary>
        /// 課題完了演出を行う
        /// </summary>
        /// <param name="inventoryId">選手のインベントリーId</param>
        /// <param name="kadaiId">課題Id</param>
        public void ShowKadaiCompletion(int inventoryId, int kadaiId)
        {
            MatchDef.TeamSide side = MatchDef.TeamSide.Player;
            var summaryPlayer = GetSummaryPlayer(side, inventoryId);
            var player = MatchDef.GetPlayer(side, inventoryId);
            var kadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(kadaiId);
            // The completion effect is started before the completion icon is set.
            summaryPlayer.ShowKadaiCompleteEffect(kadaiItem);
            summaryPlayer.ShowCompletionKadaiIcon(player, kadaiItem);
        }

        /// <summary>
        /// 課題インヴォーク演出を行う
        /// </summary>
        /// <param name="side">選手のサイド</param>
        /// <param name="positionId">選手のポジションID</param>
        /// <param name="kadaiIds">課題Id</param>
        public void ShowKadaiInvoke(MatchDef.TeamSide side, int positionId, List<int> kadaiIds, Action callback = null)
        {
            // Unlike the three methods above, this one accepts either side and takes a position
            // id, which is resolved through that side's deck.
            int inventoryId = FindInventoryByPositionId(side, positionId);
            var summaryPlayer = GetSummaryPlayer(side, inventoryId);
            var player = MatchDef.GetPlayer(side, inventoryId);
            int kadaiCount = kadaiIds.Count;
            var kadaiItems = new List<ConfigKadaiItem>(kadaiCount);

            for (int i = 0; i < kadaiCount; ++i)
            {
                var kadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(kadaiIds[i]);
                kadaiItems.Add(kadaiItem);
            }

            // The callback is passed through to the player; when it runs is decided by
            // ShowKadaiInvokeEffects.
            summaryPlayer.ShowKadaiInvokeEffects(player, kadaiItems, callback);
        }

        /// <summary>
        /// 全てのオブジェクトを非表示にする
        /// </summary>
        public void HideAllKadaiIcons()
        {
        }

        #endregion
    }
}
