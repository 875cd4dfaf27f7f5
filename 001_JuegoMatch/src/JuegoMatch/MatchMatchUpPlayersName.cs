/*
 * Shows two pooled name plates, one for the ball holder and one for the defender, and each has a
 * home/away plate sprite and a name label. Create loads the prefab, spawns it from "MainUIPool"
 * under the given parent and calls Init, which hides both sections and the root. The Show methods
 * pick the plate for the side, write the name and then call the matching SetVisible method. That
 * method will not show a section whose label text is null or empty, and it turns the root on
 * whenever a section is shown. SetVisible only toggles the root, so each section keeps its own
 * state while the root is hidden.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    /// <summary>
    /// マッチアップ選手名のオブジェクトを管理するクラス
    /// </summary>
    public class MatchMatchUpPlayersName : MonoBehaviour, ISpawnable
    {
        /// <summary>
        /// These serialized references are filled in the editor by Reset, which takes them from the
        /// child hierarchy rather than from manual assignment.
        /// </summary>
        [Header("ボールホルダー")]
        [SerializeField]
        private Transform m_HolderParent;
        [SerializeField]
        private UISprite m_HolderHomePlate;
        [SerializeField]
        private UISprite m_HolderAwayPlate;
        [SerializeField]
        private UILabel m_HolderPlayerName;

        [Header("ディフェンダー")]
        [SerializeField]
        private Transform m_DefenderParent;
        [SerializeField]
        private UISprite m_DefenderHomePlate;
        [SerializeField]
        private UISprite m_DefenderAwayPlate;
        [SerializeField]
        private UILabel m_DefenderPlayerName;

        /// <summary>
        /// SpawnPoolに登録されている親から外された時に呼ばれる
        /// </summary>
        void ISpawnable.Despawn()
        {
            // The pool name must match the one used in Create, or the object would be returned to
            // a different pool than the one it came from.
            SpawnPoolUtility.DespawnUI("MainUIPool", this.transform);
        }

        /// <summary>
        /// インスタンスを作成する
        /// </summary>
        public static MatchMatchUpPlayersName Create(GameObject parent)
        {
            var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchMatchUpPlayersName.prefab");
            // The spawned object is parented under parent.transform, so it becomes a child of
            // whatever object the caller supplies.
            var go = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent.transform);

            var instance = go.GetComponent<MatchMatchUpPlayersName>();
            // Init runs before the instance is returned, so callers always receive it fully
            // hidden, whatever active state the prefab was saved with.
            instance.Init();

            return instance;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Init()
        {
            // Only active states are reset here. Label text and plate sprites keep whatever values
            // they already had.
            m_HolderParent.gameObject.SetActive(false);
            m_DefenderParent.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resetでパーツの設定
        /// </summary>
        void Reset()
        {
            var root = this.transform;

            // Reset is the Unity editor callback. FindChild matches direct children by name, so
            // the hierarchy must be Holder→Plate→Home/Away plus Holder→Name, and the same layout
            // under Defender. If any child is missing, the chained call on the null result throws.
            m_HolderParent = root.FindChild("Holder");
            var holderPlate = m_HolderParent.FindChild("Plate");
            m_HolderHomePlate = holderPlate.FindChild("Home").GetComponent<UISprite>();
            m_HolderAwayPlate = holderPlate.FindChild("Away").GetComponent<UISprite>();
            m_HolderPlayerName = m_HolderParent.FindChild("Name").GetComponent<UILabel>();

            m_DefenderParent = root.FindChild("Defender");
            var defenderPlate = m_DefenderParent.FindChild("Plate");
            m_DefenderHomePlate = defenderPlate.FindChild("Home").GetComponent<UISprite>();
            m_DefenderAwayPlate = defenderPlate.FindChild("Away").GetComponent<UISprite>();
            m_DefenderPlayerName = m_DefenderParent.FindChild("Name").GetComponent<UILabel>();
        }

        /// <summary>
        /// 選手名表示を行う
        /// </summary>
        /// <param name="side">陣営</param>
        public void ShowBallHolderPlayer(MatchDef.Side side, string playerName)
        {
            // Only Side.Home counts as home. Any other side value shows the away plate.
            bool isHome = side == MatchDef.Side.Home;

            m_HolderHomePlate.gameObject.SetActive(isHome);
            m_HolderAwayPlate.gameObject.SetActive(!isHome);

            // The name is written before the visibility call because SetVisibleBallHolder reads
            // this label. For example, ShowBallHolderPlayer(Home, "") activates the home plate but
            // leaves the holder section hidden and the root untouched.
            m_HolderPlayerName.text = playerName;

            SetVisibleBallHolder(true);
        }

        /// <summary>
        /// ボールを持っている選手名表示の可視性切り替え
        /// </summary>
        /// <param name="visible">可視性</param>
        public void SetVisibleBallHolder(bool visible)
        {
            // Empty or null text overrides the request, so a section can never be shown with a
            // blank name.
            if (string.IsNullOrEmpty(m_HolderPlayerName.text))
            {
                visible = false;
            }

            m_HolderParent.gameObject.SetActive(visible);
            // Showing a section also activates the root. Hiding a section never deactivates the
            // root, even when both sections end up hidden.
            if (visible)
            {
                this.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 選手名表示を行う
        /// </summary>
        /// <param name="side">陣営</param>
        public void ShowDefenderPlayer(MatchDef.Side side, string playerName)
        {
            bool isHome = side == MatchDef.Side.Home;

            m_DefenderHomePlate.gameObject.SetActive(isHome);
            m_DefenderAwayPlate.gameObject.SetActive(!isHome);

            m_DefenderPlayerName.text = playerName;

            SetVisibleDefenderPlayer(true);
        }

        /// <summary>
        /// This works like SetVisibleBallHolder for the defender section: a blank defender label
        /// forces it hidden, and showing it also activates the root.
        /// </summary>
        public void SetVisibleDefenderPlayer(bool visible)
        {
            if (string.IsNullOrEmpty(m_DefenderPlayerName.text))
            {
                visible = false;
            }

            m_DefenderParent.gameObject.SetActive(visible);
            if (visible)
            {
                this.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 可視性切り替え
        /// </summary>
        /// <param name="visible">可視性</param>
        public void SetVisible(bool visible)
        {
            // Only the root is toggled. SetVisible(true) therefore brings back exactly the
            // sections that were active before the root was hidden.
            this.gameObject.SetActive(visible);
        }
    }
}
