/*
 * Fills one row of a starting-lineup list with a position icon, a short player name and a strip of
 * Kadai icons. Create adds the prefab as a child of the parent through NGUITools.AddChild.
 * SetPlayer finds the configuration entry for the player's id and fills the row only if that entry
 * exists. The player's mastered Kadais are split by isSkill into order and unique groups. Order
 * icons fill slots from 0 and unique icons fill slots from MaxOrderKadaiCount, and each group is
 * padded with placeholder sprites up to its own maximum. Slot x positions are the slot index times
 * the grid's cell width.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

namespace JuegoMatch
{
    /// <summary>
    /// 選抜メンバー一覧の選手アイテム
    /// </summary>
    public class StartingLineupPlayerItem : GameBehaviour
    {
        /// <summary>
        /// This sprite must exist in m_MatchPlayerListAtlas, because placeholder icons are drawn
        /// from that atlas.
        /// </summary>
        private const string NonKadaiIconSpriteName = "MatchPlayerList_NoneKadaiIcon"; //!< 課題なしの画像名

        [SerializeField]
        private UIAtlas m_MatchPlayerListAtlas; //!< 試合中選手一覧のアトラス

        [SerializeField]
        private UISprite m_Position;
        [SerializeField]
        private UILabel m_PlayerName;
        [SerializeField]
        private UIGrid m_KadaiIcons;    //!< 潜在課題・顕在課題アイコンをセットする親

        /// <summary>
        /// Besides capping placeholder padding, this value is also the first slot index for unique
        /// icons.
        /// </summary>
        [Header("オーダー課題の最大数")]
        [SerializeField]
        private int MaxOrderKadaiCount;    //!< オーダー課題の表示する最大数

        [Header("ユニーク課題の最大数")]
        [SerializeField]
        private int MaxUniqueKadaiCount;    //!< ユニーク課題の表示する最大数

        /// <summary>
        /// This is the base depth. Placeholders use it as is, and active icons use it plus their
        /// Kadai id.
        /// </summary>
        [SerializeField, Header("課題アイコンのdepth")]
        private int KadaiIconDepth;

        [SerializeField, Header("課題アイコンのサイズ")]
        private int KadaiIconSizeWidth;     //!< 課題アイコンの幅

        [SerializeField]
        private int KadaiIconSizeHeight;    //!< 課題アイコンの高さ

        [Header("課題無しのアイコンのサイズ")]
        [SerializeField]
        private int KadaiNoneIconSizeWidth;

        [SerializeField]
        private int KadaiNoneIconSizeHeight;

        /// <summary>
        /// インスタンスを生成
        /// </summary>
        public static StartingLineupPlayerItem Create(GameObject parent, GameObject prefab)
        {
            GameObject obj = NGUITools.AddChild(parent, prefab);
            StartingLineupPlayerItem item = obj.GetComponent<StartingLineupPlayerItem>();
            item.Init();

            return item;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
        }

        private void Reset()
        {
        }

        /// <summary>
        /// 選手情報の登録
        /// </summary>
        /// <param name="positionId">ポジションID</param>
        /// <param name="player">選手情報</param>
        public void SetPlayer(MatchDef.Side side, int positionId, FOX3api.Player player)
        {
            // If no configuration entry matches player.id, none of the three setters run, so the
            // row keeps whatever it showed before.
            var configPlayer = Torravan.SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
            if (configPlayer != null)
            {
                SetPositionIcon(positionId);
                SetPlayerName(configPlayer.nameShort);
                SetKadaiIcons(player);
            }
        }

        /// <summary>
        /// ポジションアイコンを登録
        /// </summary>
        /// <param name="positionId">ポジションID</param>
        void SetPositionIcon(int positionId)
        {
            string positionShortName = SingletonMono<PlayerProxy>.instance.GetPositionShortName(positionId);
            // The sprite name is "PlayerPosition_" plus the position's short name, so the position
            // sprite's atlas must contain a sprite with that name for every position.
            m_Position.spriteName = "PlayerPosition_" + positionShortName;
        }

        /// <summary>
        /// 選手名を登録
        /// </summary>
        /// <param name="playerName">選手名</param>
        void SetPlayerName(string playerName)
        {
            m_PlayerName.text = playerName;
        }

        /// <summary>
        /// 課題アイコンを登録
        /// </summary>
        /// <param name="player">選手情報</param>
        void SetKadaiIcons(FOX3api.Player player)
        {
            var playerKadais = SingletonMono<KadaiProxy>.instance.GetMasteredPlayerKadaisFromPlayer(player);

            var orderKadais = new List<KadaiProxy.PlayerKadai>();
            var uniqueKadais = new List<KadaiProxy.PlayerKadai>();
            for (int i = 0, iMax = playerKadais.Count; i < iMax; i++)
            {
                var playerKadai = playerKadais[i];
                // isSkill false puts a Kadai in the order group, and true puts it in the unique
                // group. The original order is kept within each group.
                if (!playerKadai.isSkill)
                {
                    orderKadais.Add(playerKadai);
                }
                else
                {
                    uniqueKadais.Add(playerKadai);
                }
            }

            // For example, with MaxOrderKadaiCount 3, MaxUniqueKadaiCount 2, two order Kadais and
            // one unique Kadai: order icons go to slots 0 and 1, a placeholder to slot 2, the
            // unique icon to slot 3 and a placeholder to slot 4.
            SetKadaiIcons(orderKadais, MaxOrderKadaiCount, 0);
            SetKadaiIcons(uniqueKadais, MaxUniqueKadaiCount, MaxOrderKadaiCount);
        }

        /// <summary>
        /// 課題アイコンを登録
        /// </summary>
        /// <param name="playerKadais">選手の課題一覧</param>
        /// <param name="maxCount">表示する最大数</param>
        /// <param name="startIndex">開始位置</param>
        void SetKadaiIcons(List<KadaiProxy.PlayerKadai> playerKadais, int maxCount, int startIndex)
        {
            int kadaiCount = playerKadais.Count;
            float width = m_KadaiIcons.cellWidth;
            Vector3 position = Vector3.zero;

            // Only x is set, as (startIndex + i) × cellWidth, while y and z stay at 0. Positions
            // are assigned by hand here; this method makes no reposition call on the grid.
            for (int i = 0; i < kadaiCount; i++)
            {
                position.x = (startIndex + i) * width;
                SetActiveIcon(playerKadais[i].kadai.id, ref position);
            }

            // Padding runs only while the count is below maxCount. The loop above is not capped,
            // so every Kadai in the list gets a slot even beyond maxCount.
            for (int i = kadaiCount; i < maxCount; i++)
            {
                position.x = (startIndex + i) * width;
                SetNoneIcon(ref position);
            }
        }

        /// <summary>
        /// 課題の有効アイコンをセットする
        /// </summary>
        /// <param name="kadaiId">課題ID</param>
        /// <param name="position">ローカル位置</param>
        void SetActiveIcon(int kadaiId, ref Vector3 position)
        {
            var config = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(kadaiId);
            // If the configuration entry or its texture is missing, the slot is left empty with no
            // placeholder, and the next icon still takes the next slot.
            if (config != null)
            {
                var texture = BundleResource.Load<Texture2D>("Player_KadaiImage/40x40/" + config.imageName + ".png");
                if (texture != null)
                {
                    // Depth is the base plus the Kadai id. For example, a base of 10 and an id of
                    // 25 gives depth 35, so icons with higher ids draw above those with lower ids.
                    var icon = NGUITools.AddWidget<UITexture>(m_KadaiIcons.gameObject, KadaiIconDepth + kadaiId);
                    icon.mainTexture = texture;
                    icon.transform.localPosition = position;
                    icon.SetDimensions(KadaiIconSizeWidth, KadaiIconSizeHeight);
                }
            }
        }

        /// <summary>
        /// 課題の無効アイコンをセットする
        /// </summary>
        /// <param name="position">ローカル位置</param>
        void SetNoneIcon(ref Vector3 position)
        {
            // The sprite is created with depth int.MaxValue, which is then replaced by the base
            // depth. Placeholders therefore sit below any active icon whose id is positive.
            var icon = NGUITools.AddSprite(m_KadaiIcons.gameObject, m_MatchPlayerListAtlas, NonKadaiIconSpriteName, int.MaxValue);
            icon.transform.localPosition = position;
            icon.depth = KadaiIconDepth;
            icon.SetDimensions(KadaiNoneIconSizeWidth, KadaiNoneIconSizeHeight);
        }
    }
}
