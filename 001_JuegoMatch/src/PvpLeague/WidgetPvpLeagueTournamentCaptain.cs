/*
 * Shows one tournament captain card: a large player item, the player's name and position, and rows
 * of unique and order ability icons. Create calls Init, which removes the loser mask. SetType then
 * shows the user, opponent or other frame, and SetPlayer fills in the player data. IsLoaded
 * becomes true either when the player item reports that it has finished loading or when SetEmpty
 * is called, so a parent widget can poll it before treating the screen as ready.
 */
using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague
{
    /// <summary>
    /// 大会のキャプテン
    /// </summary>
    public class WidgetPvpLeagueTournamentCaptain : MonoBehaviour
    {
        /// <summary>
        /// Slot counts for the ability rows. Reset builds arrays of exactly these sizes, and the
        /// fill loops pad up to these counts.
        /// </summary>
        private const int UniqueAbilityCounts = 3;
        private const int OrderAbilityCounts = 6;

        [SerializeField]
        private Transform m_PlayerItemParent;
        [SerializeField]
        private UILabel m_PlayerName;
        [SerializeField]
        private UISprite m_Position;
        [SerializeField]
        private Transform[] m_UniqueAbilities;
        [SerializeField]
        private Transform[] m_OrderAbilities;

        [SerializeField]
        private Transform m_User;
        [SerializeField]
        private Transform m_Opponent;
        [SerializeField]
        private Transform m_Other;
        [SerializeField]
        private Transform m_Mask;

        /// <summary>
        /// Set only by the player item's load-complete callback or by SetEmpty. Nothing in this
        /// class resets it to false.
        /// </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="go">ゲームオブジェクト</param>
        /// <returns>初期化したインスタンス</returns>
        public static WidgetPvpLeagueTournamentCaptain Create(GameObject go)
        {
            var component = go.GetComponent<WidgetPvpLeagueTournamentCaptain>();
            component.Init();
            return component;
        }

        /// <summary>
        /// Starts every card with the loser mask off. The mask is turned on later through SetLoser.
        /// </summary>
        public void Init()
        {
            SetLoser(false);
        }

        /// <summary>
        /// Editor-only wiring by child name. Slot children must be named Ability01, Ability02 and
        /// so on, because ToString("D2") pads i+1 to two digits.
        /// </summary>
        private void Reset()
        {
            var t = transform;

            var common = t.FindChild("Common");
            m_PlayerItemParent = common.FindChild("PlayerItemBig");
            m_PlayerName = common.FindChild("CapName").GetComponent<UILabel>();
            m_Position = common.FindChild("PlayerPosition").GetComponent<UISprite>();

            var ability = common.FindChild("AbilityIcon");
            var unique = ability.FindChild("Unique");
            m_UniqueAbilities = new Transform[UniqueAbilityCounts];
            for (int i = 0; i < UniqueAbilityCounts; i++)
            {
                m_UniqueAbilities[i] = unique.FindChild("Ability" + (i + 1).ToString("D2"));
            }
            var order = ability.FindChild("Order");
            m_OrderAbilities = new Transform[OrderAbilityCounts];
            for (int i = 0; i < OrderAbilityCounts; i++)
            {
                m_OrderAbilities[i] = order.FindChild("Ability" + (i + 1).ToString("D2"));
            }

            m_User = t.FindChild("User");
            m_Opponent = t.FindChild("Opponent");
            m_Other = t.FindChild("Other");

            m_Mask = common.FindChild("FrameBlack");
        }

        /// <summary>
        /// ユーザの種類を設定
        /// </summary>
        /// <param name="type">ユーザの種類</param>
        public void SetType(PvpLeagueUserTypes type)
        {
            // All three frames start hidden. A type value not handled by the switch below leaves
            // every frame off.
            var userEnabled = false;
            var opponentEnabled = false;
            var otherEnabled = false;

            switch (type)
            {
                case PvpLeagueUserTypes.User:
                    userEnabled = true;
                    break;
                case PvpLeagueUserTypes.Opponent:
                    opponentEnabled = true;
                    break;
                // Friend and Other both show the same m_Other frame.
                case PvpLeagueUserTypes.Friend:
                    otherEnabled = true;
                    break;
                case PvpLeagueUserTypes.Other:
                    otherEnabled = true;
                    break;
            }

            m_User.gameObject.SetActive(userEnabled);
            m_Opponent.gameObject.SetActive(opponentEnabled);
            m_Other.gameObject.SetActive(otherEnabled);
        }

        /// <summary>
        /// プレイヤーをセット
        /// </summary>
        /// <param name="simplePlayer">PvP大会のシンプルプレイヤー</param>
        public void SetPlayer(SimplePlayer simplePlayer)
        {
            // The player item loads asynchronously. OnLoadPlayerCompleted is the only path from
            // SetPlayer that sets IsLoaded.
            var player = PlayerAPIUtility.ConvertSimplePlayerToPlayer(simplePlayer);
            var playerItem = PlayerItemBig.Create(
                m_PlayerItemParent.gameObject, player, false, Vector2.one, OnLoadPlayerCompleted);
            // Collisions are turned off so that taps on the card do not reach the player item.
            playerItem.SetCollisionEnabled(false);

            // Name and position come from the config for player.id, not from the SimplePlayer
            // itself.
            var config = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
            m_PlayerName.text = config.name;
            // The sprite name is built by joining a prefix with the position's short name, so the
            // atlas must contain a sprite for every short name.
            m_Position.spriteName = "PlayerPosition_"
                + SingletonMono<PlayerProxy>.instance.GetPositionShortName(config.position1);
            SetUniqueAbilities(simplePlayer.unlockedUniqueKadais);
            SetOrderAbilities(simplePlayer.unlockedOrderKadais);
        }

        /// <summary>
        /// 選手のロードが完了
        /// </summary>
        /// <param name="item">選手アイテム</param>
        private void OnLoadPlayerCompleted(PlayerItemBig item)
        {
            IsLoaded = true;
        }

        /// <summary>
        /// ユニーク能力を設定する
        /// </summary>
        /// <param name="ids">ユニーク能力のIDリスト。tournamentUserDetails.simplePlayer.unlockedUniqueKadais</param>
        private void SetUniqueAbilities(List<int> ids)
        {
            // i is shared by both loops. The first loop fills achieved slots, and the second
            // continues from the same index to place id-0 items in the rest. For example, two ids
            // fill slots 0 and 1, and slot 2 gets an empty item. A null or empty list leaves every
            // slot empty.
            var i = 0;
            if (ids != null && 0 < ids.Count)
            {
                for (int j = ids.Count; i < j; i++)
                {
                    SetAbility(ids[i], m_UniqueAbilities[i], KadaiItem.ShowType.UniqueAchieved);
                }
            }
            for (; i < UniqueAbilityCounts; i++)
            {
                KadaiItem.Create(m_UniqueAbilities[i].gameObject, 0, null);
            }
        }

        /// <summary>
        /// オーダー能力を設定する
        /// </summary>
        /// <param name="ids">オーダー能力のIDリスト。tournamentUserDetails.simplePlayer.unlockedOrderKadais</param>
        private void SetOrderAbilities(List<int> ids)
        {
            // Same fill-then-pad pattern as the unique row, over six slots. For example, four ids
            // fill slots 0 to 3, and slots 4 and 5 get id-0 items.
            var i = 0;
            if (ids != null && 0 < ids.Count)
            {
                for (int j = ids.Count; i < j; i++)
                {
                    SetAbility(ids[i], m_OrderAbilities[i], KadaiItem.ShowType.OrderAchieved);
                }
            }
            for (; i < OrderAbilityCounts; i++)
            {
                KadaiItem.Create(m_OrderAbilities[i].gameObject, 0, null);
            }
        }

        /// <summary>
        /// 能力を設定
        /// </summary>
        /// <param name="id">能力ID</param>
        /// <param name="parent">親</param>
        /// <param name="type">獲得済みの表示アイテム</param>
        private void SetAbility(int id, Transform parent, KadaiItem.ShowType type)
        {
            // A KadaiItem is created under the slot with the given id, then set to the achieved
            // display style.
            var ability = KadaiItem.Create(parent.gameObject, id, null);
            ability.SetupShow(type);
        }

        /// <summary>
        /// 敗者かどうかを設定
        /// </summary>
        /// <param name="isLoser">敗者かどうか</param>
        public void SetLoser(bool isLoser)
        {
            m_Mask.gameObject.SetActive(isLoser);
        }

        /// <summary>
        /// 何も表示しない
        /// </summary>
        public void SetEmpty()
        {
            // An empty card has nothing to load, so it reports loaded at once. Otherwise the scene
            // would wait forever.
            IsLoaded = true;
        }
    }
}
